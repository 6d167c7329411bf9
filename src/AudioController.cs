using UnityEngine;

// Plays the game's sounds by AudioType: clips holds one clip per AudioType, each played through its
// own source. Music plays only while music is on in the settings, every other sound only while
// sound is on.
public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    public AudioClip[] clips;

    private AudioSource[] sources;

    void Awake()
    {
        instance = this;
        sources = new AudioSource[(int)AudioType.Null_End];
        for (int i = 0; i < sources.Length; i++)
        {
            AudioType type = (AudioType)i;
            // The music and the skid run until stopped; the other sounds play once.
            sources[i] = GameHelper.CreateAudioSource(transform, type.ToString(), 1f, 1f, clips[i], IsMusic(type) || type == AudioType.Skid, false, false);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void play(AudioType type)
    {
        if (IsMusic(type) ? PlayerData.Instance.MusicOn : PlayerData.Instance.SoundOn)
        {
            sources[(int)type].Play();
        }
    }

    public void stop(AudioType type)
    {
        sources[(int)type].Stop();
    }

    public bool IsAudioPlaying(AudioType type)
    {
        return sources[(int)type].isPlaying;
    }

    private static bool IsMusic(AudioType type)
    {
        return type == AudioType.MainMenuBgm || type == AudioType.InGameBgm;
    }
}
