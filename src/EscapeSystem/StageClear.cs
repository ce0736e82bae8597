/*
 * Runs the end of a stage. EventStart saves the clear, plays the clear sound and starts the panel
 * tween; once that tween has finished, tapping the panel fades to the StageSelect scene. FadeInit
 * must be called before FadeStart, which fades using the stored time and callback.
 */
using System;
using UnityEngine;

namespace EscapeSystem
{
    // クリア画面
    public class StageClear : MonoBehaviour
    {
        // クリアパネル
        [SerializeField] private SpriteGroupTweenAlpha panel;

        // フェード時間
        private float fadetime;
        // フェード後の処理
        private Action fadeaction;

        // フェードの設定
        public void FadeInit(float time, Action action)
        {
            fadetime = time;
            fadeaction = action;
        }

        // ステージをフェードして処理
        public void FadeStart()
        {
            CameraFade.Trans(fadetime, 0f, Color.white, fadeaction);
        }

        // クリア演出開始
        public void EventStart()
        {
            SetData();

            AudioController.Play("clear");

            panel.IsActive = true;
            panel.Play();
        }

        // クリアと次ステージ解放の保存
        public void SetData()
        {
            // Marks this stage id as cleared and the next id (stageid + 1) as released, each
            // stored as 1, which BlackBord.GetBool reads as true.
            int stageid = SceneMerge.GetActiveSceneID();

            PlayerPrefs.SetInt(PublicMethod.StringBuild("stage", stageid, "_clear"), 1);
            PlayerPrefs.SetInt(PublicMethod.StringBuild("stage", stageid + 1, "_release"), 1);
        }

        // パネルのタップでステージ選択へ
        public void OnPanel()
        {
            // Taps that arrive while the panel animation is still playing are ignored.
            if (!panel.IsFinished)
                return;

            // Turning off the panel's collider keeps further taps from reaching it while the scene
            // fades.
            panel.GetCollider2D().enabled = false;

            CameraFade.IsFadeLock = true;
            CameraFade.Trans(1f, "StageSelect");
        }
    }
}
