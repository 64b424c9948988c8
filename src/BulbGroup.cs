/*
 * Lights a pair of bulbs the first time a battery or finish battery enters its trigger, swapping
 * both renderers' shared material to lightMat and switching on both effects. isTurnedOn makes this
 * happen only once. Either renderer may be left unassigned, but both effect objects must be set.
 */
using UnityEngine;

public class BulbGroup : MonoBehaviour
{
    [SerializeField] private Renderer leftBulb;
    [SerializeField] private Renderer rightBulb;
    [SerializeField] private GameObject leftFX;
    [SerializeField] private GameObject rightFX;
    [SerializeField] private Material lightMat;

    private bool isTurnedOn;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("FinishBattery") && !isTurnedOn)
        {
            Activate();
        }

        if (other.CompareTag("Battery") && !isTurnedOn)
        {
            Activate();
        }
    }

    private void Activate()
    {
        isTurnedOn = true;
        if (leftBulb != null)
        {
            leftBulb.sharedMaterial = lightMat;
        }

        if (rightBulb != null)
        {
            rightBulb.sharedMaterial = lightMat;
        }

        leftFX.SetActive(true);
        rightFX.SetActive(true);
    }
}
