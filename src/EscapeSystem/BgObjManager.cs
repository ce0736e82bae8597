/*
 * Switches which room under this object is shown and handles taps on background objects. A room is
 * shown when its name equals the level tag, の and the room tag joined together, and every other
 * direct child is deactivated. A tappable object runs its UnityEvent only when its collider is
 * enabled and the stage manager has not locked events.
 */
using System.Linq;
using UnityEngine;

namespace EscapeSystem
{
    // 背景（部屋）の管理: 子が「階の部屋」の名前の部屋、その中に拡大背景
    public class BgObjManager : MonoBehaviour
    {
        // 今の部屋（"浴室"）
        public string GetBgTag { get; private set; }

        // 今の部屋の名前（"2F_1の浴室"）
        public string GetBgName { get; private set; }

        // 部屋の切り替え
        public void BgMove(string leveltag, string bgtag)
        {
            GetBgTag = bgtag;
            GetBgName = PublicMethod.StringBuild(leveltag, "の", bgtag);

            foreach (Transform room in transform)
            {
                // With leveltag "2F_1" and bgtag "浴室", only the child named "2F_1の浴室" stays
                // active; if no child matches, all rooms are hidden.
                room.gameObject.SetActive(room.name == GetBgName);
            }
        }

        // 拡大背景の取得
        public GameObject GetBgUp(string bgtag)
        {
            // Searches every descendant, including inactive ones, and returns the first name
            // match; a missing name makes First throw.
            return GetComponentsInChildren<Transform>(true).First(t => t.name == bgtag).gameObject;
        }
    }

    // 背景のタップできるオブジェクト
    public class BgObjEvent : MonoBehaviour
    {
        // タップ時のイベント
        public UnityEngine.Events.UnityEvent OnEvent;

        // アクティブ状態
        public bool IsActive
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        // 描画するか
        public bool IsRender
        {
            get { return GetComponent<SpriteRenderer>().enabled; }
            set { GetComponent<SpriteRenderer>().enabled = value; }
        }

        // 当たり判定を有効にするか
        public bool IsColl
        {
            get { return this.GetCollider2D().enabled; }
            set { this.GetCollider2D().enabled = value; }
        }

        // 親オブジェクト
        public GameObject Parent
        {
            get { return transform.parent.gameObject; }
        }

        // タップ（ロック中と当たり判定なしは無効）
        private void OnClick()
        {
            if (!IsColl || FindObjectOfType<BaseGameManager>().IsEventLock)
                return;

            OnEvent.Invoke();
        }
    }

    // 拡大背景のタップできるオブジェクト
    public class UpObjEvent : BgObjEvent
    {
    }
}
