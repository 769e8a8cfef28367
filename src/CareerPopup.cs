/*
 * Fills the player's level and total income labels each time the popup is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CareerPopup : MonoBehaviour
{


    public Image Avatar;
    public Text TxtPlayerName;
    public Text TxtIncome;
    public Text TxtRanking;
    public Text TxtLevel;

    /// <summary>
    /// On first activation OnEnable runs before Start, so this flag leaves the first fill to Start.
    /// </summary>
    bool _isInited;

    private void Start ()
    {
        _isInited = true;
        UpdateInfor();
    }
    private void OnEnable()
    {
        if(_isInited)
            UpdateInfor();
    }

    void UpdateInfor()
    {
        // Shows the stored value plus one, the same conversion GamePage.SetLevel uses.
        TxtLevel.text = (GameController.Instance.PlayerExp + 1).ToString();
        TxtIncome.text = BigNumberString.ToBigNumberString(GameController.Instance.GetTotalIncome());
    }


}
