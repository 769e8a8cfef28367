/*
 * Flashes the sprite from dim gray to white and back when income pays.
 */
using UnityEngine;
using DG.Tweening;

public class IncomLightController : MonoBehaviour
{
    public SpriteRenderer Render;

    private void OnEnable()
    {
        Render.color = new Color(0.3f, 0.3f, 0.3f, 1);
    }

    public void ShowLightRender()
    {
        // Killing the running tween lets a new flash restart from gray.
        Render.DOKill(false);
        Render.color = new Color(0.3f, 0.3f, 0.3f, 1);
        Render.DOColor(Color.white, 0.2f).SetLoops(2, DG.Tweening.LoopType.Yoyo);
    }
}
