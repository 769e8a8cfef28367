/*
 * Holds a coroutine that, at the end of the frame, zeroes the velocity of the ScrollRect on the
 * first child to stop leftover scrolling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GroupBase : MonoBehaviour
{
    public IEnumerator StopScroll()
    {
        yield return new WaitForEndOfFrame();
        ScrollRect scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }
}
