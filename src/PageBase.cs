/*
 * Base for popups and pages. Show activates the object and plays its Show state, and Hide plays a
 * Hide state, when one exists, before deactivating. Pages flagged IsCountPopup add to
 * UiManager.NumPopupIsShowing as they open and take from it as they close.
 */
using DG.Tweening;
using UnityEngine;

public class PageBase : MonoBehaviour
{
    public bool IsCountPopup;
    Animator _pageAnim;
    void Awake()
    {
        _pageAnim = GetComponent<Animator>();
    }
    public virtual void Show()
    {
        // Counting only when the page was inactive keeps repeated Show calls from adding twice.
        if (IsCountPopup && !gameObject.activeInHierarchy)
        {
            UiManager.NumPopupIsShowing++;
        }
        gameObject.SetActive(true);
        if (_pageAnim != null)
        {
            _pageAnim.Play("Show", 0, 0f);
        }
    }
    public virtual void Hide()
    {
        // Every branch deactivates the object and, for counted popups, lowers the count; unlike
        // Show, Hide does not check whether the page was active first.
        if (_pageAnim != null)
        {
            // Plays Hide only when the animator has a Hide state and is enabled; the clip length is
            // read right after Play, and the delay ignores timeScale.
            if (_pageAnim.HasState(0, Animator.StringToHash("Hide")) && _pageAnim.enabled)
            {
                _pageAnim.Play("Hide", 0, 0f);
                DOVirtual.DelayedCall(_pageAnim.GetCurrentAnimatorStateInfo(0).length - 0.03f, () =>
                {
                    gameObject.SetActive(false);
                    if (IsCountPopup)
                    {
                        UiManager.NumPopupIsShowing--;
                    }
                }, true);
            }
            else
            {
                gameObject.SetActive(false);
                if (IsCountPopup)
                {
                    UiManager.NumPopupIsShowing--;
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
            if (IsCountPopup)
            {
                UiManager.NumPopupIsShowing--;
            }
        }
    }
    /// <summary>
    /// Subclasses override this to add close steps, as OptionUp2Level does.
    /// </summary>
    public virtual void ButtonQuitClick()
    {
        Hide();
    }
}
