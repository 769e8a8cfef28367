/*
 * Shows a notification by replaying its animation, then hides it just before the clip ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotifyItem : MonoBehaviour
{
    Animator _ani;
    Tween _tween;
    private void Awake()
    {
        _ani = GetComponent<Animator>();
    }
    public void Show()
    {
        gameObject.SetActive(true);
        _ani.Play(0, 0, 0f);
        // Killing the pending hide lets a repeated Show restart the timer, so an older call cannot
        // hide the new message early.
        if (_tween != null)
        {
            _tween.Kill();
        }
        _tween = DOVirtual.DelayedCall(_ani.GetCurrentAnimatorStateInfo(0).length - 0.01f, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
