/*
 * Declares non-generic, [Serializable] list types for background events, sprites, tweens and game
 * objects, plus a nested list whose elements are BgObjEventSubList lists. TweenObject is an alpha
 * tween that can also switch its own 2D collider and sprite renderer on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;

namespace StageExtension
{
    // ボタンの拡張
    public class ButtonExtension
    {
    }

    // 背景オブジェクトのリスト
    [Serializable]
    public class BgObjEventList : List<BgObjEvent>
    {
    }

    // 背景オブジェクトのリスト（多重リストの要素）
    [Serializable]
    public class BgObjEventSubList : List<BgObjEvent>
    {
    }

    // 背景オブジェクトの多重リスト
    [Serializable]
    public class BgObjEventMultiList : List<BgObjEventSubList>
    {
    }

    // スプライトのリスト
    [Serializable]
    public class SpriteRenderList : List<SpriteRenderer>
    {
    }

    // Tweenオブジェクトのリスト
    [Serializable]
    public class TweenObjectList : List<TweenExtension.TweenObject>
    {
    }

    // ゲームオブジェクトのリスト
    [Serializable]
    public class GameObjectList : List<GameObject>
    {
    }
}

namespace TweenExtension
{
    // 当たり判定と描画を切り替えられる透明度Tween
    public class TweenObject : TweenAlpha
    {
        // 当たり判定を有効にするか
        public bool IsColl
        {
            // Reads and writes the enabled flag of whatever collider GetCollider2D returns.
            get { return this.GetCollider2D().enabled; }
            set { this.GetCollider2D().enabled = value; }
        }

        // 描画するか
        public bool IsRender
        {
            // Looks up the SpriteRenderer on every access, so one must be on this object; hiding
            // it leaves the collider, and so taps, unchanged.
            get { return GetComponent<SpriteRenderer>().enabled; }
            set { GetComponent<SpriteRenderer>().enabled = value; }
        }
    }
}
