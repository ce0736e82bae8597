// オーディオツールキット（AudioController, AudioObject）の代役: デバイスはなく、鳴らしたものを履歴に残す。
using System.Collections.Generic;
using System.Linq;

// 再生中の音
public class AudioObject
{
    // 音の ID
    public string id;

    // 音量
    public float volume = 1f;

    // 止められたか
    public bool stopped;

    // クリップの長さ（クリップがないので一律 0.5 秒）
    public float clipLength
    {
        // The real AudioObject gives the clip's actual length; this stub always gives 0.5 seconds.
        get { return 0.5f; }
    }

    // 停止
    public void Stop()
    {
        stopped = true;
    }
}

// 音の管理
public static class AudioController
{
    // 鳴らした音の履歴
    public static readonly List<AudioObject> History = new List<AudioObject>();

    // 今の BGM
    public static string Music { get; private set; }

    // 効果音再生
    public static AudioObject Play(string audioID)
    {
        AudioObject audio = new AudioObject { id = audioID };
        History.Add(audio);
        return audio;
    }

    // 効果音停止
    public static void Stop(string audioID)
    {
        History.Where(a => a.id == audioID).ToList().ForEach(a => a.Stop());
    }

    // 効果音をフェードして停止
    public static void Stop(string audioID, float fadeOut)
    {
        // fadeOut is ignored here, so sounds stop at once instead of fading out as in the real
        // toolkit.
        Stop(audioID);
    }

    // BGM 再生
    public static void PlayMusic(string audioID)
    {
        Music = audioID;
    }

    // BGM 停止
    public static void StopMusic()
    {
        Music = null;
    }
}
