/*
 * Shows dialogue lines from the Serif text resource. Show keeps the third column of every
 * tab-separated row whose first two columns match the given tags, shows the first line and opens
 * the window. Each click moves to the next line, and the click after the last line closes the
 * window. Update shows or hides the character face to match CharaSwitch.IsChara.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UI;

namespace EscapeSystem
{
    // セリフのウィンドウ（Serif.txt の「レベルタグ、呼出しタグ、セリフ」行）
    public class TextWindow : MonoBehaviour
    {
        // セリフのラベル
        [SerializeField] private UILabel label;
        // キャラクターの顔
        [SerializeField] private GameObject chara;

        // 表示するセリフ
        private List<string> lines = new List<string>();
        // 表示中の行
        private int index;

        // 表示中か
        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }

        // セリフ表示
        public void Show(string leveltag, string calltag)
        {
            // Strips a trailing '\r' so files with Windows line endings still match; rows without
            // exactly three columns, such as blank lines, are dropped.
            lines = Resources.Load<TextAsset>("Serif").text.Split('\n')
                .Select(line => line.TrimEnd('\r').Split('\t'))
                .Where(cols => cols.Length == 3 && cols[0] == leveltag && cols[1] == calltag)
                .Select(cols => cols[2]).ToList();

            // With no matching rows, the label and index are left alone and the window is not
            // opened.
            if (lines.Count == 0)
                return;

            index = 0;
            label.text = lines[0];
            gameObject.SetActive(true);
        }

        // キャラクター表示の設定に合わせる
        private void Update()
        {
            chara.SetActive(CharaSwitch.IsChara);
        }

        // タップで次のセリフか閉じる
        private void OnClick()
        {
            // After the last line, index reaches lines.Count, so this click plays the close sound
            // and hides the window.
            index++;
            if (index < lines.Count)
            {
                label.text = lines[index];
            }
            else
            {
                AudioController.Play("btn_close");
                OnClose_NoSound();
            }
        }

        // 音なしで閉じる
        public void OnClose_NoSound()
        {
            gameObject.SetActive(false);
        }
    }
}
