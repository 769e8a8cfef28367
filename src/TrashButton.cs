/*
 * Sets how the trash icon looks. It is enlarged to 1.3 and recolored while active, and back at
 * normal size otherwise. It gives a short pulse when an item is removed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrashButton : MonoBehaviour
{
    public Image TrashIconRender;
    private Transform _trashTransform;

    private void Awake()
    {
        _trashTransform = TrashIconRender.transform;
    }

    private void Start()
    {
        SetDeactiveTrash();
    }

    public void SetActiveTrash()
    {
        TrashIconRender.color = GameDefine.DeselectColor1;
        TrashIconRender.transform.localScale = new Vector3(1.3f, 1.3f, 1);
    }

    public void SetDeactiveTrash()
    {
        TrashIconRender.color = GameDefine.SelectedColor1;
        TrashIconRender.transform.localScale = Vector3.one;
    }

    public void SetRemoveItem()
    {
        _trashTransform.DOKill();
        _trashTransform.localScale = Vector3.one;
        // Scales to 1.5 over 0.1 s and back again, 0.2 s in all. DOKill first stops any earlier
        // tween on the same transform.
        _trashTransform
            .DOScale(1.5f, 0.1f)
            .SetLoops(2, LoopType.Yoyo);
        
        SetDeactiveTrash();
    }
    
    
}
