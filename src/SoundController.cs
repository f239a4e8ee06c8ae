using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    private AudioSource _audioSource;

    private void Awake()
    {
        instance = this;
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// One-shot, so clips played close together overlap instead of cutting each other off.
    /// </summary>
    public void PlayUIClip(AudioClip clip)
    {
        _audioSource.PlayOneShot(clip);
    }
}
