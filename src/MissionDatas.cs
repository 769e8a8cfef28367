/*
 * Persists mission progress as encrypted JSON in PlayerPrefs. Load restores the list, appends
 * zero-count entries until it holds max items and saves if any were added, then sets
 * NumQuestAvabile to the number of missions that are complete but unclaimed.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MissionDatas
{
    private int _numQuestAvabile;
    public List<MissionData> Datas;
    public int NumQuestAvabile
    {
        get
        {
            return _numQuestAvabile;
        }
        // Every assignment, even of an unchanged value, raises GameData.OnNumQuestAvabileChanged
        // when a listener is attached.
        set
        {
            _numQuestAvabile = value;
            if (GameData.OnNumQuestAvabileChanged != null)
            {
                GameData.OnNumQuestAvabileChanged();
            }
        }
    }
    public void Load(int max)
    {
        string tmpData = PlayerPrefsUtility.GetEncryptedString(nameof(MissionDatas), string.Empty);
        if (tmpData != string.Empty)
        {
            Datas = JsonHelper.FromJson<MissionData>(tmpData);
        }
        else
        {
            Datas = new List<MissionData>();
        }
        if (Datas.Count < max)
        {
            while (Datas.Count < max)
            {
                Datas.Add(new MissionData()
                {
                    Count = 0,

                });
            }
            Save();
        }
        // With two complete missions, one of them claimed, the count becomes 1.
        NumQuestAvabile = Datas.Count(s => s.IsComplete && !s.Claimed);
    }
    public void Save()
    {
        string val = JsonHelper.ToJson(Datas);
        PlayerPrefsUtility.SetEncryptedString(nameof(MissionDatas), val);
    }
}
[System.Serializable]
public class MissionData
{
    public int Count;
    public bool Claimed;
    public bool IsComplete;
}
