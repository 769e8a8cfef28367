using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small layout helpers shared by the views.
/// </summary>
public static class GameHelper
{
    /// <summary>
    /// Sizes the image to this width and the height that keeps its sprite's proportions.
    /// </summary>
    public static void SetSizeFollowWidth(Image image, float width)
    {
        if (image.sprite == null)
            return;
        Rect rect = image.sprite.rect;
        image.rectTransform.sizeDelta = new Vector2(width, width * rect.height / rect.width);
    }

    /// <summary>
    /// Sizes the image to this height and the width that keeps its sprite's proportions.
    /// </summary>
    public static void SetSizeFollowHeight(Image image, float height)
    {
        if (image.sprite == null)
            return;
        Rect rect = image.sprite.rect;
        image.rectTransform.sizeDelta = new Vector2(height * rect.width / rect.height, height);
    }

    /// <summary>
    /// Sets z from y, so a lower object stands nearer the camera and is drawn over the ones above.
    /// </summary>
    public static void OrderByZ(Transform transform)
    {
        Vector3 position = transform.position;
        position.z = position.y / 100f;
        transform.position = position;
    }

    /// <summary>
    /// Destroys at once every child from this index on.
    /// </summary>
    public static void DestroyImmediateAllChildsFrom(Transform parent, int index)
    {
        for (int i = parent.childCount - 1; i >= index; i--)
        {
            Object.DestroyImmediate(parent.GetChild(i).gameObject);
        }
    }
}
