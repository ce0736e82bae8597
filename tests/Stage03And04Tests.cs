/*
 * Plays stages 3 and 4 from their scripts and checks the side paths: the remote with no battery, a
 * wrong shelf word, the cloth's wet and dry loop, a wrong door dial code and the fan's volume in
 * each room. Clears are checked through PlayerPrefs flags, and a clear also releases the next
 * stage.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Stage03And04Tests : Fresh
{
    [Fact]
    public void StageThreeIsPlayedToItsClear()
    {
        Host.Load("Stage03");
        // Script reads Scripts/Stage03.txt under the working directory, one typed command per
        // line.
        string played = Play(Script("Stage03.txt"));
        Assert.Contains("text: 扇風機が回り出した。", played);
        Assert.Contains("clear panel: shown", played);
        // Clearing stage 3 both marks it cleared and releases stage 4.
        Assert.Equal(1, PlayerPrefs.GetInt("stage3_clear"));
        Assert.Equal(1, PlayerPrefs.GetInt("stage4_release"));
    }

    [Fact]
    public void TheRemoteWithoutABatteryOnlyFlipsAndTheShelfRefusesAWrongWord()
    {
        Host.Load("Stage03");
        Play("tap テキスト", "tap 靴下", "tap リモコン");
        // Tapping each side of the remote swaps the item's sprite between front and back; the
        // newline checks that the sprite name ends there.
        Assert.Contains("items: リモコン=item_3_rimokon_back", Play("tap リモコンの表"));
        Assert.Contains("items: リモコン=item_3_rimokon\n", Play("tap リモコンの裏"));
        // With no battery in the remote, tapping 扇風機 changes nothing and the blades' Animator
        // stays off.
        Assert.Equal("(nothing changed)", Play("tap 扇風機"));
        Assert.False(Host.Get("扇風機の羽").GetComponent<Animator>().enabled);
        // S, O, C, K is refused; after leaving and tapping 棚 again the lock close-up shows, so the
        // shelf stays shut.
        string wrong = Play("tap 棚", "tap S", "tap O", "tap C", "tap K", "tap 戻る", "tap 棚");
        Assert.DoesNotContain("lock_open", wrong);
        Assert.Contains("close-ups: 脱衣所の棚ロック", wrong);
    }

    [Fact]
    public void StageFourIsPlayedToItsClear()
    {
        Host.Load("Stage04");
        string played = Play(Script("Stage04.txt"));
        Assert.Contains("tween: 左の扉 finished", played);
        // Single means the clear sound plays exactly once over the whole run.
        Assert.Single(AudioController.History, a => a.id == "clear");
        Assert.Equal(1, PlayerPrefs.GetInt("stage4_clear"));
    }

    [Fact]
    public void TheClothIsWetHungDriedInEitherOrderAndWetAgain()
    {
        Host.Load("Stage04");
        string[] script = Script("Stage04.txt");
        // The dryer is plugged in before the cloth is hung this time.
        Play(script.Take(15).ToArray());
        Assert.Contains("text: コンセントにドライヤーをつないだ。", Play("tap コンセント"));
        // With the dryer already on, hanging the cloth and waiting one second dries it.
        Assert.Contains("text: 布が乾いた。", Play("tap テキスト", "tap ハンガー", "wait 1"));
        Assert.Contains("items: 乾いた布=item_4_cloth_02", Play("tap テキスト", "tap ハンガー"));
        // The dry cloth is wet again in the hot spring, then hung and dried once more.
        Assert.Contains("items: 濡れた布=item_4_cloth_01", Play("move 2F 脱衣所", "tap 浴室の戸", "tap 温泉"));
        Assert.Contains("text: 布が乾いた。", Play("tap テキスト", "move 2F 客室", "tap ハンガー", "wait 1"));
        Assert.Contains("items: 乾いた布=item_4_cloth_02", Play("tap テキスト", "tap ハンガー"));
        // The table wiped gives the cloth back wet, and the door's dirt takes it.
        Assert.Contains("items: 濡れた布=item_4_cloth_01", Play("tap 机"));
        // The empty list after "items: " shows the cloth is used up on 扉の汚れ, which is then hidden.
        Assert.Contains("items: \n", Play("tap テキスト", "move 2F 廊下", "tap 扉の汚れ"));
        Assert.False(Host.Get("扉の汚れ").activeSelf);
    }

    [Fact]
    public void TheDoorLockRefusesTheWrongCode()
    {
        Host.Load("Stage04");
        string wrong = Play("tap テキスト", "move 2F 廊下", "tap 扉のロック", "tap ダイヤル3", "tap ダイヤル3", "tap ダイヤル3", "tap ダイヤル3",
            "tap ダイヤル3", "tap ダイヤル1", "tap ダイヤル1", "tap ダイヤル1", "tap ダイヤル2", "tap ダイヤル2");
        // Dials count taps from 0 and print in order 1, 2, 3: three, two and five taps give 3,2,5.
        Assert.Contains("dials 扉のロックの拡大: 3,2,5", wrong);
        Assert.DoesNotContain("lock_open", wrong);
    }

    [Fact]
    public void MovingBetweenRoomsSetsTheBackButtonTheFanAndTheLocation()
    {
        Host.Load("Stage04");
        // Single finds the one fan AudioObject started on load, so its volume can be read as the
        // player moves.
        AudioObject fan = AudioController.History.Single(a => a.id == "st_3_fan");
        // The stage starts in 浴室, which has a back button.
        Assert.Contains("location: 浴室 [back]", Play("look"));
        string back = Play("tap テキスト", "tap 戻る");
        Assert.Contains("room: 2Fの脱衣所", back);
        Assert.Contains("location: 脱衣所\n", back);
        // The fan's volume drops with distance: 0.8 in 脱衣所, 0.4 in 廊下, 0.2 in 客室 and 0 on 1F.
        Assert.Equal(0.8f, fan.volume);
        Play("move 2F 廊下");
        Assert.Equal(0.4f, fan.volume);
        // Moving to 客室 while the 金庫 close-up is open closes the close-up first.
        string closed = Play("move 2F 客室", "tap 金庫", "move 2F 客室");
        Assert.Contains("close-ups: none\nlocation: 客室\n", closed);
        Assert.Equal(0.2f, fan.volume);
        Assert.Contains("toolbar: shown", Play("look"));
        // In a room with no way back, 戻る cannot be tapped at all.
        Assert.Equal("nothing to tap called '戻る' here", Host.Do("tap 戻る"));
        Assert.Contains("location: お土産売場", Play("move 1F お土産売場"));
        Assert.Equal(0f, fan.volume);
    }
}
