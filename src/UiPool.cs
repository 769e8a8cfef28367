/*
 * Owns one spawn pool, added at runtime, and hands out copies of three templates: the merge
 * animation, the box and the merge light.
 */
using System;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class UiPool : MonoBehaviour
{
    public static SpawnPool Pool;
    public static UiPool Instance;
    public Transform MergeAnimObj;
    public Transform BoxObj;
    public Transform MergeEffectLight;
    private void Awake()
    {
        Instance = this;
        Pool = gameObject.AddComponent<SpawnPool>();
        // The templates are hidden, so only spawned copies are seen; the spawn methods below
        // activate their copies.
        MergeAnimObj.gameObject.SetActive(false);
        BoxObj.gameObject.SetActive(false);
        MergeEffectLight.gameObject.SetActive(false);
    }

    public void GetMergeAnimObj(Vector3 position, Sprite sprite, Action callBack)
    {
        var t = Pool.Spawn(MergeAnimObj);
        t.GetComponent<MergeAnimObj>().Merge(callBack, position, sprite);
        t.transform.localScale = Vector3.one;
        t.gameObject.SetActive(true);
    }

    public Transform GetBox()
    {
        return Pool.Spawn(BoxObj);
    }

    public Transform GetMergeEffectLight(Transform parent)
    {
        Transform t = Pool.Spawn(MergeEffectLight, parent);
        t.gameObject.SetActive(true);
        t.localScale = Vector3.one;
        // Sibling index 1 puts the light second among the parent's children, drawn over the first
        // child and under the rest.
        t.SetSiblingIndex(1);
        return t;
    }
}
