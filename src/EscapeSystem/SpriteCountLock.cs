/*
 * Records the order in which lock buttons are pressed. Each Push appends the button number to
 * Values, shows that button's sprite and passes the whole list to OnCheck listeners. Clear empties
 * the list and hides every sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    // 押した順に番号を並べるボタンのロック
    public class SpriteCountLock : MonoBehaviour
    {
        // 押したボタンの表示
        [SerializeField] private List<SpriteRenderer> buttons = new List<SpriteRenderer>();

        // 押したボタンの番号
        public List<int> Values { get; private set; }

        // ボタンを押したときのイベント
        public event Action<List<int>> OnCheck;

        // 初期化
        private void Awake()
        {
            Values = new List<int>();
        }

        // ボタンを押す
        public void Push(int index)
        {
            // Values is created in Awake, so Push only works after Awake has run; index also picks
            // the sprite, so it must be a valid position in buttons.
            Values.Add(index);
            buttons[index].enabled = true;

            AudioController.Play("lock_btn");

            if (OnCheck != null)
            {
                // Listeners get the live Values list, not a copy, so a listener that calls Clear
                // also empties the list it was given.
                OnCheck(Values);
            }
        }

        // 入力を消してボタンを戻す
        public void Clear()
        {
            Values.Clear();
            buttons.ForEach(button => button.enabled = false);
        }
    }
}
