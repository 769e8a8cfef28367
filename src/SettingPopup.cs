/*
 * Connects the settings controls to stored preferences: the two volume sliders read and write
 * SoundController, and the two on/off buttons read and write their flags in PlayerPrefs. Start
 * loads the saved values first and only then adds the change listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : MonoBehaviour
{
    public Slider BgmSlider;
    public Slider SfxSlider;
    public OnOffButton OnOffButtonReduceAnimation;
    public OnOffButton OnOffButtonNotification;
    
    /// <summary>
    /// Saved under the key "IsNofification"; true until first changed.
    /// </summary>
    public static bool IsNofification
    {
        get
        {
            return PlayerPrefsUtility.GetBool("IsNofification",true);
        }
        set
        {
            PlayerPrefsUtility.SetBool("IsNofification",value);
        }
    }
    /// <summary>
    /// Saved under the key "IsReduceAnimation"; also true until first changed.
    /// </summary>
    public static bool IsReduceAnimation
    {
        get
        {
            return PlayerPrefsUtility.GetBool("IsReduceAnimation",true);
        }
        set
        {
            PlayerPrefsUtility.SetBool("IsReduceAnimation",value);
        }
    }

    void Start()
    {
        // The values are assigned before the listeners are added, so loading them does not trigger
        // a write back.
        BgmSlider.value = SoundController.BgmVolume;
        SfxSlider.value = SoundController.SfxVolume;

        BgmSlider.onValueChanged.AddListener(value =>
            {
                SoundController.BgmVolume = value;
            }
        );

        SfxSlider.onValueChanged.AddListener(value =>
            {
                SoundController.SfxVolume = value;
            }
        );

        // UpdateState refreshes the button's look after State is set; the handler then saves each
        // later toggle.
        OnOffButtonReduceAnimation.State = IsReduceAnimation;
        OnOffButtonReduceAnimation.UpdateState();
        OnOffButtonReduceAnimation.OnStateChanged += () => IsReduceAnimation = OnOffButtonReduceAnimation.State;

        OnOffButtonNotification.State = IsNofification;
        OnOffButtonNotification.UpdateState();
        OnOffButtonNotification.OnStateChanged += () => IsNofification = OnOffButtonNotification.State;
    }

    /// <summary>
    /// Pulls the music volume back into the slider. Because its listener is already attached, this
    /// also writes the same value back to SoundController.
    /// </summary>
    public void UpdateBgmSlider()
    {
        BgmSlider.value = SoundController.BgmVolume;
    }
}
