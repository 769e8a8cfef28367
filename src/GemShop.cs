/*
 * Fills the gem shop with one item per row of the gem table, then destroys the template prefab.
 * Init runs once in Start, followed by the inherited StopScroll coroutine.
 */
using UnityEngine;
using UnityEngine.UI;


// ReSharper disable once InconsistentNaming
public class GemShop : GroupBase
{
    [SerializeField]
    private GameObject _prefab;
    [SerializeField]
    private Transform _container;
    private void Start()
    {
        Init();
        StartCoroutine(StopScroll());
    }

    /// <summary>
    /// Each row is passed to its item's Init, which sets the labels and price.
    /// </summary>
    private void Init()
    {
        var infors = GameData.Instance.ShopGemInfors.Rows;
        for (int i = 0; i < infors.Count; i++)
        {
            var obj = Instantiate(_prefab, _container);
            obj.transform.localScale = Vector3.one;
            var item = obj.GetComponent<GemShopItem>();
            item.Init(infors[i]);
        }
        _prefab.gameObject.SetActive(false);
        Destroy(_prefab);
    }
}
