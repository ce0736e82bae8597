/*
 * Runs the stage 7 arcade game one step per PlayerUpdate call. The player moves left or right from
 * the Horizontal axis, staying within ±width. Once the player is within hitwidth of the boss on x,
 * the game is cleared: the boss stops, a sound plays and the prize appears.
 */
using UnityEngine;
using EscapeSystem;

// ステージ7のアーケードゲーム: プレイヤーを左右に動かし、往復するボスの真下に立てばクリア
public class Stage07_Arcade : MonoBehaviour
{
    // 往復するボス
    [SerializeField] private TweenPosition boss;
    // プレイヤー
    [SerializeField] private Transform player;
    // プレイヤーの速さ
    [SerializeField] private float speed = 100f;
    // プレイヤーが動ける幅（中心から）
    [SerializeField] private float width = 200f;
    // 真下とみなす距離
    [SerializeField] private float hitwidth = 10f;
    // クリアの景品（扉の番号）
    [SerializeField] private GameObject prize;

    // ステージマネージャー
    private BaseGameManager manager;

    // クリアしたか
    public bool IsClear { get; private set; }

    // ボスの往復を動かすか
    public bool IsBossTween
    {
        get { return boss.enabled; }
        set { boss.enabled = value; }
    }

    // 初期化
    public void Init(BaseGameManager _manager)
    {
        manager = _manager;
    }

    // プレイヤーの移動とクリア判定
    public void PlayerUpdate()
    {
        Vector3 position = player.localPosition;
        // With speed 100 and a deltaTime of 1/30 s, a full axis press moves about 3.3 units per
        // step; with the default width the result stays between -200 and 200.
        position.x = Mathf.Clamp(position.x + Input.GetAxisRaw("Horizontal") * speed * Time.deltaTime, -width, width);
        player.localPosition = position;

        // ボスの真下ならクリア
        if (System.Math.Abs(position.x - boss.cachedTransform.localPosition.x) <= hitwidth)
        {
            IsClear = true;
            // Disabling the boss tween freezes the boss where it stands.
            IsBossTween = false;

            AudioController.Play("st_7_clear");

            prize.SetActive(true);
        }
    }
}
