using System;
using System.Globalization;

/// <summary>
/// Short text for large amounts: below 1000 the whole number, above it at most two decimals and a
/// unit for each power of 1000 (K, M, B, T, then aa, ab, ...).
/// </summary>
public static class BigNumberString
{
    static readonly string[] Units = { "", "K", "M", "B", "T" };

    public static string ToBigNumberString(this double value)
    {
        if (value < 1000)
        {
            return Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
        }
        int power = 0;
        while (value >= 1000)
        {
            value /= 1000;
            power++;
        }
        // Cut, not rounded, so 999999 shows 999.99K rather than 1000K.
        double shown = Math.Floor(value * 100 + 1e-9) / 100;
        return shown.ToString("0.##", CultureInfo.InvariantCulture) + GetUnit(power);
    }

    static string GetUnit(int power)
    {
        if (power < Units.Length)
        {
            return Units[power];
        }
        // Past T the units run aa, ab, ... az, ba, ...
        int index = power - Units.Length;
        return ((char)('a' + index / 26)).ToString() + (char)('a' + index % 26);
    }
}
