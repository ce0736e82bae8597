/*
 * Each Update, copies one serialized color onto every non-null SpriteRenderer in its list and
 * skips null entries; with ExecuteInEditMode, the sprites follow the inspector value outside Play
 * mode too.
 */
using System.Collections.Generic;
using UnityEngine;

// スプライト群の設定
[ExecuteInEditMode]
public class SpriteGroup : MonoBehaviour
{
    // 色情報
    [SerializeField] private Color color = Color.white;

    // スプライト群
    [SerializeField] private List<SpriteRenderer> groups = new List<SpriteRenderer>();

    // 色情報をスプライト群に反映
    private void Update()
    {
        SetSpriteGroupColor(color);
    }

    // スプライト群の色情報設定
    private void SetSpriteGroupColor(Color value)
    {
        // スプライトを全て
        for (int i = 0; i < groups.Count; i++)
        {
            // スプライトチェック
            if (groups[i] != null)
            {
                // 色情報設定
                groups[i].color = value;
            }
        }
    }
}
