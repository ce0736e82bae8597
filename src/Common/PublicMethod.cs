/*
 * Small helpers for joining values into one string, plus extensions on sprites and components.
 */
using System.Text;
using UnityEngine;

// 共通メソッド
public static class PublicMethod
{
    // 文字列の連結
    public static string StringBuild(params object[] values)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            // Append(object) uses each value's ToString and adds nothing for null, so
            // StringBuild("a", null, 1) gives "a1".
            builder.Append(values[i]);
        }
        return builder.ToString();
    }

    // スプライトの透明度設定
    public static void SetColor(this SpriteRenderer sprite, float alpha)
    {
        // Color is a struct, so a copy is edited and written back; assigning sprite.color.a
        // directly would not compile.
        Color color = sprite.color;
        color.a = alpha;
        sprite.color = color;
    }

    // コライダー取得
    public static Collider2D GetCollider2D(this Component component)
    {
        return component.GetComponent<Collider2D>();
    }

    // 自身と子のアクティブ切り替え
    public static void SetActive(this Component component, bool self, bool children)
    {
        component.gameObject.SetActive(self);
        foreach (Transform child in component.transform)
        {
            child.gameObject.SetActive(children);
        }
    }
}
