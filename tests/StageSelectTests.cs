/*
 * Checks stage select from a fresh save: which stages are released, the cleared frames, that only
 * the first button tap leaves, and that taps wait for the opening fade.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageSelectTests : Fresh
{
    [Fact]
    public void FirstLaunchReleasesStageOneOnlyAndItsTapLeaves()
    {
        string shown = Host.Load("StageSelect");
        Assert.Contains("stage 1: ステージ1\n", shown);
        Assert.Contains("stage 2: ？？？？？？ (locked)", shown);
        // Loading the scene marks stage 1 released in PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("stage1_release"));
        // A locked stage's title is hidden and its button cannot be tapped.
        Assert.False(Host.Get("title_2").activeSelf);
        Assert.Equal("nothing to tap called 'stage_2' here", Host.Do("tap stage_2"));
        // Stage01 is not in this build, so its button goes Home.
        Assert.Contains("scene: Home (this program does not have it: empty)", Host.Do("tap stage_1"));
    }

    [Fact]
    public void ClearedStagesShowTheirFramesTheLastOneToo()
    {
        PlayerPrefs.SetInt("stage2_release", 1);
        PlayerPrefs.SetInt("stage1_clear", 1);
        PlayerPrefs.SetInt("stage7_clear", 1);
        string shown = Host.Load("StageSelect");
        Assert.Contains("stage 1: ステージ1 [cleared]", shown);
        Assert.Contains("stage 2: ステージ2\n", shown);
        // A cleared frame shows even on a stage that is still locked.
        Assert.Contains("stage 7: ？？？？？？ (locked) [cleared]", shown);
    }

    [Fact]
    public void OnlyTheFirstTapLeadsAnywhere()
    {
        Host.Load("StageSelect");
        // Three clicks are sent before any frame runs; the first, home, wins, so one btn_move
        // sound plays and the scene is Home.
        Host.Get("home").SendMessage("OnClick");
        Host.Get("stage_1").SendMessage("OnClick");
        Host.Get("home").SendMessage("OnClick");
        Engine.Run(Host.Settle);
        Assert.Single(AudioController.History, a => a.id == "btn_move");
        Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TapsWaitForTheOpeningFade()
    {
        // Loads directly and runs only two frames, so the opening fade is still active when home
        // is tapped.
        UnityEngine.SceneManagement.SceneManager.LoadScene("StageSelect");
        Engine.Step();
        Engine.Step();
        Assert.True(CameraFade.IsActive);
        Host.Get("home").SendMessage("OnClick");
        Engine.Run(Host.Settle);
        // The tap during the fade is dropped, so after settling the scene is still StageSelect.
        Assert.Equal("StageSelect", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(CameraFade.IsActive);
    }
}
