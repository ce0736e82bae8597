/*
 * Shows close-up views of items, each a child object named after its item. Show hides the current
 * close-up, records the new name in GetUpObjTag and activates the matching child. AllClose hides
 * it and resets the tag to empty, and RemoveUpObj destroys a child. Init must run first, since it
 * sets the manager that SelectShow uses and the empty tag that AllClose checks.
 */
using System.Linq;
using UnityEngine;
using UI;

namespace EscapeSystem
{
    // 道具の拡大表示（子が道具の名前の拡大オブジェクト）
    public class UpScreenManager : MonoBehaviour, IUIObject
    {
        // ベースマネージャー
        private BaseGameManager manager;

        // 表示中の道具の名前（なければ空）
        public string GetUpObjTag { get; private set; }

        // 初期化
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            GetUpObjTag = string.Empty;
        }

        // 道具の拡大表示
        public void Show(string name)
        {
            // Hides the previous close-up without a sound before the new one opens, so only the
            // tracked close-up is ever shown.
            AllClose(false);

            // The name is recorded even when no child matches; AllClose then finds nothing to hide
            // but still clears the tag.
            GetUpObjTag = name;
            GameObject upobj = GetUpObj(name);
            if (upobj != null)
            {
                upobj.SetActive(true);
            }
        }

        // 道具枠の選択表示
        public void SelectShow(string name)
        {
            manager.GetItem.Select(name);
        }

        // 拡大オブジェクトを削除（表示中なら閉じる）
        public void RemoveUpObj(string name)
        {
            // Clearing the tag first keeps it from naming an object that is about to be destroyed.
            if (GetUpObjTag == name)
            {
                AllClose(false);
            }

            GameObject upobj = GetUpObj(name);
            if (upobj != null)
            {
                Destroy(upobj);
            }
        }

        // 拡大表示を閉じる
        public void AllClose(bool issound = true)
        {
            if (string.IsNullOrEmpty(GetUpObjTag))
                return;

            if (issound)
            {
                AudioController.Play("btn_close");
            }

            GameObject upobj = GetUpObj(GetUpObjTag);
            if (upobj != null)
            {
                upobj.SetActive(false);
            }
            GetUpObjTag = string.Empty;
        }

        // 拡大オブジェクトの取得
        private GameObject GetUpObj(string name)
        {
            // Searches inactive children too, since hidden close-ups are inactive, and skips this
            // object's own transform; the first child with that name wins.
            Transform upobj = GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name && t != transform);
            return upobj != null ? upobj.gameObject : null;
        }
    }
}
