/*
 * Fades the alpha of a list of SpriteRenderers from _from to _to over interval seconds of real
 * time, optionally after a delay, and then fires OnFinish. Update does all the work while the
 * component is enabled: Play enables it, and the component disables itself on completion. The
 * flags isdelay and isstarted record that the delay end and the start time have been captured;
 * ResetParam clears both so the next Play restarts them. Timing uses Time.realtimeSinceStartup, so
 * Time.timeScale has no effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// スプライト群の透明度動作クラス
[ExecuteInEditMode]
public class SpriteGroupTweenAlpha : MonoBehaviour
{
    // 動作の開始位置
    [SerializeField] [MyRange(0, 1)] private float _from;
    // 動作の終了位置
    [SerializeField] [MyRange(0, 1)] private float _to;
    // スプライト群
    [SerializeField] private List<SpriteRenderer> tween_groups = new List<SpriteRenderer>();
    // 動作の間隔
    [SerializeField] private float interval = 1f;

    // 動作の遅延時間
    [SerializeField] private float delay = 0f;

    // 動作の終了後に処理される関数
    public UnityEvent OnFinish;

    // 動作の開始時間
    private float starttime;

    // 動作の遅延時間
    private float delaytime;

    /// <summary>
    /// Set on the first delayed Update so delaytime is captured only once; it stays set after the
    /// tween ends until ResetParam clears it.
    /// </summary>
    private bool isdelay = false;
    private bool isstarted = false;

    // オブジェクトアクティブチェック
    public bool IsActive
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }

    // スクリプト有効チェック
    public bool IsPlaying
    {
        get
        {
            return this.enabled;
        }
        private set
        {
            this.enabled = value;
        }
    }

    // 再生終了チェック
    public bool IsFinished { get; private set; }

    /// <summary>
    /// Example with _from 0, _to 1, interval 2 and no delay: 0.5 s after the first Update the alpha
    /// is Lerp(0, 1, 0.25) = 0.25; from 2 s on it is set to exactly 1.
    /// </summary>
    private void Update()
    {
        // 遅延時間があれば
        if (delay > 0)
        {
            // 未だ遅延時間チェックをしていなければ
            if (!isdelay)
            {
                // 遅延時間チェック開始
                isdelay = true;

                // オブジェクトの移動開始時間取得＋オブジェクトの遅延時間
                delaytime = Time.realtimeSinceStartup + delay;
            }

            // 経過時間取得
            float delaysub = Time.realtimeSinceStartup - delaytime;

            // 遅延時間より前なら
            if (delaysub < 0)
            {
                return;
            }
        }

        StartTimeInit();

        // 経過時間取得
        float sub = Time.realtimeSinceStartup - starttime;

        // intervalより前なら
        if (sub < interval)
        {
            // スプライトのカラーを変化させる
            SpriteColorTween(sub);
        }
        else
        {
            // Without ResetParam, a later Play finds isstarted still true and the elapsed time
            // already past interval, so it finishes again on its first frame.
            IsFinished = true;

            // インターバル分の時間が経過したら終了位置のカラー設定
            SetSpriteGroupColor(_to);

            // UnityEventの登録された関数を実行
            OnFinish.Invoke();

            // 動作処理終了
            IsPlaying = false;
        }
    }

    // 動作の開始時間取得
    private void StartTimeInit()
    {
        if (!isstarted)
        {
            isstarted = true;

            IsFinished = false;

            // オブジェクトの移動開始時間取得
            starttime = Time.realtimeSinceStartup;
        }
    }

    // スプライトの移動開始
    public void Play()
    {
        // 移動処理開始
        IsPlaying = true;
    }

    // スプライトのカラーを変化させる
    private void SpriteColorTween(float diff)
    {
        // 色情報取得
        float value = Mathf.Lerp(_from, _to, diff / interval);

        // 色情報設定
        SetSpriteGroupColor(value);
    }

    // スプライトの色情報設定
    private void SetSpriteGroupColor(float alpha)
    {
        // スプライトを全て
        for (int i = 0; i < tween_groups.Count; i++)
        {
            // 色情報設定
            tween_groups[i].SetColor(alpha);
        }
    }

    // パラメータリセット
    public void ResetParam()
    {
        // Clearing isdelay makes the next run wait the full delay again.
        isdelay = false;
        // 次の再生で開始時間を取り直す
        isstarted = false;
    }

}
