/*
 * Only places the object at a given world position on Init.
 */
using UnityEngine;

public class X2TextEffect : MonoBehaviour
{
    public void Init(Vector3 position)
    {
        transform.position = position;
    }
}
