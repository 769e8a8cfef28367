/*
 * Keeps the sibling AudioSource's volume equal to the shared sound-effect volume, both at start
 * and on every later change.
 */
using UnityEngine;

public class AudioSourceVolume : MonoBehaviour
{
    public AudioSource AudioSource;
    void Start()
    {
        AudioSource = GetComponent<AudioSource>();
        AudioSource.volume = SoundController.SfxVolume;
        // Paired with the removal in OnDestroy, because the static event outlives this component.
        SoundController.OnSfxVolumeChanged += UpdateVolume;
    }
    void UpdateVolume()
    {
        AudioSource.volume = SoundController.SfxVolume;
    }
    void OnDestroy()
    {
        SoundController.OnSfxVolumeChanged -= UpdateVolume;
    }
}
