using UnityEngine;

namespace IxraLin.Game
{
    /// <summary>
    /// Base for an asset with one instance: the asset of that type in Resources, else one created once.
    /// </summary>
    public class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                }

                if (instance == null)
                {
                    instance = CreateInstance<T>();
                }

                return instance;
            }
        }
    }
}
