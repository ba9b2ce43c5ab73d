/*
 * Plays one of tracks at a time, stepping through them with StartNextTrack, and switches to the
 * boss, bonus and end music. Play sets the volume to 1 before playing, because FadeOut lowers a
 * source's volume and only pauses it. AllMusic gathers every source so they can be paused, resumed
 * or stopped together.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The Game scene's music: the tracks, in turn, and the boss, bonus and end music. Nothing plays while
/// PlayerPrefs "MusicOn" is 0.
/// </summary>
public class BackgroundMusicManager : MonoBehaviour
{
    public AudioSource[] tracks;
    public AudioSource bossMusic;
    public AudioSource bonusMusic;
    public AudioSource endMusic;
    public float fadeOutSpeed = 1f;
    /// <summary>
    /// Index into tracks of the track now in use; it starts at 0.
    /// </summary>
    int currentTrack;

    // Awake, so the first track is already playing when the GameplayManager starts a boss level.
    void Awake()
    {
        // On the first call this also stops tracks[0], since currentTrack is still 0.
        StartNextTrack(true);
    }

    void Play(AudioSource music)
    {
        // A missing key counts as 1, so music is on by default.
        if (PlayerPrefs.GetInt("MusicOn", 1) == 1)
        {
            music.volume = 1f;
            music.Play();
        }
    }

    AudioSource[] AllMusic()
    {
        // Three more slots than tracks, for the boss, bonus and end sources in that order.
        AudioSource[] all = new AudioSource[tracks.Length + 3];
        tracks.CopyTo(all, 0);
        all[tracks.Length] = bossMusic;
        all[tracks.Length + 1] = bonusMusic;
        all[tracks.Length + 2] = endMusic;
        return all;
    }

    public void PauseMusic()
    {
        foreach (AudioSource music in AllMusic())
        {
            music.Pause();
        }
    }

    public void ResumeMusic()
    {
        foreach (AudioSource music in AllMusic())
        {
            music.UnPause();
        }
    }

    public void FadeOutMusic()
    {
        // Stops earlier fades, so two fades never lower the same source at once.
        StopAllCoroutines();
        StartCoroutine(FadeOut(tracks[currentTrack]));
        StartCoroutine(FadeOut(bossMusic));
    }

    IEnumerator FadeOut(AudioSource music)
    {
        // Stops once the source is no longer playing or is silent.
        while (music.isPlaying && music.volume > 0f)
        {
            // With fadeOutSpeed 1, a source at volume 1 is silent after about one second.
            music.volume -= Time.deltaTime * fadeOutSpeed;
            yield return null;
        }
        // Paused rather than stopped, so ResumeCurrentTrack continues from the same point.
        music.Pause();
    }

    public void StartNextTrack(bool fromFirst)
    {
        tracks[currentTrack].Stop();
        // With 3 tracks and currentTrack 2, the next index is (2 + 1) % 3 = 0.
        currentTrack = fromFirst ? 0 : (currentTrack + 1) % tracks.Length;
        Play(tracks[currentTrack]);
    }

    public void ResumeCurrentTrack()
    {
        // Unlike Play, this does not check the MusicOn preference.
        tracks[currentTrack].volume = 1f;
        tracks[currentTrack].UnPause();
    }

    public void PlayBossMusic()
    {
        Play(bossMusic);
    }

    public void PlayBonusMusic()
    {
        Play(bonusMusic);
    }

    public void StopBonusMusic()
    {
        bonusMusic.Stop();
    }

    public void PlayEndMusic()
    {
        // Stops running fades first, so none of them pauses a source later.
        StopAllCoroutines();
        foreach (AudioSource music in AllMusic())
        {
            music.Stop();
        }
        Play(endMusic);
    }
}
