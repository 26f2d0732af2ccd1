using UnityEngine;

/// <summary>
/// Plays the game's effects on four sources, each with its own clips, the music on MUSICSOURCE[0]
/// and the looping motion sound. The mute choices are kept in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager obj;
    public static bool ismutesound;

    public AudioSource[] MUSICSOURCE;
    [SerializeField]
    private AudioClip[] musicClips;
    [SerializeField]
    private AudioSource[] sources;
    [SerializeField]
    private SourceClips[] sourceClips;
    [SerializeField]
    private AudioSource motionSource;

    const string muteSoundKey = "muteSound", muteMusicKey = "muteMusic";

    void Awake()
    {
        obj = this;
        // Read here so UIHandler.Awake shows the saved choice.
        ismutesound = PlayerPrefs.GetInt(muteSoundKey, 0) == 1;
        SetSoundsMute(ismutesound);
        SetMusicMute(PlayerPrefs.GetInt(muteMusicKey, 0) == 1);
    }

    public void PlaySource1Clip(int clip, float delay)
    {
        PlayOn(0, clip, delay);
    }

    public void PlaySource2Clip(int clip, float delay)
    {
        PlayOn(1, clip, delay);
    }

    public void PlaySource3Clip(int clip, float delay, string label)
    {
        PlayOn(2, clip, delay);
    }

    public void PlaySource4Clip(int clip, float delay)
    {
        PlayOn(3, clip, delay);
    }

    /// <summary>
    /// Plays even while sound is off: the muted sources keep it silent.
    /// </summary>
    void PlayOn(int source, int clip, float delay)
    {
        sources[source].clip = sourceClips[source].clips[clip];
        sources[source].PlayDelayed(delay);
    }

    public void PlayBgOf(int index, bool loop = true, float delay = 0)
    {
        MUSICSOURCE[0].clip = musicClips[index];
        MUSICSOURCE[0].loop = loop;
        MUSICSOURCE[0].PlayDelayed(delay);
    }

    public void StopBgM()
    {
        MUSICSOURCE[0].Stop();
    }

    /// <summary>
    /// Called every frame while driving, so it only starts the sound when it isn't playing.
    /// </summary>
    public void PlayPlayerMotionSound()
    {
        if (!motionSource.isPlaying)
        {
            motionSource.loop = true;
            motionSource.Play();
        }
    }

    public void StopPlayerMotionSound()
    {
        motionSource.Stop();
    }

    public void EnableSounds()
    {
        ismutesound = false;
        PlayerPrefs.SetInt(muteSoundKey, 0);
        SetSoundsMute(false);
    }

    public void DisableSounds()
    {
        ismutesound = true;
        PlayerPrefs.SetInt(muteSoundKey, 1);
        SetSoundsMute(true);
    }

    public void EnableMusic()
    {
        PlayerPrefs.SetInt(muteMusicKey, 0);
        SetMusicMute(false);
    }

    public void DisableMusic()
    {
        PlayerPrefs.SetInt(muteMusicKey, 1);
        SetMusicMute(true);
    }

    void SetSoundsMute(bool mute)
    {
        foreach (AudioSource s in sources)
        {
            s.mute = mute;
        }
        motionSource.mute = mute;
    }

    void SetMusicMute(bool mute)
    {
        foreach (AudioSource s in MUSICSOURCE)
        {
            s.mute = mute;
        }
    }
}

[System.Serializable]
public class SourceClips
{
    public AudioClip[] clips;
}
