/*
 * Plays stage 2 through Host commands that tap objects, move between rooms and use items, and
 * checks the text Host prints back along with saved state. ToTheKeys and Paste are command runs
 * that later steps build on, so tests replay them from the stage's start before their own taps.
 * The tests cover the full run from stage select back to it, the arm's code and switch order,
 * input locking, furniture resets, pickup lines, and the character switch kept across a restart.
 */
using System.Linq;
using EscapeSystem;
using UI;
using UnityEngine;
using Xunit;

public class Stage02Tests : Fresh
{
    // From the start of stage 2 to the opened tanuki belly, holding the paper and the brush.
    private static readonly string[] ToTheKeys =
    {
        "tap テキスト", "tap テキスト", "move 2F 客室", "tap 金庫", "tap 閉じた金庫", "tap ドライバー", "tap 戻る",
        "move 2F 廊下", "tap 狸", "tap ふた", "tap テキスト",
    };

    /// <summary>
    /// Run after ToTheKeys; it gathers items in 客室 and 脱衣所 and ends by using the 歯ブラシ item on ブラシ,
    /// and the full run plays it before the arm.
    /// </summary>
    private static readonly string[] Paste =
    {
        "move 2F 客室", "tap 戸棚", "tap 棚の戸1", "tap 歯ブラシの袋", "tap 袋を開ける", "tap テキスト", "tap 戻る",
        "move 2F 脱衣所", "tap 棚", "tap 開いた棚", "tap 歯磨き粉のチューブ", "tap 戻る", "item 歯ブラシ", "tap ブラシ", "tap テキスト",
    };

    [Fact]
    public void StageTwoIsPlayedFromTheSelectToTheClearAndBack()
    {
        // The release flag is set before the select scene loads, so stage 2's button can be
        // tapped; on a fresh save only stage 1 is released.
        PlayerPrefs.SetInt("stage2_release", 1);
        Host.Load("StageSelect");
        Assert.Contains("text: 旅館の廊下で目が覚めた。 [portrait]", Play("tap stage_2"));
        Play(ToTheKeys);
        Play(Paste);
        // Here the code S, E, N comes before the switch, the reverse of the order in the second
        // test.
        Assert.Contains("animation: 狸の腕 finished", Play("move 2F 廊下", "tap 狸", "tap S", "tap E", "tap N", "tap スイッチ"));
        // Selecting 錆びた鍵 and tapping 錆 polishes it, and the item list then holds 鍵 with the
        // item_2_key sprite.
        string polished = Play("tap テキスト", "tap 錆びた鍵", "tap 錆");
        Assert.Contains("text: 錆びた鍵がきれいになった。", polished);
        Assert.Contains("items: 鍵=item_2_key", polished);
        // The wait of 5 lets the door's tween run to its end, so the clear panel shows in the same
        // output.
        string opened = Play("tap テキスト", "tap 扉", "tap テキスト", "wait 5");
        Assert.Contains("tween: 扉 finished", opened);
        Assert.Contains("clear panel: shown", opened);
        // Tapping the clear panel goes back to stage select; the newline after ステージ3 shows that no
        // "(locked)" follows it.
        string back = Play("tap クリアパネル");
        Assert.Contains("stage 2: ステージ2 [cleared]", back);
        Assert.Contains("stage 3: ステージ3\n", back);
    }

    [Fact]
    public void TheArmRisesForTheCodeAndTheSwitchInEitherOrderOnly()
    {
        Host.Load("Stage02");
        Play(ToTheKeys);
        // A wrong code keeps the arm shut; the right code followed by another key clears it again.
        Assert.DoesNotContain("lock_open", Play("tap S", "tap E", "tap K", "tap スイッチ", "tap スイッチ", "tap S", "tap E", "tap N", "tap K", "tap A", "tap E", "tap スイッチ"));
        // The switch was tapped three times in that run, so it ends on, which is why the next line
        // only needs the code.
        Assert.False(Session.GetBool("tanuki_SEN_ok"));
        // Switch on first, then the code.
        string arm = Play("tap S", "tap E", "tap N");
        Assert.Contains("animation: 狸の腕 finished", arm);
        // When the arm rises, no close-up is left open.
        Assert.Contains("close-ups: none", arm);
        // The rusty key is refused at the door until it is polished.
        Assert.Contains("text: 錆びていて鍵穴に入らない。", Play("tap テキスト", "tap 錆びた鍵", "tap 扉"));
        // Tapping 扉 again after the refusal plays no lock_open sound either.
        Assert.DoesNotContain("sound: lock_open", Play("tap 扉"));
    }

