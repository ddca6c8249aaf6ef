/*
 * Plays and mutes sound on two separately assigned AudioSources: MSource for music and ASource for
 * effects. Each play call replaces the source's current clip and starts it, so each source plays
 * one clip at a time. The path constants are Resources paths or folder prefixes for callers to
 * pass in.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Inst;

    public const string LOCALMAP_MUAIC_PATH = "Sound/Music/LocalMap/";
    public const string MUSIC_PATH = "Sound/Music/";
    public const string AUDIO_PATH = "Sound/Audio/";

    public const string AUDIO_NORMAL_CLICK_PATH = "Sound/Audio/Click04";
    public const string AUDIO_GETCOIN_PATH = "Sound/Audio/Coin";
    public const string AUDIO_SKILL_PATH = "Sound/Audio/Skill/";

    public AudioSource ASource;
    public AudioSource MSource;
    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// Loads the clip from Resources by path. A missing path gives a null clip, since the as-cast
    /// yields null.
    /// </summary>
    public void PlayMusic(string Path)
    {
        AudioClip temp = Resources.Load(Path, typeof(AudioClip)) as AudioClip;
        MSource.clip = temp;
        MSource.Play();
    }

    public void PlayMusic(AudioClip Clip)
    {
        MSource.clip = Clip;
        MSource.Play();
    }

    /// <summary>
    /// Mute only silences the source; the clip keeps playing.
    /// </summary>
    public void MuteMusic(bool IsToMute)
    {
        MSource.mute = IsToMute;
    }

    public void PlayAudio(string Path)
    {
        AudioClip temp = Resources.Load(Path, typeof(AudioClip)) as AudioClip;
        ASource.clip = temp;
        ASource.Play();
    }

    public void MuteAudio(bool IsToMute)
    {
        ASource.mute = IsToMute;
    }
}
