/*
 * Unclamped lerp on doubles: Lerp(10, 20, 0.25) gives 12.5, and a t of 2 gives 30.
 */
using UnityEngine;
public static class BMath
{
    public static double Lerp(double a, double b, double t)
    {
        return (b - a) * t + a;
    }
}
