/*
 * Builds the background shop list from the game's background table and keeps each entry's buttons
 * in step with what is bought and in use. Start clones one prefab per table row into the container
 * and gives each clone its row position as Index. OnEnable, which runs before Start on the first
 * enable, stops leftover scroll motion each time the panel opens. Items call back into
 * ResetToUseState when a different background is chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once InconsistentNaming
public class BackgroundShopGroup : MonoBehaviour
{
    /// <summary>
    /// Static flag read on every enable; while it is set, each item re-reads its saved state when
    /// the panel reopens.
    /// </summary>
    public static bool IsNeedUpdate;
    [SerializeField]
    private GameObject _bgShopItemPrefab;
    [SerializeField]
    private Transform _bgContainer;
    private bool _isInited;
    private List<BackgroundShopItem> _items = new List<BackgroundShopItem>();
    /// <summary>
    /// On the first enable _isInited is false and _items is still empty, so only the scroll stop
    /// runs until Start has built the list.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(StopScroll());
        if (_isInited)
        {
            UpdateButtonState();
        }

        if (IsNeedUpdate)
        {
            foreach (var item in _items)
            {
                item.UpdateState();
            }
        }
    }
    
    /// <summary>
    /// Waits until the end of the frame, then zeroes the velocity of the ScrollRect on the first
    /// child, so the list does not keep drifting from a fling made before the panel was hidden.
    /// </summary>
    private IEnumerator StopScroll()
    {
        yield return new WaitForEndOfFrame();
        var scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }
    
    void Start()
    {
        InitBackgroundShopItems();
        _isInited = true;
        UpdateButtonState();
    }
    /// <summary>
    /// Clears the container through GameHelper, then adds one item per row. Index is set before
    /// Init because Init calls UpdateState, which looks up the saved data at Index. Row i must
    /// therefore line up with entry i of the saved background data.
    /// </summary>
    private void InitBackgroundShopItems()
    {
        var bgs = GameData.Instance.BackgroundInfors.Rows;
        GameHelper.DestroyImmediateAllChildsFrom(_bgContainer,1);
        for (int i = 0; i < bgs.Count; i++)
        {
            var obj = Instantiate(_bgShopItemPrefab, _bgContainer);
            obj.transform.localScale = Vector3.one;
            var item = obj.GetComponent<BackgroundShopItem>();
            item.Index = i;
            item.Init(bgs[i]);
            _items.Add(item);
            item.BackgroundShopGroup = this;
        }
        // The prefab is only hidden, not destroyed.
        _bgShopItemPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by an item before it becomes the active background, to return the previously active
    /// entry to its Use state.
    /// </summary>
    public void ResetToUseState(int index)
    {
        _items[index].SetUseState();
    }
    
    public void UpdateButtonState()
    {
    }
}
