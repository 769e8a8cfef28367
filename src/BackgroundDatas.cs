/*
 * Keeps per-background purchase flags as encrypted JSON in PlayerPrefs. Load reads them and pads
 * the list to the requested size, and each change is written back through Save.
 */
using System.Collections.Generic;

[System.Serializable]
public class BackgroundDatas
{
    public List<BackgroundData> Datas;
    public void Load(int max)
    {
        string tmpData = PlayerPrefsUtility.GetEncryptedString(nameof(BackgroundDatas), string.Empty);
        if (tmpData != string.Empty)
        {
            Datas = JsonHelper.FromJson<BackgroundData>(tmpData);
        }
        else
        {
            Datas = new List<BackgroundData>();
        }
        // Padding only runs when the list is short: with 3 saved and max 5 it adds two unbought
        // entries, marks entry 0 bought and saves, while longer saved lists are kept as they are.
        if (Datas.Count < max)
        {
            while (Datas.Count < max)
            {
                Datas.Add(new BackgroundData()
                {
                    Bought = false
                }) ;
            }
            Datas[0].Bought = true;
            Save();
        }
    }
    public void Save()
    {
        string val = JsonHelper.ToJson(Datas);
        PlayerPrefsUtility.SetEncryptedString(nameof(BackgroundDatas), val);
    }
    public void SetBougth(int index)
    {
        Datas[index].Bought = true;
        Save();
    }
}
[System.Serializable]
public class BackgroundData
{
    public bool Bought;
}
