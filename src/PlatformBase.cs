using System.Collections;
using UnityEngine;

/// <summary>
/// The base under one of the first platforms; its lights flicker off once Slippy moves on.
/// </summary>
public class PlatformBase : MonoBehaviour
{
    [SerializeField]
    private GameObject lights;

    [SerializeField]
    private int flickers = 3;

    [SerializeField]
    private float flickerInterval = 0.05f;

    public void LightsOffFlicker()
    {
        StopAllCoroutines();
        StartCoroutine(Flicker());
    }

    public void ResetLights()
    {
        StopAllCoroutines();
        lights.SetActive(true);
    }

    IEnumerator Flicker()
    {
        for (int i = 0; i < flickers; i++)
        {
            lights.SetActive(false);
            yield return new WaitForSeconds(flickerInterval);
            lights.SetActive(true);
            yield return new WaitForSeconds(flickerInterval);
        }
        lights.SetActive(false);
    }
}
