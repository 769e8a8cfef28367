/*
 * Builds the car shop list from the car table and refreshes every entry's purchase button from the
 * highest car level reached. Start clones the prefab once per car, destroys the prefab, moves the
 * coming-soon entry to the end, and then freezes the layout one frame later. OnEnable stops scroll
 * drift, re-evaluates buttons after initialisation, and refreshes coin prices while IsNeedUpdate
 * is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

// ReSharper disable once InconsistentNaming
public class CarShopGroup : MonoBehaviour
{
    /// <summary>
    /// While set, every enable rewrites each item's coin price label.
    /// </summary>
    public static bool IsNeedUpdate;
    [SerializeField]
    private GameObject _carShopItemPrefab;
    [SerializeField]
    private Transform _carsContainer;
    public Transform CommingSoon;
    private bool _isInited;
    private List<CarShopItem> _items = new List<CarShopItem>();
    void OnEnable()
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
                item.UpdateCoinPrice();
            }
        }
    }
    
    /// <summary>
    /// Zeroes the ScrollRect velocity on the first child at the end of the frame, so an old fling
    /// does not continue.
    /// </summary>
    private IEnumerator StopScroll()
    {
        yield return new WaitForEndOfFrame();
        var scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }
    
    void Start()
    {
        InitCarShopItems();
        _isInited = true;
        UpdateButtonState();
        StartCoroutine(DisableVerticalLayout());
    }

    /// <summary>
    /// Waits one frame so the layout group and size fitter can place the items, then disables both.
    /// The positions stay fixed and ScrollContentHidden can start working from them.
    /// </summary>
    IEnumerator DisableVerticalLayout()
    {
        yield return new WaitForEndOfFrame();
        _carsContainer.GetComponent<ContentSizeFitter>().enabled = false;
        _carsContainer.GetComponent<VerticalLayoutGroup>().enabled = false;
        GetComponentInChildren<ScrollContentHidden>().Init();
    }

    /// <summary>
    /// The prefab is destroyed after cloning, so this can only build the list once.
    /// </summary>
    private void InitCarShopItems()
    {
        var cars = GameData.Instance.CarsInfor.Cars;
        for (int i = 0; i < cars.Count; i++)
        {
            var obj = Instantiate(_carShopItemPrefab,_carsContainer);
            obj.transform.localScale = Vector3.one;
            var item = obj.GetComponent<CarShopItem>();
            item.Index = i;
            item.Init(cars[i]);
            _items.Add(item);
        }
        
        _carShopItemPrefab.gameObject.SetActive(false);
        Destroy(_carShopItemPrefab);

        // Keeps the coming-soon entry after every generated car.
        CommingSoon.SetAsLastSibling();
    }



    /// <summary>
    /// Reads MaxLevelCar once and passes it to every item.
    /// </summary>
    public void UpdateButtonState()
    {
        var maxLevel = GameController.Instance.MaxLevelCar;
        foreach (var item in _items)
        {
            item.UpdateState(maxLevel);
        }
    }
}
