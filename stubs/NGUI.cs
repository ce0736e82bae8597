// NGUI（UI アセット、レジストリにない）の代役: 呼ばれるメンバーだけ。Tween は毎フレーム Time で値を更新する。
using UnityEngine;
using UnityEngine.Events;

// Tween の基底
public abstract class UITweener : MonoBehaviour
{
    // 動作時間
    public float duration = 1f;

    // 再生の仕方
    public enum Style
    {
        /// <summary>
        /// NGUI's Style also has Loop, which this stub lacks.
        /// </summary>
        Once,
        PingPong,
    }

    // 終了時のイベント
    public UnityEvent onFinished;

    // 再生の仕方（PingPong は端で折り返して止まらない）
    public Style style = Style.Once;

    // 進み具合（0 から 1）
    private float factor;

    // 再生方向
    private bool forward = true;

    // 毎フレームの更新
    private void Update()
    {
        // Progress here is linear; NGUI's tweener also applies its animation curve and start
        // delay.
        factor = Mathf.Clamp01(factor + (forward ? 1f : -1f) * Time.deltaTime / Mathf.Clamp(duration, 0.0001f, float.MaxValue));
        OnUpdate(factor);
        if (factor == (forward ? 1f : 0f))
        {
            if (style == Style.PingPong)
            {
                forward = !forward;
                return;
            }
            enabled = false;
            onFinished.Invoke();
        }
    }

    // 順方向に再生
    public void PlayForward()
    {
        Play(true);
    }

    // 指定方向に再生
    public void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
    }

    // 再生方向の最初に戻す
    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        OnUpdate(factor);
    }

    // 値の反映
    protected abstract void OnUpdate(float factor);
}

// 位置の Tween
public class TweenPosition : UITweener
{
    // 開始位置と終了位置
    public Vector3 from, to;

    // トランスフォーム
    public Transform cachedTransform
    {
        get { return transform; }
    }

    // 位置の反映
    protected override void OnUpdate(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

// 透明度の Tween（同じオブジェクトの SpriteRenderer）
public class TweenAlpha : UITweener
{
    // 開始値と終了値
    public float from = 1f, to = 1f;

    // 今の透明度
    public float value
    {
        get { return GetComponent<SpriteRenderer>().color.a; }
        set { GetComponent<SpriteRenderer>().SetColor(value); }
    }

    // 透明度の反映
    protected override void OnUpdate(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}

// ラベル
public class UILabel : MonoBehaviour
{
    // 文字
    public string text;

    // 色
    public Color color = Color.white;

    // 文字間隔
    public int spacingX, spacingY;
}

// 2D スプライト
public class UI2DSprite : MonoBehaviour
{
}
