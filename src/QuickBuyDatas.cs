/*
 * Persists quick-buy counters and claim flags as encrypted JSON in PlayerPrefs, padding the list
 * to max entries on Load and saving after any padding or reset.
 */
using System.Collections.Generic;

[System.Serializable]
public class QuickBuyDatas
{
    public List<QuickBuyData> Datas;
    public void Load(int max)
    {
        string tmpData = PlayerPrefsUtility.GetEncryptedString(nameof(QuickBuyDatas), string.Empty);
        if (tmpData != string.Empty)
        {
            Datas = JsonHelper.FromJson<QuickBuyData>(tmpData);
        }
        else
        {
            Datas = new List<QuickBuyData>();
        }
        // Only a short list is padded and saved; with 2 saved and max 4, two zero-count entries
        // are added.
        if (Datas.Count < max)
        {
            while (Datas.Count < max)
            {
                Datas.Add(new QuickBuyData()
                {
                    Count = 0,
                });
            }
            Save();
        }
    }
    /// <summary>
    /// Zeroes every Count but leaves IsClaimed as it was, then saves.
    /// </summary>
    public void ResetData()
    {
        for (int i = 0; i < Datas.Count; i++)
        {
            Datas[i].Count = 0;
        }
        Save();
    }
    public void Save()
    {
        string val = JsonHelper.ToJson(Datas);
        PlayerPrefsUtility.SetEncryptedString(nameof(QuickBuyDatas), val);
    }
}
[System.Serializable]
public class QuickBuyData
{
    public int Count;
    public bool IsClaimed;
}
