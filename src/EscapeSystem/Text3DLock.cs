/*
 * A letter-key lock. Push adds a key to Value, starting over from that key once length characters
 * are already in, and reports Value to OnPushedKeyCheck listeners unless IsAnswer has frozen
 * input.
 */
using System;
using UnityEngine;

namespace EscapeSystem
{
    // 文字キーのロック
    public class Text3DLock : MonoBehaviour
    {
        // 入力できる文字数
        [SerializeField] private int length = 3;

        // 正解済みか（キーが効かなくなる）
        public bool IsAnswer { get; set; }

        // 入力中の文字
        public string Value { get; private set; }

        // キーを押したときのイベント
        public event Action<string> OnPushedKeyCheck;

        // キーを押す（文字数いっぱいなら最初から）
        public void Push(string key)
        {
            if (IsAnswer)
                return;

            // With length 3, after "ABC" a push of "D" gives "D", not "ABCD".
            Value = (Value == null || Value.Length >= length) ? key : Value + key;

            AudioController.Play("lock_btn");

            if (OnPushedKeyCheck != null)
            {
                OnPushedKeyCheck(Value);
            }
        }
    }
}
