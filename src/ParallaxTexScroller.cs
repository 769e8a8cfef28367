/*
 * Scrolls this object's material texture sideways with a followed camera's x position to give a
 * parallax effect; Start caches the Renderer and falls back to the main camera, and Update writes
 * the offset.
 */
using UnityEngine;

public class ParallaxTexScroller : MonoBehaviour
{
    //===========================================================
    //  Variables
    //===========================================================

    //  Public
    public Transform camToFollow;
    public float scrollSpeed = 0.0015f;

    //  Private
    Renderer myRenderer;

    //===========================================================
    //  Main Methods
    //===========================================================

    void Start()
    {
        if (transform.GetComponent<Renderer>())
        {
            myRenderer = transform.GetComponent<Renderer>();
        }
        if (!camToFollow)
        {
            camToFollow = Camera.main.transform;
        }
    }

    void Update()
    {
        if (!myRenderer || !camToFollow)
        {
            return;
        }

        // The offset is recomputed each frame, not accumulated: a camera at x = 200 with speed
        // 0.0015 gives an offset of 0.3, and y stays 0.
        myRenderer.material.mainTextureOffset = new Vector2(camToFollow.position.x * scrollSpeed, 0);
    }
}
