/*
 * Base for slot items; shows a price as a formatted big-number string.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotItemBase : MonoBehaviour
{
    public Text TxtPrice;

    public void UpdatePrice(double value)
    {
        TxtPrice.text = BigNumberString.ToBigNumberString(value);
    }
}
