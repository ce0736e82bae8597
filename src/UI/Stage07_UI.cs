/*
 * Gives other code access to the arcade stage's UI: the back button, showing or hiding the whole
 * UI, and whether the pause panel is up.
 */
using UnityEngine;
using EscapeSystem;

// ステージ7のアーケードゲームのUI
public class Stage07_UI : MonoBehaviour
{
    // ゲームをやめるボタン
    public UIButtonObj back;

    // ポーズパネル
    [SerializeField] private GameObject pause;

    // 表示するか
    public bool IsActive
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    // ポーズパネルを表示中か
    public bool IsPauseActive
    {
        // Reads the panel's own active flag, so it can be true while this UI itself is hidden.
        get { return pause.activeSelf; }
    }
}
