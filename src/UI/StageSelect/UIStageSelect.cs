/*
 * Drives the stage select screen. Awake marks stage 1 as released on first launch, and Start runs
 * Init to lock unreleased stage buttons and show clear frames from PlayerPrefs, then fades in and
 * may show an interstitial ad. Taps go to OnStage or OnHome, which ignore input while a fade is
 * active or a tap is already in progress; IOnButton then waits out the button sound and moves to
 * the scene. Release and clear flags are PlayerPrefs ints keyed "stageN_release" and
 * "stageN_clear", with 1 meaning set.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace UI.StageSelect
{
    public class UIStageSelect : MonoBehaviour
    {
        /// <summary>
        /// Set by IOnButton and never cleared on this object, so only the first accepted tap leads
        /// to a scene change.
        /// </summary>
        private bool istap = false ;

        [SerializeField] private Project selectobjs;


        private void Awake()
        {
            // 初回起動なら選択を一つ開放する
            if (!PlayerPrefs.HasKey("stage1_release"))
            {
                PlayerPrefs.SetInt("stage1_release", 1);
            }
        }

        /// <summary>
        /// Runs as a coroutine; the fade-in starts only after Init, including its one-frame wait,
        /// has finished.
        /// </summary>
        private IEnumerator Start()
        {
            // カメラフェードがアクティブじゃなければ
            if (!CameraFade.IsActive)
            {
                // アクティブ化
                CameraFade.SetCameraActive(true);
            }

            // 初期化を待つ
            yield return StartCoroutine(Init());

            // フェードしないモードなら
            if (!CameraFade.IsFadeLock)
            {
                // フェードインを待つ
                yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
            }
            else
            {
                // フェードロックを解除
                CameraFade.IsFadeLock = false;
            }

            // Random.Range(0, 100) with ints yields 0 to 99, so a stselect_showrate of 30 shows
            // the ad on about 30% of visits.
            if(AdInterstitial.Instance != null && Random.Range(0,100) < Act.ActData.GetInt("stselect_showrate"))
            {
                AdInterstitial.Instance.StageSelectAdShow() ;
            }
        }


        // 初期化
        private IEnumerator Init()
        {
            // Color applied to locked stage titles, parsed from the hex string.
            Color fontcolor = Color.white ;
            ColorUtility.TryParseHtmlString("#4C2D1E", out fontcolor);
            // STAGE全てを走査
            for (int i = 1; i < selectobjs.buttons.Count; i++)
            {
                // ステージ番号
                int stagid = i;

                // ステージ番号
                int release_stagid = stagid + 1;

                // Button i stands for stage i+1, so button 0 (stage 1) is never locked here; with
                // 5 buttons the loop checks stage2_release to stage5_release. Clear frame i-1 is
                // driven by stage i's clear flag.
                if (release_stagid <= selectobjs.buttons.Count)
                {
                    // 解放タグ作成
                    string releasetag = PublicMethod.StringBuild("stage", release_stagid, "_release");

                    // 解放フラグ取得
                    bool isrelease = (PlayerPrefs.GetInt(releasetag, 0) == 1);

                    // コライダー切り替え
                    selectobjs.buttons[i].GetCollider2D().enabled = isrelease;

                    // A locked stage keeps its button visible but loses its collider so it cannot
                    // be tapped, and its title shows placeholder text with zero character spacing.
                    if (!isrelease)
                    {
                        // ステージタイトルオブジェクトの表示非表示切り替え
                        selectobjs.buttons[i].SetActive(true, isrelease);
                        // ステージタイトルのルビの間隔調整
                        selectobjs.labels[i].spacingX = 0;
                        selectobjs.labels[i].spacingY = 0;
                        // ステージタイトルのルビ置き換え
                        selectobjs.labels[i].text = "？？？？？？";
                        selectobjs.labels[i].color = fontcolor;
                    }
                }

                // クリアタグ作成
                string cleartag = PublicMethod.StringBuild("stage", stagid, "_clear");

                // ステージクリアフラグ取得
                bool isclear = (PlayerPrefs.GetInt(cleartag, 0) == 1);

                // ステージクリアフォトフレーム表示
                selectobjs.isclears[i - 1].SetActive(isclear);
            }

            // クリアタグ作成
            // The loop handles clear frames 0 to Count-2; the last stage's frame is set here
            // because the loop's index stops one short.
            string lastst_clear_tag = PublicMethod.StringBuild("stage", selectobjs.buttons.Count, "_clear");

            // ステージクリアフラグ取得
            bool is_lastsclear = (PlayerPrefs.GetInt(lastst_clear_tag, 0) == 1);

            // ステージクリアフォトフレーム表示
            selectobjs.isclears[selectobjs.buttons.Count - 1].SetActive(is_lastsclear);

            // 1フレーム待つ
            yield return null;
        }

        
    

        // STAGEボタン
        public void OnStage(int index)
        {
            // ロック中はタップ無効
            if (CameraFade.IsActive || istap)
                return;

            // ステージのシーン名作成
            string scenename = PublicMethod.StringBuild("Stage", index.ToString("d2"));

            // ステージシーンか判定
            scenename = (SceneMerge.IsStage(scenename)) ? scenename : "Home";

            // ボタン処理開始
            StartCoroutine(IOnButton(scenename));
        }

        // HOMEボタン
        public void OnHome()
        {
            // ロック中はタップ無効
            if (CameraFade.IsActive || istap)
                return;

            // ボタン処理開始
            StartCoroutine(IOnButton("Home"));
        }

        // ボタン処理
        private IEnumerator IOnButton(string scenename)
        {
            // Blocks further taps for the rest of this object's life. The fade lock set next makes
            // this class's Start skip its fade-in and clear the lock.
            istap = true;
            // 効果音再生
            AudioObject audio = AudioController.Play("btn_move");
            // 効果音の再生時間分待つ
            yield return CoroutineCommon.Wait(audio != null ? audio.clipLength : 0.5f);

            // 移動中フラグを還す
            CameraFade.IsFadeLock = true;

            // 指定したシーンへ移動
            yield return CameraFade.Trans(1f, scenename);
        }


        /// <summary>
        /// Parallel lists: buttons[i] and labels[i] belong to the same stage, and isclears[i] is
        /// the clear frame of stage i+1. Both labels and isclears need at least as many entries as
        /// buttons.
        /// </summary>
        [System.Serializable]
        public class Project
        {
            public List<UI2DSprite> buttons;
            public List<UILabel>    labels;
            public List<GameObject> isclears;
        }
    }
}
