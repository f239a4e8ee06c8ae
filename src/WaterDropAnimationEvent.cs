/*
 * Three public hooks: one raises OnWaterDrop if it is set, and two play the open or close clip
 * through SoundController.instance.PlayUIClip.
 */
using UnityEngine;
using UnityEngine.Events;

public class WaterDropAnimationEvent : MonoBehaviour
{
    public UnityEvent OnWaterDrop;

    [SerializeField] AudioClip OpenClib, CloseClib;
    public void TriggerWaterDrop()
    {
        OnWaterDrop?.Invoke();
    }

    public void PlayOpenSound()
    {
        SoundController.instance.PlayUIClip(OpenClib);
    }
    public void CloseOpenSound()
    {
        SoundController.instance.PlayUIClip(CloseClib);
    }
}
