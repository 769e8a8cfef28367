/*
 * Toggle switch: each click flips State, redraws the background colour and knob position, and then
 * invokes OnStateChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OnOffButton : MonoBehaviour
{
    public Color OnCollor, OffColor;
    public Image Bg;
    public RectTransform Rect;
    public bool State;
    public Action OnStateChanged;
    Button _btn;
    void Awake()
    {
        _btn = GetComponent<Button>();
        _btn.onClick.AddListener(() => 
        {
            State = !State;
            UpdateState();
            if (OnStateChanged != null)
            {
                OnStateChanged();
            }
        });
    }
    /// <summary>
    /// Code that sets State directly must call this to redraw the switch.
    /// </summary>
    public void UpdateState()
    {
        var parent = Rect.parent.GetComponent<RectTransform>();
        if (State)
        {
            Bg.color = OnCollor;
            // Moves the knob to the parent's right edge; for example, a parent 100 wide and a knob
            // 40 wide puts it at x 60. Turning the switch off returns the knob to x 0.
            Rect.anchoredPosition = new Vector2(parent.rect.width - Rect.rect.width, 0);
        }
        else
        {
            Bg.color = OffColor;
            Rect.anchoredPosition = Vector2.zero;
        }
    }
}
