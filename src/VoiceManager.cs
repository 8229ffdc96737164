/*
 * Plays the game's music and sound effects on fixed AudioSources and applies the player's music
 * and sound switches. Start copies the saved switches from GameData.Dynamic and applies them,
 * while the KeyMusic and KeySound setters apply and save a new value. Muting only sets volumes to
 * 0 and unmuting back to 1, so clips keep playing silently. Each Play method stops its source,
 * swaps in a clip and starts it, so sounds sharing a source cut each other off.
 */
using UnityEngine;

public class VoiceManager : MonoBehaviour
{
    public static VoiceManager Instance;

    private bool keyMusic;
    private bool keySound;

    public bool KeyMusic
    {
        // Applies the volume before saving, so the change is heard at once.
        set
        {
            keyMusic = value;
            IsMuteMusic();
            GameData.Dynamic.keyMusic = keyMusic;
            GameData.Dynamic.SaveKeyMusic();
        }
        get
        {
            return keyMusic;
        }
    }
    public bool KeySound
    {
        set
        {
            keySound = value;
            IsMuteSound();
            GameData.Dynamic.keySound = keySound;
            GameData.Dynamic.SaveKeySound();
        }
        get
        {
            return keySound;
        }
    }

    public AudioSource asBGM;
    public AudioSource asSoundCar1;
    public AudioSource asSoundCar2;
    public AudioSource asSoundWeather;
    public AudioSource asSoundEffect1;
    public AudioSource asSoundEffect2;

    public AudioClip acMusicBG;
    public AudioClip acMusicGame;
    public AudioClip acSoundCarRun;
    public AudioClip acSoundCarDrift;
    public AudioClip acSoundWin;
    public AudioClip acSoundSell;
    public AudioClip acSoundCountdown;
    public AudioClip acSoundCountdownEnd;
    public AudioClip acSoundBlend;
    public AudioClip acSoundClick;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Writes the backing fields directly and skips the setters, so loading does not save the
        // values again.
        keyMusic = GameData.Dynamic.keyMusic;
        keySound = GameData.Dynamic.keySound;
        IsMuteMusic();
        IsMuteSound();
    }

    public void IsMuteMusic()
    {
        if (keyMusic)
        {
            NoMuteMusic();
        }
        else
        {
            MuteMusic();
        }
    }
    public void IsMuteSound()
    {
        if (keySound)
        {
            NoMuteSound();
        }
        else
        {
            MuteSound();
        }
    }
    /// <summary>
    /// Only the volume changes; playback goes on.
    /// </summary>
    public void MuteMusic()
    {
        asBGM.volume = 0;
    }
    /// <summary>
    /// All five sound sources go to 0 together, asSoundWeather included.
    /// </summary>
    public void MuteSound()
    {
        asSoundCar1.volume = 0;
        asSoundCar2.volume = 0;
        asSoundWeather.volume = 0;
        asSoundEffect1.volume = 0;
        asSoundEffect2.volume = 0;
    }

    public void NoMuteMusic()
    {
        asBGM.volume = 1;
    }
    /// <summary>
    /// Restores full volume 1 on all five sound sources, whatever they held before.
    /// </summary>
    public void NoMuteSound()
    {
        asSoundCar1.volume = 1;
        asSoundCar2.volume = 1;
        asSoundWeather.volume = 1;
        asSoundEffect1.volume = 1;
        asSoundEffect2.volume = 1;
    }

    /// <summary>
    /// Stopping first means a running engine sound restarts from the beginning of its clip.
    /// </summary>
    public void PlayCarRun()
    {
        if (asSoundCar1.isPlaying)
        {
            asSoundCar1.Stop();
        }

        asSoundCar1.clip = acSoundCarRun;
        asSoundCar1.Play();
    }
    public void PauseCar1()
    {
        asSoundCar1.Pause();
    }
    public void RePlayCar1()
    {
        asSoundCar1.Play();
    }
    public void StopAsSoundCar1()
    {
        asSoundCar1.Stop();
    }

    public void PlayCarDrift()
    {
        if (asSoundCar2.isPlaying)
        {
            asSoundCar2.Stop();
        }

        asSoundCar2.clip = acSoundCarDrift;
        asSoundCar2.Play();
    }
    public void PauseCar2()
    {
        asSoundCar2.Pause();
    }
    public void RePlayCar2()
    {
        asSoundCar2.Play();
    }
    public void StopAsSoundCar2()
    {
        asSoundCar2.Stop();
    }
    /// <summary>
    /// Win, sell, blend and both countdown sounds share asSoundEffect1, so starting one ends
    /// whichever of them was playing.
    /// </summary>
    public void PlayWin()
    {
        if (asSoundEffect1.isPlaying)
        {
            asSoundEffect1.Stop();
        }

        asSoundEffect1.clip = acSoundWin;
        asSoundEffect1.Play();
    }

    public void PlaySell()
    {
        if (asSoundEffect1.isPlaying)
        {
            asSoundEffect1.Stop();
        }

        asSoundEffect1.clip = acSoundSell;
        asSoundEffect1.Play();
    }

    public void PlayBlend()
    {
        if (asSoundEffect1.isPlaying)
        {
            asSoundEffect1.Stop();
        }

        asSoundEffect1.clip = acSoundBlend;
        asSoundEffect1.Play();
    }

    public void PlayCountdown()
    {
        if (asSoundEffect1.isPlaying)
        {
            asSoundEffect1.Stop();
        }

        asSoundEffect1.clip = acSoundCountdown;
        asSoundEffect1.Play();
    }
    public void PlayCountdownEnd()
    {
        if (asSoundEffect1.isPlaying)
        {
            asSoundEffect1.Stop();
        }

        asSoundEffect1.clip = acSoundCountdownEnd;
        asSoundEffect1.Play();
    }
    /// <summary>
    /// Clicks use their own source, so they do not cut off the other effects.
    /// </summary>
    public void PlayClick()
    {
        if (asSoundEffect2.isPlaying)
        {
            asSoundEffect2.Stop();
        }

        asSoundEffect2.clip = acSoundClick;
        asSoundEffect2.Play();
    }
    /// <summary>
    /// Menu and game music share asBGM, so starting one replaces the other; both are set to loop.
    /// </summary>
    public void PlayFPBGM()
    {
        if (asBGM.isPlaying)
        {
            asBGM.Stop();
        }

        asBGM.clip = acMusicBG;
        asBGM.loop = true;
        asBGM.Play();
    }
    public void StopFPBGM()
    {
        asBGM.Stop();
    }

    public void PlayGameBGM()
    {
        if (asBGM.isPlaying)
        {
            asBGM.Stop();
        }

        asBGM.clip = acMusicGame;
        asBGM.loop = true;
        asBGM.Play();
    }
    public void StopGameBGM()
    {
        asBGM.Stop();
    }
}
