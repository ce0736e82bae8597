/*
 * Plays stages 5 and 6 from their scripts and checks their locks (the box dials, the door buttons
 * and the shelf keypad) as well as the clock's two batteries. A wrong code is shown by the
 * lock_open sound not playing.
 */
using System.Linq;
using EscapeSystem;
using UnityEngine;
using Xunit;

public class Stage05And06Tests : Fresh
{
    [Fact]
    public void StageFiveIsPlayedToItsClear()
    {
        Host.Load("Stage05");
        string played = Play(Script("Stage05.txt"));
        Assert.Contains("items: アクセサリー=item_5_accessories_02", played);
        Assert.Contains("clear panel: shown", played);
        Assert.Equal(1, PlayerPrefs.GetInt("stage5_clear"));
    }

    [Fact]
    public void TheBoxLockRefusesAWrongCode()
    {
        Host.Load("Stage05");
        string wrong = Play("tap テキスト", "tap ガラスケース", "tap 閉じた箱", "tap ダイヤル1", "tap ダイヤル1", "tap ダイヤル1",
            "tap ダイヤル2", "tap ダイヤル2", "tap ダイヤル2", "tap ダイヤル3", "tap ダイヤル3", "tap ダイヤル3", "tap ダイヤル3");
        // Dials count taps from 0: three, three and four taps give 3,3,4.
        Assert.Contains("dials 土産売場の箱のロック: 3,3,4", wrong);
        Assert.DoesNotContain("lock_open", wrong);
    }

    [Fact]
    public void TheDoorLockKeepsShortInputClearsAWrongOneAndForgetsWhenClosed()
    {
        Host.Load("Stage05");
        Play("tap テキスト", "tap 扉のロック");
        // The door lock lists the pressed buttons in order, and each pressed button's sprite
        // shows.
        Assert.Contains("buttons 土産売り場のドアのロック: 0,4", Play("tap ボタン0", "tap ボタン4"));
        Assert.True(Host.Get("押したボタン4").GetComponent<SpriteRenderer>().enabled);
        string wrong = Play("tap ボタン4");
        // A third press makes a wrong code: the list empties, lock_btn plays last, and the pressed
        // sprites hide.
        Assert.EndsWith("buttons 土産売り場のドアのロック: \nsound: lock_btn", wrong);
        Assert.False(Host.Get("押したボタン4").GetComponent<SpriteRenderer>().enabled);
        // The press of 5 is dropped when the close-up closes, so on reopening the list is empty.
        Play("tap ボタン5", "tap 戻る", "tap 扉のロック");
        Assert.Contains("buttons 土産売り場のドアのロック: \n", Play("look"));
        Assert.Contains("sound: lock_open", Play("tap ボタン5", "tap ボタン4", "tap ボタン0"));
    }

    [Fact]
    public void StageSixIsPlayedToItsClear()
    {
        Host.Load("Stage06");
        string played = Play(Script("Stage06.txt"));
        Assert.Contains("text: 置物を体重計に乗せた。2kgだ。", played);
        Assert.Contains("text: 置物を体重計に乗せた。5kgだ。", played);
        Assert.Contains("text: 時計が動き出した。", played);
        Assert.Contains("clear panel: shown", played);
        Assert.Equal(1, PlayerPrefs.GetInt("stage6_clear"));
    }

    [Fact]
    public void TheClockTakesTheBatteriesOneAtATime()
    {
        Host.Load("Stage06");
        Play("tap テキスト", "move 2F 脱衣所", "tap ロッカー下", "tap 閉じたロッカー下", "tap 電池", "tap 戻る", "move 1F 受付", "tap 時計");
        // The first battery goes in with no text, and only 時計の電池1 shows.
        Assert.DoesNotContain("text:", Play("tap 電池ボックス"));
        Assert.True(Host.Get("時計の電池1").activeSelf);
        Assert.False(Host.Get("時計の電池2").activeSelf);
        // The second battery, 電池B, comes out of the remote in 客室.
        string second = Play("tap 戻る", "move 2F 客室", "tap リモコン", "tap リモコンの表", "tap リモコンの電池");
        Assert.Contains("items: 電池B=item_3_battery", second);
        // With both batteries in, the clock starts and its hands' Animator runs.
        Assert.Contains("text: 時計が動き出した。", Play("move 1F 受付", "tap 時計", "tap 電池ボックス"));
        Assert.True(Host.Get("時計の針").GetComponent<Animator>().enabled);
        Assert.True(Host.Get("時計の電池2").activeSelf);
    }

    [Fact]
    public void TheShelfRefusesAWrongCodeAndTheGlassCaseNeedsItsKey()
    {
        Host.Load("Stage06");
        // Without its key the glass case ignores the tap, so the last output line is the no-change
        // message.
        Assert.Equal("(nothing changed)", Play("tap テキスト", "tap 受付のガラスケース").Split('\n').Last());
        string wrong = Play("tap 受付の棚", "tap 3", "tap 2", "tap 4");
        Assert.Contains("keypad 受付の棚ロック: 324", wrong);
        Assert.DoesNotContain("lock_open", wrong);
        // The door key on the locked shelf stays untappable.
        Assert.False(Host.Get("ドアの鍵").GetComponent<Collider2D>().enabled);
    }
}
