/*
 * Turns on four battery images one after another, 0.1 seconds apart, once Play starts the
 * coroutine. The images stay active after the sequence ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatteryAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject[] batteryImages;

    public void Play()
    {
        StartCoroutine(Sequence());
    }

    private IEnumerator Sequence()
    {
        var index = 0;
        // Indices 0 to 3 are used, so batteryImages needs at least four entries.
        batteryImages[index].SetActive(true);
        yield return new WaitForSeconds(0.1f);
        batteryImages[++index].SetActive(true);
        yield return new WaitForSeconds(0.1f);
        batteryImages[++index].SetActive(true);
        yield return new WaitForSeconds(0.1f);
        batteryImages[++index].SetActive(true);
        yield return new WaitForSeconds(0.1f);
    }
}
