/*
 * Reads stage numbers out of scene names of the form Stage followed by digits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// シーン名の判定
public static class SceneMerge
{
    // ビルドにある「StageNN」シーンか
    public static bool IsStage(string scenename)
    {
        int id;
        // Needs exactly seven characters, so "Stage04" passes but "Stage4" and "Stage100" fail,
        // and the scene must also be loadable from the build.
        return scenename.Length == 7 && scenename.StartsWith("Stage") && int.TryParse(scenename.Substring(5), out id)
            && Application.CanStreamedLevelBeLoaded(scenename);
    }

    // 今のステージ番号（"Stage04" なら 4、ステージでなければ 0）
    public static int GetActiveSceneID()
    {
        string scenename = SceneManager.GetActiveScene().name;
        int id;
        // There is no length check here, so "Stage4" also gives 4; "StageA" fails the parse and
        // gives 0.
        return (scenename.StartsWith("Stage") && int.TryParse(scenename.Substring(5), out id)) ? id : 0;
    }

    // 接頭辞付きのステージ番号（"stage_" なら "stage_4"）
    public static string GetActiveSceneID(string prefix)
    {
        return PublicMethod.StringBuild(prefix, GetActiveSceneID());
    }
}
