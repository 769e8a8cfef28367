/*
 * Wraps an image and its RectTransform so a sprite can be set on it and the object moved.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SelectObject : MonoBehaviour
{
    public Image Render;
    [FormerlySerializedAs("_rect")] public RectTransform Trans;

    /// <summary>
    /// Replaces any serialized Trans with this object's own RectTransform.
    /// </summary>
    void Awake()
    {
        Trans = GetComponent<RectTransform>();
    }

    public void SetSprite(Sprite sprite)
    {
        Render.sprite = sprite;
        // The image is resized to GameDefine.Height keeping the sprite's proportions.
        GameHelper.SetSizeFollowHeight(Render,GameDefine.Height);
    }

    /// <summary>
    /// Sets the world position, not the anchored position.
    /// </summary>
    public void UpdatePosition(Vector3 position)
    {
        Trans.position = position;
    }
}
