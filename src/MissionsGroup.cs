/*
 * Builds the mission list when first started, pairing each mission row with the saved entry at the
 * same index. It also stops leftover scroll movement each time the group is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionsGroup : MonoBehaviour
{
    [SerializeField] GameObject _missionItemPrefab;
    [SerializeField] Transform _missionContainer;
    private void OnEnable()
    {
        StartCoroutine(StopScroll());
    }
    IEnumerator StopScroll()
    {
        yield return new WaitForEndOfFrame();
        ScrollRect scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }
    void Start()
    {
        InitItems();
    }
    void InitItems()
    {
        var infors = GameData.Instance.MissionInfors.Rows;
        var datas = GameData.Instance.MissionDatas.Datas;
        // Clears rows already in the container before the rebuild.
        GameHelper.DestroyImmediateAllChildsFrom(_missionContainer, 1);
        for (int i = 0, max = infors.Count; i < max; i++)
        {
            var item = Instantiate(_missionItemPrefab, _missionContainer);
            item.transform.localScale = Vector3.one;
            var missionItem = item.GetComponent<MissionItem>();
            missionItem.Init(infors[i], datas[i]);
        }
        // Hidden only after cloning, since Instantiate copies the template's active state to each
        // clone.
        _missionItemPrefab.gameObject.SetActive(false);
    }
}
