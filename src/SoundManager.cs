/*
 * Each public Play or Stop method uses a fixed index into sounds, so the array's order must match
 * those indices. PlaySound is the only path that checks the SoundsOn preference, while stopping
 * always works. PlaySoundByIndex also records the index as the current boss soundscape so
 * StopCurrentBossSoundscape can stop it later.
 */
using UnityEngine;

/// <summary>
/// The game's sounds, one AudioSource an entry. Nothing plays while PlayerPrefs "SoundsOn" is 0.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource[] sounds;
    /// <summary>
    /// -1 means no soundscape has been started.
    /// </summary>
    int currentBossSoundscape = -1;

    public void PlaySoundByIndex(int index)
    {
        // Recorded even when sounds are off.
        currentBossSoundscape = index;
        PlaySound(index);
    }

    public void StopSoundByIndex(int index)
    {
        sounds[index].Stop();
    }

    public void StopAllSounds()
    {
        foreach (AudioSource sound in sounds)
        {
            sound.Stop();
        }
    }

    public void StopCurrentBossSoundscape()
    {
        // Does nothing until PlaySoundByIndex has been called.
        if (currentBossSoundscape != -1)
            StopSoundByIndex(currentBossSoundscape);
    }

    public void PlayBossAppearSound(float pitch, float volume)
    {
        // The new pitch and volume stay on this source after the sound ends.
        sounds[8].pitch = pitch;
        sounds[8].volume = volume;
        PlaySound(8);
    }

    void PlaySound(int index)
    {
        // A missing key counts as 1, so sounds are on by default.
        if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
            sounds[index].Play();
    }

    public void PlayGUISound1()
    {
        PlaySound(0);
    }

    public void PlayGUISound2()
    {
        PlaySound(1);
    }

    public void PlayPauseSound()
    {
        PlaySound(2);
    }

    public void PlayBuySound()
    {
        PlaySound(3);
    }

    public void PlayLightsOnSound()
    {
        PlaySound(4);
    }

    public void PlayLightsOffSound()
    {
        PlaySound(5);
    }

    public void PlayTrainingCollisionSound()
    {
        PlaySound(6);
    }

    public void PlayBossHitSound()
    {
        PlaySound(7);
    }

    public void PlayBossWheelSound()
    {
        PlaySound(9);
    }

    public void PlayBossSwitchOnSound()
    {
        PlaySound(10);
    }

    public void PlayBossSwitchOffSound()
    {
        PlaySound(11);
    }

    public void PlayBossBlockSound1()
    {
        PlaySound(12);
    }

    public void PlayBossBlockSound2()
    {
        PlaySound(13);
    }

    public void PlayBossLaserSound1()
    {
        PlaySound(14);
    }

    public void PlayBossLaserSound2()
    {
        PlaySound(15);
    }

    public void PlayBonusModeEndedSound()
    {
        PlaySound(16);
    }

    public void PlayCoinsAppearSound()
    {
        PlaySound(17);
    }

    public void PlayCoinsCollectedSound()
    {
        PlaySound(18);
    }

    public void PlaySpikyWallsSound()
    {
        PlaySound(19);
    }

    public void PlayLastBossExplosionSound()
    {
        PlaySound(20);
    }

    public void PlayKeyGoingDownSound()
    {
        PlaySound(21);
    }

    public void StopKeyGoingDownSound()
    {
        // Stopping is not gated by the preference, unlike playing.
        StopSoundByIndex(21);
    }

    public void PlayTouchKeySound()
    {
        PlaySound(22);
    }

    public void PlayFinalFadeSound()
    {
        PlaySound(23);
    }
}
