/*
 * On Start, or whenever ChangeToTarget is called, moves this object under the target parent and
 * places it at a fixed sibling position.
 */
using UnityEngine;

public class TransformParentChanger : MonoBehaviour
{
    [SerializeField]
    private Transform targetParent;
    [SerializeField]
    private int targetSiblingIndex;

    // Start is called before the first frame update
    public void Start()
    {
        ChangeToTarget();
    }

    public void ChangeToTarget()
    {
        transform.SetParent(targetParent);

        // A negative index places it last among its new siblings.
        if (targetSiblingIndex >= 0)
        {
            transform.SetSiblingIndex(targetSiblingIndex);
        }
        else
        {
            transform.SetAsLastSibling();
        }
    }
}
