/*
 * Scene-level sound manager. It plays looping music on one AudioSource and effects on a pool of
 * reusable AudioSources, each scaled by a static music or effect volume. The volumes are loaded
 * from PlayerPrefs in Awake and clamped so that values below 0.1 become 0. They are saved on every
 * set and announced through static events that other components also listen to. Instance points at
 * the controller that woke most recently, and SoundExt lets a SoundInfor play itself through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SoundController : MonoBehaviour
{
    public static SoundController Instance;
    public static float _bgmVolume;

    public static float BgmVolume
    {
        get => _bgmVolume;
        set
        {
            // The clamped value drives playback but the unclamped value is saved: setting 0.05
            // plays at 0 and stores 0.05. Listeners run before the save.
            _bgmVolume = value;
            if (_bgmVolume < .1)
            {
                _bgmVolume = 0;
            }
            OnBgmVolumeChanged?.Invoke();
            PlayerPrefs.SetFloat("BgmVolume", value);
        }
    }

    public static System.Action OnBgmVolumeChanged;

    public static float _sfxVolume;

    public static float SfxVolume
    {
        get => _sfxVolume;
        set
        {
            _sfxVolume = value;
            if (_sfxVolume < .1)
            {
                _sfxVolume = 0;
            }
            OnSfxVolumeChanged?.Invoke();
            PlayerPrefs.SetFloat("SfxVolume", value);
        }
    }

    public static System.Action OnSfxVolumeChanged;

    public SoundInfor MenuBackgroundSound;
    public SoundInfor InGameBackgroundSound;

    public SoundInfor AddDiamond;
    public SoundInfor ButtonPress;
    public SoundInfor Buy;
    public SoundInfor ChestExplode;
    public SoundInfor ExplodeCoin;
    public SoundInfor LevelUp;
    public SoundInfor PutPlane;
    public SoundInfor UnlockCarNumber;
    public SoundInfor Merge;
    public SoundInfor FreeBonus;
    public SoundInfor Trash;

    private AudioSource _backgroundSource;

    /// <summary>
    /// Static, and reset to true in Awake, so each new controller starts with sound and music on.
    /// </summary>
    public static bool IsSoundOn = true;
    public static bool IsMusicOn = true;

    private List<AudioSource> _audioSources = new List<AudioSource>();

    /// <summary>
    /// Starts as an empty entry with Volume 1, so UpdateBgmVolume can run during Awake before any
    /// track is set.
    /// </summary>
    private SoundInfor _curBackgroundMusic = new SoundInfor();

    private void Awake()
    {
        Instance = this;

        _backgroundSource = gameObject.AddComponent<AudioSource>();
        _backgroundSource.loop = true;

        IsSoundOn = true;
        IsMusicOn = true;

        // Must be subscribed before the volume is loaded, so the load below sets the music
        // source's volume. OnDestroy unsubscribes, since the event is static.
        OnBgmVolumeChanged += UpdateBgmVolume;

        BgmVolume = PlayerPrefs.GetFloat("BgmVolume", 1);
        SfxVolume = PlayerPrefs.GetFloat("SfxVolume", 1);
    }

    void UpdateBgmVolume()
    {
        _backgroundSource.volume = _curBackgroundMusic.Volume * BgmVolume;
    }

    private void OnDestroy()
    {
        OnBgmVolumeChanged -= UpdateBgmVolume;
    }

    private void Start()
    {
        if (IsMusicOn)
        {
            PlayBackgroundMusic(MenuBackgroundSound);
        }
    }

    /// <summary>
    /// A non-null sound becomes the current track and restarts playback only if its clip differs
    /// from the loaded one; a matching clip is left as is, even if stopped. Null replays the
    /// current track from the start. With music off, the track is still recorded.
    /// </summary>
    public void PlayBackgroundMusic(SoundInfor sound = null)
    {
        if (sound != null)
        {
            _curBackgroundMusic = sound;
        }

        if (IsMusicOn)
        {
            if (sound == null)
            {
                _backgroundSource.clip = _curBackgroundMusic.Clip;
                _backgroundSource.volume = _curBackgroundMusic.Volume * BgmVolume;
                _backgroundSource.Play();
            }
            else
            {
                if (_backgroundSource.clip != sound.Clip)
                {
                    _backgroundSource.clip = sound.Clip;
                    _backgroundSource.volume = sound.Volume * BgmVolume;
                    _backgroundSource.Play();
                }
            }
        }
    }

    public void StopBackgroundMusic()
    {
        _backgroundSource.Stop();
    }

    /// <summary>
    /// The effect plays at its own volume times the effect volume, for example 0.8 * 0.5 = 0.4.
    /// </summary>
    public void PlaySoundEffect(SoundInfor sound)
    {
        if (!IsSoundOn)
        {
            return;
        }
        AudioSource audioSource = GetAudioSource();
        audioSource.clip = sound.Clip;
        audioSource.volume = sound.Volume * SfxVolume;
        audioSource.Play();
    }

    public void StopAllSoundEffect()
    {
    }

    /// <summary>
    /// Reuses the first source that is not playing, or adds a new one. The pool therefore grows to
    /// the peak number of overlapping effects and never shrinks.
    /// </summary>
    AudioSource GetAudioSource()
    {
        if (_audioSources.Count > 0)
        {
            for (int i = 0; i < _audioSources.Count; i++)
            {
                if (!_audioSources[i].isPlaying)
                {
                    return _audioSources[i];
                }
            }
        }
        AudioSource audioSource = GetNewAudioSource();
        _audioSources.Add(audioSource);
        return audioSource;
    }

    AudioSource GetNewAudioSource()
    {
        return gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Sets a one-off track volume scaled by the music volume; the next music volume change resets
    /// it from the current track's Volume.
    /// </summary>
    public void SetBackgroundSoundVolume(float volume)
    {
        _backgroundSource.volume = volume * BgmVolume;
    }
}

public static class SoundExt
{
    /// <summary>
    /// Requires a live SoundController.Instance.
    /// </summary>
    public static void PlaySound(this SoundInfor t)
    {
        SoundController.Instance.PlaySoundEffect(t);
    }
}

[System.Serializable]
public class SoundInfor
{
    public AudioClip Clip;
    public float Volume = 1;
}
