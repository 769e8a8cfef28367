/*
 * Builds the achievement list once in Start by cloning a row prefab for each achievement record.
 * Each time the group is enabled, it also stops any leftover scroll momentum once the frame has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsGroup : MonoBehaviour
{
    [SerializeField]
    GameObject _achievementItemPrefab;
    [SerializeField]
    Transform _achievementsContainer;

    private void OnEnable()
    {
        StartCoroutine(StopScroll());
    }

    System.Collections.IEnumerator StopScroll()
    {
        // Waiting for end of frame means velocity set during this frame's updates is cleared as
        // well.
        yield return new WaitForEndOfFrame();
        // Expects the first child of this object to carry the ScrollRect; if it doesn't,
        // GetComponent returns null and the velocity write throws.
        ScrollRect scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }

    void Start()
    {
        InitItems();
    }

    void InitItems()
    {
        List<AchievenemtInfor> infors = GameData.Instance.AchievenemtInfors.Rows;
        GameHelper.DestroyImmediateAllChildsFrom(_achievementsContainer, 1);
        for (int i = 0, imax = infors.Count; i < imax; i++)
        {
            GameObject instance = Instantiate(_achievementItemPrefab, _achievementsContainer);
            instance.transform.localScale = Vector3.one;
            instance.GetComponent<AchievementItem>().Init(infors[i]);
        }
        // The template is hidden only after the loop, so every clone copies the prefab's active
        // state rather than an inactive one.
        _achievementItemPrefab.gameObject.SetActive(false);
    }
}
