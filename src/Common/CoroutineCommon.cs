/*
 * Runs coroutines on one lazily created GameObject kept across scene loads, so a routine started
 * before LoadScene, such as a fade, keeps running in the next scene.
 */
using System.Collections;
using UnityEngine;

// シーンをまたいで動くコルーチン
public class CoroutineCommon : MonoBehaviour
{
    // シーン移動で破棄されない実行役
    private static CoroutineCommon runner;

    // 指定秒数待つ
    public static WaitForSeconds Wait(float time)
    {
        return new WaitForSeconds(time);
    }

    // 実行役でコルーチン開始
    public static Coroutine Start(IEnumerator routine)
    {
        if (runner == null)
        {
            GameObject obj = new GameObject("CoroutineCommon");
            DontDestroyOnLoad(obj);
            runner = obj.AddComponent<CoroutineCommon>();
        }
        return runner.StartCoroutine(routine);
    }
}
