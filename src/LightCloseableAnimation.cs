/*
 * Turns off groups of lights one after another: each group waits its own delay and then disables
 * all its lights, so the delays add up. ReturnTotalSeconds gives that sum, so callers can wait for
 * the sequence to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightCloseableAnimation : MonoBehaviour
{
    public List<LightHolder> LightHolders;
    public void CloseLights()
    {
        StartCoroutine(CloseLightsWithDelay());
    }

    IEnumerator CloseLightsWithDelay()
    {

        foreach (var lightHolder in LightHolders)
        {
           // Delays are cumulative: groups with 1 s and 2 s delays turn off at 1 s and at 3 s.
           yield return new WaitForSeconds(lightHolder.Delay);

            foreach (var light in lightHolder.Lights)
            {
                light.enabled = false; // Işığı kapat
            }    
        }
    }

    public float ReturnTotalSeconds()
    {
        float total = 0f;
        foreach (var lightHolder in LightHolders)
        {
            total += lightHolder.Delay; // Her LightHolder'ın gecikme süresini toplar
        }
        return total;
    }
}

[System.Serializable]
public class LightHolder
{
    public float Delay;
    public Light[] Lights;
}
