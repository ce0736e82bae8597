/*
 * Holds a float minimum and maximum as attribute data for an inspector field.
 */
using UnityEngine;

// インスペクターの範囲指定
public class MyRangeAttribute : PropertyAttribute
{
    // 最小値
    public readonly float min;

    // 最大値
    public readonly float max;

    // 範囲の設定
    public MyRangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
