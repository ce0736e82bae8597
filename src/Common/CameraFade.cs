/*
 * Tracks a screen fade only as a flag: IsActive says whether the fade camera covers the screen.
 * IFade sets it true, waits the given seconds on the shared CoroutineCommon runner, then keeps it
 * true only for Mode.In. ITrans chains a covering fade, the caller's action, one frame, an
 * optional pause and an uncovering fade, so a scene load runs while the screen is covered.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// 画面のフェード
public static class CameraFade
{
    // フェードの向き（In は画面を覆う、Out は画面を見せる）
    public enum Mode
    {
        In,
        Out,
    }

    // フェード用カメラが画面を覆っているか
    public static bool IsActive { get; private set; }

    // 移動先のシーンでフェードしない
    public static bool IsFadeLock { get; set; }

    // 読み込み中の文字を表示するか
    public static bool IsLoadingTextShow { get; set; }

    // フェード用カメラの切り替え
    public static void SetCameraActive(bool isactive)
    {
        IsActive = isactive;
    }

    // フェード開始
    public static Coroutine Start(Mode mode, float time)
    {
        return CoroutineCommon.Start(IFade(mode, time));
    }

    // シーン移動のフェード
    public static Coroutine Trans(float time, string scenename, float wait = 0f)
    {
        // The fade is black and the action loads the scene; wait is the pause between the load and
        // the uncovering fade.
        return Trans(time, wait, Color.black, () => SceneManager.LoadScene(scenename));
    }

    // フェードの間に処理をはさむ
    public static Coroutine Trans(float time, float wait, Color color, Action action)
    {
        return CoroutineCommon.Start(ITrans(time, wait, color, action));
    }

    // フェード処理
    private static IEnumerator IFade(Mode mode, float time)
    {
        IsActive = true;
        yield return CoroutineCommon.Wait(time);
        // During the wait the flag is true for both modes; only Mode.Out drops it to false once
        // the time has passed.
        IsActive = (mode == Mode.In);
    }

    // 覆う、処理、待つ、見せる
    private static IEnumerator ITrans(float time, float wait, Color color, Action action)
    {
        yield return IFade(Mode.In, time);
        action();
        // シーン読み込みはフレームの最後
        yield return null;
        yield return CoroutineCommon.Wait(wait);
        yield return IFade(Mode.Out, time);
    }
}
