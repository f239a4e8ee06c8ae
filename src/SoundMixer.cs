/*
 * Gives the required AudioSource a random pitch and volume on Awake and makes its sound fully 3D.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundMixer : MonoBehaviour
{
    private AudioSource _audioSource;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        _audioSource.pitch = Random.Range(0.6f, 1.5f);
        _audioSource.volume = Random.Range(0.8f, 1f);
        _audioSource.spatialBlend = 1f;
    }
}
