// 広告サービス（AdManager, AdInterstitial）の代役: 何も表示せず、呼ばれたことを記録する。
using System.Collections.Generic;
using UnityEngine;

// バナー広告
public class AdManager : MonoBehaviour
{
    // 呼ばれた広告の記録
    public static readonly List<string> Calls = new List<string>();

    // バナー非表示
    public void BannerHide()
    {
        Calls.Add("BannerHide");
    }
}

// インタースティシャル広告
public class AdInterstitial : MonoBehaviour
{
    // シーンにあるインスタンス
    public static AdInterstitial Instance { get; private set; }

    // インスタンス登録
    private void Awake()
    {
        Instance = this;
    }

    // ステージ選択の広告表示
    public void StageSelectAdShow()
    {
        AdManager.Calls.Add("StageSelectAdShow");
    }
}
