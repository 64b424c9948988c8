/*
 * Logs one message at startup through a runtime initialize hook, which Unity calls after the first
 * scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogController
{
    [RuntimeInitializeOnLoadMethod]
    private static void SetupLogging()
    {
        Debug.Log("Setting up logs");
    }
}
