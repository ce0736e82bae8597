/*
 * A dial lock of count digits that all start at 0. Push steps one dial and shows every digit to
 * OnCheck listeners, which can set IsAnswer to freeze the dials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    // 数字ダイヤルのロック
    public class SpriteLock : MonoBehaviour
    {
        // ダイヤルの数
        [SerializeField] private int count = 3;

        // 正解済みか（ダイヤルが効かなくなる）
        public bool IsAnswer { get; set; }

        // ダイヤルの数字
        public List<int> Values { get; private set; }

        // ダイヤルを回したときのイベント
        public event Action<List<int>> OnCheck;

        // 初期化
        private void Awake()
        {
            // Fills Values with count zeros, so a 3-dial lock starts at [0,0,0].
            Values = new List<int>(new int[count]);
        }

        // ダイヤルを回す（0 から 9 の次は 0）
        public void Push(int index)
        {
            if (IsAnswer)
                return;

            // Wraps after 9: a dial at 9 becomes (9+1)%10 = 0.
            Values[index] = (Values[index] + 1) % 10;

            AudioController.Play("lock_btn");

            if (OnCheck != null)
            {
                OnCheck(Values);
            }
        }
    }
}
