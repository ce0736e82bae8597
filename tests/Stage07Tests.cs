/*
 * Plays stage 7 to the Result scene, which the program lacks, and tests the two coins, the arcade
 * game with its pause and clear, the back button in the bath and a wrong door code.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Stage07Tests : Fresh
{
    [Fact]
    public void StageSevenIsPlayedToTheResultScene()
    {
        Host.Load("Stage07");
        string played = Play(Script("Stage07.txt"));
        Assert.Contains("cleared: the prize shows the door's code", played);
        Assert.Contains("scene: Result (this program does not have it: empty)", played);
        Assert.Equal(1, PlayerPrefs.GetInt("stage7_clear"));
    }

    [Fact]
    public void TheCoinsTheArcadeItsPauseAndItsClear()
    {
        Host.Load("Stage07");
        // Replays 16 script lines starting from the third, with a tap of the opening text put
        // first.
        Play(Script("Stage07.txt").Skip(2).Take(16).Prepend("tap テキスト").ToArray());
        Assert.Contains("text: 奥に何かあるけど、手が届かない。", Play("tap コインB"));
        Play("tap テキスト", "tap コインA", "tap 戻る", "move 1F 受付", "tap アーケードゲーム");
        // One coin is not enough: the slot takes it and asks for another.
        Assert.Contains("text: コインを1枚入れた。もう1枚いるようだ。", Play("tap コイン投入口"));
        Play("tap テキスト", "move 1F 玄関", "tap 靴べら", "move 2F_1 浴室", "tap 湯船", "tap コインB");
        Assert.Contains("items: コインB=item_7_coin", Play("look"));
        string game = Play("tap 戻る", "move 1F 受付", "tap アーケードゲーム", "tap コイン投入口");
        // Starting the game hides the toolbar and puts the player at -200.
        Assert.Contains("toolbar: hidden", game);
        Assert.Contains("arcade: player at -200", game);

        // While paused, axis input leaves the player at -200.
        string paused = Play("tap ポーズ", "axis 1");
        Assert.Contains("arcade: player at -200", paused);
        Assert.Contains(", paused", paused);
        // Once unpaused, axis 1 moves the player until the game is cleared.
        Assert.Contains("cleared", Play("tap ポーズ", "axis 1"));
        float x = Host.Get("プレイヤー").transform.localPosition.x;
        // After the clear the player ignores axis input, and the boss's tween is off.
        Play("axis -1");
        Assert.Equal(x, Host.Get("プレイヤー").transform.localPosition.x);
        Assert.False(Host.Get("ボス").GetComponent<TweenPosition>().enabled);

        // Leaving the game goes back to 1F 受付 with the toolbar and bgm restored.
        string back = Play("tap ゲームをやめる");
        Assert.Contains("room: 1Fの受付", back);
        Assert.Contains("toolbar: shown", back);
        Assert.Contains("music: bgm", back);
    }

    [Fact]
    public void BackInTheBathClosesTheCloseUpFirstThenLeavesTheBath()
    {
        Host.Load("Stage07");
        // The first 戻る only closes the 湯船 close-up; the second leaves for 脱衣所.
        string closed = Play("tap テキスト", "move 2F_1 浴室", "tap 湯船", "tap 戻る");
        Assert.Contains("close-ups: none", closed);
        Assert.DoesNotContain("room: 2Fの脱衣所", closed);
        Assert.Contains("room: 2Fの脱衣所", Play("tap 戻る"));
    }

    [Fact]
    public void TheDoorLockRefusesTheWrongCode()
    {
        Host.Load("Stage07");
        string wrong = Play(new[] { "tap テキスト", "tap 扉のロック", "tap ダイヤル3", "tap ダイヤル3", "tap ダイヤル3" }
            .Concat(Enumerable.Repeat("tap ダイヤル1", 5)).Concat(Enumerable.Repeat("tap ダイヤル2", 8)).ToArray());
        // Taps count from 0: five on dial 1, eight on dial 2 and three on dial 3 give 5,8,3.
        Assert.Contains("dials 玄関の扉のロック: 5,8,3", wrong);
        Assert.DoesNotContain("lock_open", wrong);
        Assert.Equal(0, PlayerPrefs.GetInt("stage7_clear"));
    }
}
