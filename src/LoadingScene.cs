/*
 * Shows the icon for the highest car level saved in PlayerPrefs, then loads GameScene
 * asynchronously and fills a progress bar from the load's progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    public Image Progress;
    public Image CarIcon;
    public List<Sprite> CarSprite;
    void Awake()
    {
        StartCoroutine(LoadNewScene());
    }

    IEnumerator LoadNewScene()
    {
        int maxcar = PlayerPrefs.GetInt("MaxLevelCar",0);
        // Clamps the saved level to the last sprite. For example, a saved 12 with 10 sprites shows
        // index 9.
        if(maxcar >= CarSprite.Count){
            maxcar = CarSprite.Count -1;
        }
        CarIcon.sprite = CarSprite[maxcar];
        CarIcon.SetNativeSize();


        AsyncOperation async = Application.LoadLevelAsync("GameScene");
        // The loop ends once progress reaches 0.9, so the bar stops near 90 percent rather than at
        // full.
        while (async.progress < 0.9f)
        {
            Progress.fillAmount = async.progress;
            Debug.Log(async.progress);
            yield return null;
        }
        async.allowSceneActivation = true;


    }
}
