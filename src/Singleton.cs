using UnityEngine;

/// <summary>
/// Base for a scene's one instance of T. Instance is looked up on first use, also on an inactive object,
/// and kept until that object is destroyed; then the next use looks it up again.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>(true);
            }

            return instance;
        }
    }
}
