/*
 * Serializable rows for per-car stats and per-level rewards, listed in the CarsInfor and ExpInfors
 * assets.
 */
using UnityEngine;

[System.Serializable]
public class CarInfor
{
    public string Name;
    public double InCome;
    public double GoldPrice;
    public double PriceGrowth;
    public int GemPrice;
    public Sprite Sprite;
    public bool IsFly;
	public int Exp;
}

[System.Serializable]
public class ExpInfor
{
	public int Level;
	public int Exp;
	public int GoldRewardPercent;
	public int GemReward;
}
