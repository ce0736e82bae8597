// Malee ReorderableList（エディタ拡張）の代役: 属性だけ。
namespace Malee
{
    // 並べ替えできるリストの属性
    public class ReorderableAttribute : UnityEngine.PropertyAttribute
    {
    }
}
