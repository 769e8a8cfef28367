/*
 * Scrolls a sprite's texture by shifting its material offset, scaled by 1280 over the texture
 * width.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour
{

    SpriteRenderer _render;
    Material _material;
    [SerializeField] float _rate;
    [SerializeField] bool _isUseScale;
    [SerializeField] float _speed = 1;

    void Awake()
    {
        _render = GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        // A 640-pixel-wide texture gives a rate of 2; any inspector value for _rate is overwritten
        // here.
        _rate = 1280f / _render.sprite.texture.width;
        if (_isUseScale)
        {
            _render.material.mainTextureScale = new Vector2(transform.localScale.x, _render.material.mainTextureScale.y);
        }
    }
    /// <summary>
    /// Enabling resets the offset to zero and caches the material instance that UpdateMatrialOffset
    /// shifts.
    /// </summary>
    void OnEnable()
    {
        _render.material.mainTextureOffset = Vector2.zero;
        _material = _render.material;
    }
    public void UpdateMatrialOffset(Vector2 deltaOffset)
    {
        _material.mainTextureOffset += deltaOffset * _speed * _rate;
    }
}
