/*
 * A ground position that holds at most one road car and its menu item, with a highlight that marks
 * the nearest free slot.
 */
using UnityEngine;

public class RunSlot : MonoBehaviour
{
    [SerializeField]
    private GameObject AvaiableSlotEffect;
    [SerializeField]
    private SpriteRenderer AvaiableSlotEffectRender;

    public int SlotIndex;

    [Header("Other")]
    [Space]
    public CarRun Car;
    public MenuSlotItem MenuSlot;

    void Start()
    {
        HideAvaibaleEffect();
    }

    public void ShowAvaibaleEffect(bool isNearest)
    {
        AvaiableSlotEffect.SetActive(true);
        // The effect object turns on for every free slot, but its renderer shows only when
        // isNearest is true.
        AvaiableSlotEffectRender.enabled = isNearest;
    }

    public void ShowSelectedSlotEffect()
    {
        AvaiableSlotEffect.SetActive(true);
        AvaiableSlotEffectRender.enabled = true;
    }

    public void RemoveSelectedSlotEffect()
    {
        AvaiableSlotEffect.SetActive(true);
        AvaiableSlotEffectRender.enabled = false;
    }

    public void HideAvaibaleEffect()
    {
        AvaiableSlotEffect.SetActive(false);
    }
}
