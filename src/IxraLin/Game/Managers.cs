/*
 * An asset holding an array of ScriptableObjects filled in the Inspector; GetManagers returns that
 * same array.
 */
using UnityEngine;

namespace IxraLin.Game
{
    [CreateAssetMenu(menuName = "Framework/Game/" + "Managers")]
    public class Managers : ScriptableObject
    {
        [SerializeField] private ScriptableObject[] managers;

        public ScriptableObject[] GetManagers()
        {
            return managers;
        }

    }
}
