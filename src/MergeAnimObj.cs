/*
 * Places a merge animation at a position, with both images showing one sprite. After the clip's
 * length it runs the stored callback and despawns itself to the UI pool.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class MergeAnimObj : MonoBehaviour
{
    
    public Action OnEneAnim;
    [SerializeField] private Animator _ani;
    [SerializeField] private Image _img1;
    [SerializeField] private Image _img2;

    public void Merge(Action callBack, Vector3 position,Sprite sprite)
    {
        _img1.sprite = sprite;
        _img2.sprite = sprite;
        GameHelper.SetSizeFollowHeight(_img1, GameDefine.Height);
        GameHelper.SetSizeFollowHeight(_img2, GameDefine.Height);
        transform.position = position;
        OnEneAnim = callBack;
        _ani.Play(0, 0, 0);
        var length = _ani.GetCurrentAnimatorStateInfo(0).length;
        DOVirtual.DelayedCall(length,() =>
        {
            // The field is read when the delayed call fires, so a later reassignment is the one
            // that runs.
            OnEneAnim?.Invoke();
            UiPool.Pool.Despawn(transform);
        });
    }
}
