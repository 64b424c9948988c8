/*
 * Raises onReachedFinish only once, on the first Battery-tagged trigger enter. Subclasses extend
 * OnEnable and OnReachedFinish, and the camera reads IsVertical.
 */
using ScriptableObjectArchitecture;
using UnityEngine;

public class Finish : MonoBehaviour
{
    [SerializeField]
    private GameEvent onReachedFinish;

    public bool IsVertical { get; set; }

    private bool isTrigger;

    protected virtual void OnEnable()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Battery"))
        {
            OnReachedFinish(other);
        }
    }

    protected virtual void OnReachedFinish(Collider other)
    {
        if (!isTrigger)
        {
            // Set before raising, so batteries that follow never raise the event again.
            isTrigger = true;
            onReachedFinish.Raise();
        }
    }
}