    [Fact]
    public void TapsItemsAndArrowsAreIgnoredWhileInputIsLocked()
    {
        // Host.Load returns what the host printed on load, and the stage opens with input locked
        // until its opening text is tapped through.
        string start = Host.Load("Stage02");
        Assert.Contains("input: locked", start);
        Assert.Equal("the arrows do not answer: input is locked", Host.Do("move 2F 客室"));
        // 階段を下りる is an arrow too, so while locked its tap changes nothing.
        Assert.Equal("(nothing changed)", Play("tap 階段を下りる"));
        // Taps through both opening texts and opens and closes 丸められた紙, so the lock set next is the
        // only thing that blocks taps.
        Play("tap テキスト", "tap テキスト", "move 2F 客室", "tap 丸められた紙", "tap 閉じる");
        // EventLock is called straight on the stage's Stage02 component; after it, both a scene
        // tap and an item tap change nothing.
        Object.FindObjectOfType<Stage02>().EventLock(true, true);
        Host.Do("look");
        Assert.Equal("(nothing changed)", Host.Do("tap テレビ"));
        Assert.Equal("(nothing changed)", Host.Do("item 丸められた紙"));
    }

    [Fact]
    public void FurnitureTogglesAndIsResetWhenItsCloseUpCloses()
    {
        Host.Load("Stage02");
        Play("tap テキスト", "tap テキスト", "move 2F 客室");
        // Each triple gives the furniture, its closed part and its open part: tapping the closed
        // part swaps it for the open one, and 戻る swaps them back.
        foreach (string[] furniture in new[] { new[] { "戸棚", "棚の戸2", "開いた棚2" }, new[] { "金庫", "閉じた金庫", "開いた金庫" } })
        {
            Play("tap " + furniture[0], "tap " + furniture[1]);
            Assert.True(Host.Get(furniture[2]).activeSelf);
            Assert.False(Host.Get(furniture[1]).activeSelf);
            Play("tap 戻る");
            Assert.False(Host.Get(furniture[2]).activeSelf);
            Assert.True(Host.Get(furniture[1]).activeSelf);
        }
        // お土産 fades to alpha 0 when tapped and is back at 1 once the close-up closes.
        Play("tap テーブル", "tap お土産");
        Assert.Equal(0f, Host.Get("お土産").GetComponent<SpriteRenderer>().color.a);
        Play("tap 戻る");
        Assert.Equal(1f, Host.Get("お土産").GetComponent<SpriteRenderer>().color.a);
        Play("move 2F 脱衣所");
        foreach (string[] furniture in new[] { new[] { "ロッカー上", "閉じたロッカー上", "開いたロッカー上" }, new[] { "ロッカー下", "閉じたロッカー下", "開いたロッカー下" } })
        {
            // With a locker open, only 戻る, キャラ切替 and the open locker can be tapped.
            Assert.Contains("can tap: 戻る キャラ切替 " + furniture[2], Play("tap " + furniture[0], "tap " + furniture[1]));
            Assert.Contains("close-ups: none", Play("tap 戻る"));
            Assert.True(Host.Get(furniture[1]).activeSelf);
        }
        Play("tap 棚", "tap 開いた棚", "tap 戻る");
        Assert.True(Host.Get("棚").activeSelf);
        Assert.False(Host.Get("開いた棚").activeSelf);
        // Goes down to 1F to check the box in the お土産売場 glass case the same way.
        Play("tap 階段を下りる");
        Play("move 1F お土産売場", "tap ガラスケース", "tap 閉じた箱", "tap 戻る");
        Assert.True(Host.Get("閉じた箱").activeSelf);
        Assert.False(Host.Get("開いた箱").activeSelf);
    }

    [Fact]
    public void APickupLineIsSaidOncePerSaveTag()
    {
        Host.Load("Stage02");
        Play("tap テキスト", "tap テキスト");
        // GetItemSeif is called on the StageBehavior with null as its second argument, so the
        // pickup line is raised without a real pickup.
        StageBehavior behavior = Object.FindObjectOfType<StageBehavior>();
        behavior.GetItemSeif("浴衣", null);
        // The line is one of two texts, and the pattern accepts either one.
        Assert.Matches("text: (何か手に入れた。|これは使えそうだ。)", Play("look"));
        Play("tap テキスト");
        behavior.GetItemSeif("浴衣", null);
        // A second call with the same save tag 浴衣 prints nothing, so the wait reports no change.
        Assert.Equal("(nothing changed)", Play("wait 0"));
    }

    [Fact]
    public void TheCharacterSwitchFlipsSlidesAndSurvivesARestart()
    {
        Host.Load("Stage02");
        // Hiding the characters moves the switch to x 40; x 0 is its shown position.
        Assert.Contains("characters: hidden", Play("tap キャラ切替"));
        Assert.Equal(40f, Host.Get("キャラ切替").transform.localPosition.x);
        Assert.EndsWith("text: ここから出なければ。", Play("tap テキスト"));
        // Booting again on the same prefs path restarts the program but keeps the hidden state,
        // which Host.Load prints.
        Host.Boot(Engine.PrefsPath);
        Assert.Contains("characters: hidden", Host.Load("Stage02"));
        Assert.Equal(40f, Host.Get("キャラ切替").transform.localPosition.x);
        Assert.Contains("characters: shown", Play("tap キャラ切替"));
        Assert.Equal(0f, Host.Get("キャラ切替").transform.localPosition.x);
    }
}
