/*
 * Instance searches the scene on every read and returns null when no T exists.
 */
using UnityEngine;

// シーンにある唯一のコンポーネント
public static class Singleton<T> where T : MonoBehaviour
{
    // インスタンス取得
    public static T Instance
    {
        get { return Object.FindObjectOfType<T>(); }
    }
}
