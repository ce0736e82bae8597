/*
 * Keeps game flags in three static helpers: Session holds per-stage booleans in one dictionary
 * that every caller shares until Clear empties it, BlackBord reads flags saved in PlayerPrefs, and
 * EscapeExtension adds list comparison and shortcuts for a GameObject's active state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    // ステージ中だけのフラグ（アイテムは所持中その名前が true）
    public static class Session
    {
        // フラグ
        private static readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        // フラグ取得
        public static bool GetBool(string key)
        {
            bool value;
            // A key that was never set reads as false, the same as a key set to false.
            return flags.TryGetValue(key, out value) && value;
        }

        // フラグ設定
        public static void SetBool(string key, bool value)
        {
            flags[key] = value;
        }

        // ステージ開始時に全消去
        public static void Clear()
        {
            flags.Clear();
        }
    }

    // ステージをまたいで残るフラグ
    public static class BlackBord
    {
        // フラグ取得
        public static bool GetBool(string key)
        {
            // Only a stored 1 counts as true; 0, any other number, or a missing key (which
            // defaults to 0) all read as false.
            return PlayerPrefs.GetInt(key, 0) == 1;
        }
    }

    // 拡張メソッド
    public static class EscapeExtension
    {
        // 要素が順に等しいか
        public static bool ListEqual(this List<int> values, List<int> other)
        {
            // True only when both lists have the same length and equal elements in the same order,
            // so [1,2] differs from [2,1].
            return System.Linq.Enumerable.SequenceEqual(values, other);
        }

        // アクティブ状態取得
        public static bool IsActive(this GameObject obj)
        {
            return obj.activeSelf;
        }

        // アクティブ状態設定
        public static void IsActive(this GameObject obj, bool isactive)
        {
            obj.SetActive(isactive);
        }
    }
}
