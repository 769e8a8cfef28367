/*
 * One mission row: it shows the mission text and gem reward, draws progress from the saved mission
 * data, and lets a completed mission be claimed for gems. MissionsGroup calls Init with the row
 * and its saved entry, and the row refreshes on every later enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItem : MonoBehaviour
{
    [SerializeField] GameObject _objClaimed;
    [SerializeField] GameObject _objNormal;
    [SerializeField] GameObject _objProcessing;
    [SerializeField] Text _txtContent;
    [SerializeField] Text _txtReward;
    [SerializeField] Text _txtReward2;
    [SerializeField] Image _imgProgress;
    [SerializeField] MissionInfor _infor;
    [SerializeField] MissionData _data;
    /// <summary>
    /// Guards OnEnable, which runs during Instantiate on a new clone, before Init has set _data.
    /// </summary>
    bool _isInited;

    public void Init(MissionInfor infor, MissionData data)
    {
        _data = data;
        _infor = infor;
        _txtContent.text = infor.Text;
        _txtReward.text = infor.Reward.ToString();
        _txtReward2.text = infor.Reward.ToString();
        _isInited = true;
        UpdateInfor();
    }
    private void OnEnable()
    {
        if (_isInited)
        {
            UpdateInfor();
        }
    }
    public void UpdateInfor()
    {
        // Progress is clamped to the target; for example, Count 7 of 5 fills 1.0 and Count 3 of 5
        // fills 0.6.
        var value = _data.Count;
        if (value >= _infor.Value)
        {
            value = _infor.Value;
        }
        _imgProgress.fillAmount = (float)value / _infor.Value;
        if (_data.Claimed)
        {
            SetClamedState();
        }
        else if (_data.IsComplete)
        {
            SetNormalState();
        }
        else if (_data.Count >= _infor.Value)
        {
            SetNormalState();
            _data.IsComplete = true;
            GameData.Instance.MissionDatas.Save();
        }
        else
        {
            SetProcessingState();
        }
    }
    public void SetClamedState()
    {
        _objNormal.SetActive(false);
        _objClaimed.SetActive(true);
        _objProcessing.SetActive(false);
    }
    public void SetNormalState()
    {
        _objNormal.SetActive(true);
        _objClaimed.SetActive(false);
        _objProcessing.SetActive(false);
    }
    public void SetProcessingState()
    {
        _objNormal.SetActive(false);
        _objClaimed.SetActive(false);
        _objProcessing.SetActive(true);
    }
    public void ButtonClaimClick()
    {
        SoundExt.PlaySound(SoundController.Instance.ButtonPress);
        // Confirming marks the mission claimed, lowers NumQuestAvabile and saves before the gem
        // effect spawns.
        UiManager.Instance.ConfigurationPage.ShowConfigurationOnlyGem(GameData.Instance.GemSprite, _infor.Reward.ToString(), () =>
        {
            SetClamedState();
            _data.Claimed = true;
            GameData.Instance.MissionDatas.NumQuestAvabile--;
            GameData.Instance.MissionDatas.Save();
            EffectController.Instance.SpawnGems(_infor.Reward, transform.position);
            MyAnalytics.Instance.LogClaimMission(transform.GetSiblingIndex());
            SoundExt.PlaySound(SoundController.Instance.AddDiamond);
        });
    }
}
