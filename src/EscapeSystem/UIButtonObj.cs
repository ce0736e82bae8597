/*
 * A UI button whose click does nothing while IsLock is on. Otherwise it first asks OnFirstEvent
 * and raises OnEvent only if that hook is unset or returns false.
 */
using System;
using UnityEngine;

namespace EscapeSystem
{
    // UIのボタン
    public class UIButtonObj : MonoBehaviour
    {
        // タップ時のイベント
        public event Action OnEvent;

        // タップ時に先に呼ぶ処理（trueならOnEventは呼ばない）
        public Func<bool> OnFirstEvent;

        // ツールバーのロック中か
        public bool IsLock { get; set; }

        // 表示するか
        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        // タップ（ロック中は無効）
        private void OnClick()
        {
            // The || short-circuits, so OnFirstEvent is not called at all while the button is
            // locked.
            if (IsLock || (OnFirstEvent != null && OnFirstEvent()))
                return;

            if (OnEvent != null)
            {
                OnEvent();
            }
        }
    }
}
