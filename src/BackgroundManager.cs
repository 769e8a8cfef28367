/*
 * Shows one background object at a time and remembers the choice in encrypted PlayerPrefs under
 * "bgIndex"; Awake publishes the static Instance and reapplies the saved index.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SubjectNerd.Utilities;

public class BackgroundManager : MonoBehaviour
{
    public static BackgroundManager Instance;
    public static int CurBackgroundIndex
    {
        get
        {
            return PlayerPrefsUtility.GetEncryptedInt("bgIndex", 0);
        }
        set
        {
            PlayerPrefsUtility.SetEncryptedInt("bgIndex", value);
        }
    }
    [Reorderable]
    public List<GameObject> Backgrounds;

    private void Awake()
    {
        Instance = this;
        SetBackground(CurBackgroundIndex);
    }

    /// <summary>
    /// index must lie within Backgrounds; it is saved before the lookup, so the next Awake applies
    /// whatever value was stored.
    /// </summary>
    public void SetBackground(int index)
    {
        CurBackgroundIndex = index;
        foreach (var background in Backgrounds)
        {
            background.SetActive(false);
        }
        Backgrounds[index].SetActive(true);
    }
}
