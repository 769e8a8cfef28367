/*
 * Stores daily quest progress as encrypted JSON and wipes it when the date changes. Load runs
 * CheckResetData first, so on a new day it reads an empty string and rebuilds the list from fresh
 * entries. It then counts quests completed but not yet claimed into NumQuestAvabile, whose setter
 * notifies GameData.OnNumQuestAvabileChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class DailyQuestDatas
{
    private int _numQuestAvabile;
    public List<DailyQuestData> Datas;
    public int NumQuestAvabile
    {
        get
        {
            return _numQuestAvabile;
        }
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
        CheckResetData();
        string tmpData = PlayerPrefsUtility.GetEncryptedString(nameof(DailyQuestDatas), string.Empty);
        if (tmpData != string.Empty)
        {
            Datas = JsonHelper.FromJson<DailyQuestData>(tmpData);
        }
        else
        {
            Datas = new List<DailyQuestData>();
        }
        if (Datas.Count < max)
        {
            while (Datas.Count < max)
            {
                Datas.Add(new DailyQuestData()
                {
                    Count = 0,

                });
            }
            Save();
        }
        // With three completed quests, one of them already claimed, the count set here is 2.
        NumQuestAvabile = Datas.Count(s => s.IsCompeted && !s.Claimed);
    }
    public void Save()
    {
        string val = JsonHelper.ToJson(Datas);
        PlayerPrefsUtility.SetEncryptedString(nameof(DailyQuestDatas), val);
    }
    /// <summary>
    /// The last reset date sits in plain PlayerPrefs under the singular key DailyQuestData, apart
    /// from the encrypted list. Any difference from today's culture-formatted short date, forward
    /// or backward, resets both the list and the gift-claim flag.
    /// </summary>
    public void CheckResetData()
    {
        string val = PlayerPrefs.GetString(nameof(DailyQuestData), string.Empty);
        if (val != DateTime.Now.ToShortDateString())
        {
            PlayerPrefsUtility.SetEncryptedString(nameof(DailyQuestDatas), string.Empty);
            PlayerPrefs.SetString(nameof(DailyQuestData), System.DateTime.Now.ToShortDateString());
            PlayerPrefs.SetInt(GameDefine.IsGiftClaim, 0);
            Debug.Log("Reset daily");
        }
    }
}
[System.Serializable]
public class DailyQuestData
{
    public int Count;
    public bool Claimed;
    public bool IsCompeted;
}
