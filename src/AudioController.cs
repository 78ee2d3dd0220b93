/*
 * Central sound and music player that persists across scene loads and is reached through the
 * static instance. It reads the sound and music mute flags from DataManager.instance in Start,
 * then keeps them current through DataManager events while enabled. Short effects go through three
 * one-shot sources: one at fixed pitch 1, one with a random or given pitch, and one whose pitch
 * climbs during a run of coin pickups. Music uses its own source, and coroutines fade its volume
 * when the track changes or music is unmuted.
 */
using System.Collections;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Set by the first controller to wake; later controllers leave it unchanged.
    /// </summary>
    public static AudioController instance;

    /// <summary>
    /// Sound-effect mute flag; every Play method checks it before starting a one-shot, so while it
    /// is true new effects are dropped, not queued.
    /// </summary>
    bool sMute;
    /// <summary>
    /// Music mute flag, also read by ChangeMusic to decide whether a newly swapped clip starts
    /// playing.
    /// </summary>
    bool mMute;

    /// <summary>
    /// Separate sources keep the volume and pitch set for one kind of sound from carrying over to
    /// another; the normal and pitched sources rewrite both on every play.
    /// </summary>
    [SerializeField]
    AudioSource musicSource;
    [SerializeField]
    AudioSource soundSourceNormal;
    [SerializeField]
    AudioSource soundSourcePitched;
    [SerializeField]
    AudioSource soundSourceCoin;

    [Header("MUSIC")]
    [SerializeField]
    AudioClip mainTheme;
    [SerializeField]
    AudioClip gameTheme;
    [Header("NONGAME")]
    [SerializeField]
    AudioClip buttonClip;
    [SerializeField]
    AudioClip playBtnClip;
    [SerializeField]
    AudioClip popUpUpClip;
    [SerializeField]
    AudioClip popUpDownClip;
    [SerializeField]
    AudioClip buyClip;
    [SerializeField]
    AudioClip lvlDefeatClip;
    [SerializeField]
    AudioClip lvlWinClip;
    [SerializeField]
    AudioClip alertCountClip;
    [SerializeField]
    AudioClip bestScoreClip;
    [SerializeField]
    AudioClip chestOpenClip;
    [SerializeField]
    AudioClip defeatClip;
    [SerializeField]
    AudioClip starDropClip;
    [SerializeField]
    AudioClip sliderClip;
    [Header("GAME")]
    [SerializeField]
    AudioClip gameOverClip;
    [SerializeField]
    AudioClip contactClip;
    [SerializeField]
    AudioClip pickUPCoinClip;
    [SerializeField]
    AudioClip pickUPBulletClip;
    [SerializeField]
    AudioClip pickUPStarClip_1;
    [SerializeField]
    AudioClip pickUPStarClip_2;
    [SerializeField]
    AudioClip pickUPStarClip_3;
    [Header("GUNS")]
    [SerializeField]
    AudioClip emptyClip;
    [SerializeField]
    AudioClip gunClip_1;
    [SerializeField]
    AudioClip gunClip_2;
    [SerializeField]
    AudioClip gunClip_3;
    [SerializeField]
    AudioClip gunClip_4;
    [SerializeField]
    AudioClip gunClip_5;
    [SerializeField]
    AudioClip gunClip_6;
    [SerializeField]
    AudioClip gunClip_7;
    [SerializeField]
    AudioClip gunClip_8;
    [SerializeField]
    AudioClip gunClip_9;
    [SerializeField]
    AudioClip gunClip_10;
    [SerializeField]
    AudioClip gunClip_11;
    [SerializeField]
    AudioClip gunClip_12;
    [SerializeField]
    AudioClip gunClip_13;
    [SerializeField]
    AudioClip gunClip_14;
    [SerializeField]
    AudioClip gunClip_15;
    [SerializeField]
    AudioClip gunClip_16;
    

    /// <summary>
    /// Seconds left before the coin pitch resets; each pickup sets it back to 1.
    /// </summary>
    float coinPitchTime;
    /// <summary>
    /// Pitch the next coin pickup plays at; starts at 1 and grows by 0.01 per pickup.
    /// </summary>
    float coinPitchFloat = 1f;
    /// <summary>
    /// True while a CoinPitch coroutine is counting down, so at most one runs at a time.
    /// </summary>
    bool coinPitchedBool;

    private void Awake()
    {        
        // Only the first controller claims the singleton and is kept across scenes; a later copy
        // stays in its own scene without becoming instance.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    void Start()
    {
        // DataManager.instance must already be set when this runs. MuteMusic is called with the
        // stored flag, so music either starts with a fade-in or stays paused.
        sMute = DataManager.instance.soundMute;
        mMute = DataManager.instance.musicMute;
        MuteMusic(mMute);
    }

    /// <summary>
    /// Fades the music volume linearly from from to to over speed seconds. The volume is first
    /// forced to 0, so a fade whose from is above 0 starts with a jump. Example: from 0, to 1 and
    /// speed 1 give about 0.5 after half a second.
    /// </summary>
    IEnumerator MusicTo(float from, float to, float speed)
    {
        musicSource.volume = 0f;
        float t = 0f;
        float speedInSeconds = speed;
        while (t < speedInSeconds)
        {
            t += Time.deltaTime;
            musicSource.volume = Mathf.Lerp(from, to, t / speedInSeconds);
            yield return null;
        }
        // Only needed when the loop never runs, when speed is 0 or less; otherwise the last Lerp
        // already clamps to to.
        musicSource.volume = to;

    }
    public void MusicVolumeTo(float from, float to, float speed)
    {
        StartCoroutine(MusicTo(from, to, speed));
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static events from holding on to a
    /// disabled or destroyed controller.
    /// </summary>
    private void OnEnable()
    {
        DataManager.OnSoundMuteChanged += MuteSound;
        DataManager.OnMusicMute += MuteMusic;
    }

    private void OnDisable()
    {
        DataManager.OnSoundMuteChanged -= MuteSound;
        DataManager.OnMusicMute -= MuteMusic;
    }

    /// <summary>
    /// Saves the music's playback position so MusicToGame can resume the game theme from there.
    /// </summary>
    public void StoreMusicTime()
    {
        DataManager.instance.gameMusicSeconds = musicSource.time;
    }

    /// <summary>
    /// The sound event passes no value, so the flag is reread from DataManager. Muting pauses the
    /// normal and pitched sources; unmuting resumes nothing and only lets later Play calls through.
    /// </summary>
    void MuteSound()
    {
        sMute = DataManager.instance.soundMute;
        if (sMute)
        {
            soundSourceNormal.Pause();
            soundSourcePitched.Pause();
        }
    }
    /// <summary>
    /// Muting pauses the music; unmuting calls Play and fades the volume from 0 to 1 over one
    /// second.
    /// </summary>
    void MuteMusic(bool mute)
    {
        mMute = mute;
        if (mMute)
        {
            musicSource.Pause();
        }
        else
        {
            musicSource.Play();
            MusicVolumeTo(0f, 1f, 1f);
        }
    }



    /// <summary>
    /// The main theme always starts from its beginning; the game theme starts from the position
    /// stored by StoreMusicTime.
    /// </summary>
    public void MusicToMain()
    {
        StartCoroutine(ChangeMusic(mainTheme, 0f, 0f, 0.5f));
    }
    public void MusicToGame()
    {
        StartCoroutine(ChangeMusic(gameTheme, DataManager.instance.gameMusicSeconds, 0f, 0.5f));
    }
    /// <summary>
    /// Fades the current volume to 0 over speed seconds, waits pause seconds, swaps in the clip at
    /// sTime, then fades back up to the volume it had at the start. Example: volume 0.8 and speed
    /// 0.5 give 0.4 after a quarter second and silence at half a second, then a return to 0.8 half
    /// a second later.
    /// </summary>
    IEnumerator ChangeMusic(AudioClip to, float sTime = 0f, float pause = 0f, float speed = 0.5f)
    {
        float from = musicSource.volume;
        float time = 0f;
        float speedInSeconds = speed;
        while (time < speedInSeconds)
        {
            time += Time.deltaTime;
            musicSource.volume = Mathf.Lerp(from,0f, time / speedInSeconds);
            yield return null;
        }

        yield return new WaitForSeconds(pause);
        musicSource.clip = to;
        musicSource.time = sTime;
        // With music muted, the new clip is loaded but left stopped, so a later MuteMusic(false)
        // starts this clip; the volume is still restored below.
        if (!mMute)
        {
            musicSource.Play();
        }
        time = 0f;
        while (time < speedInSeconds)
        {
            time += Time.deltaTime;
            musicSource.volume = Mathf.Lerp(0f, from, time / speedInSeconds);
            yield return null;
        }
        musicSource.volume = from;
    }

    public void PlayButton()
    {
        PlaySoundNormal(buttonClip,1f);
    }
    public void PlaySlider()
    {
        PlaySoundNormal(sliderClip, 1f);
    }
    public void PlayPlayBtn()
    {
        PlaySoundNormal(playBtnClip, 1f);
    }
    public void PlayPopUpUp()
    {
        PlaySoundNormal(popUpUpClip, 1f);
    }
    public void PlayPopUpDown()
    {
        PlaySoundNormal(popUpDownClip, 1f);
    }
    public void PlayBestScore()
    {
        PlaySoundNormal(bestScoreClip, 1f);
    }
    public void PlayAlertCount()
    {
        PlaySoundNormal(alertCountClip, 1f);
    }
    public void PlayLvlWin()
    {
        PlaySoundNormal(lvlWinClip, 1f);
    }
    public void PlayLvlDefeat()
    {
        PlaySoundNormal(lvlDefeatClip, 1f);
    }
    public void PlayBuyBtn()
    {
        PlaySoundNormal(buyClip, 1f);
    }
    public void PlayChestOpen()
    {
        PlaySoundNormal(chestOpenClip, 1f);
    }
    public void PlayDefeat()
    {
        PlaySoundNormal(defeatClip, 1f);
    }
    public void PlayStarDrop()
    {
        PlaySoundNormal(starDropClip, 1f);
    }
    //GAME

    public void PlayContact()
    {
        PlaySoundPitched(contactClip);
    }
    public void PlayGameOver()
    {
        PlaySoundNormal(gameOverClip, 1f);
    }
    /// <summary>
    /// Only 1, 2 and 3 map to a clip; any other value plays nothing.
    /// </summary>
    public void PlayPickUPStar(int i)
    {
        if (i == 1)
            PlaySoundNormal(pickUPStarClip_1,1f);
        if (i == 2)
            PlaySoundNormal(pickUPStarClip_2, 1f);
        if (i == 3)
            PlaySoundNormal(pickUPStarClip_3, 1f);
    }
    public void PlayPickUPBullets()
    {
        PlaySoundNormal(pickUPBulletClip, 1f);
    }
    IEnumerator PlayWithDelay(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlaySoundNormal(clip, 1f);
    }
    /// <summary>
    /// Counts coinPitchTime down each frame. PlayPickUPCoin keeps resetting it, so the coroutine
    /// ends only after a full second with no pickup, and then the pitch returns to 1.
    /// </summary>
    IEnumerator CoinPitch()
    {
        coinPitchedBool = true;
        while (coinPitchTime > 0f)
        {
            coinPitchTime -= Time.deltaTime;
            yield return null;
        }
        coinPitchFloat = 1f;
        coinPitchedBool = false;
    }
    /// <summary>
    /// Plays at the current pitch and only then raises it, so three pickups within a second play at
    /// 1.00, 1.01 and 1.02, and a gap of a second resets the pitch to 1.00. Muted pickups neither
    /// play nor change the pitch.
    /// </summary>
    public void PlayPickUPCoin()
    {
        if (!sMute)
        {
            soundSourceCoin.pitch = coinPitchFloat;
            soundSourceCoin.PlayOneShot(pickUPCoinClip);
            coinPitchTime = 1f;
            if (!coinPitchedBool)
                StartCoroutine(CoinPitch());
            coinPitchFloat += 0.01f;
        }
    }
    /// <summary>
    /// The index is zero-based: 0 plays gunClip_1 and 15 plays gunClip_16, and any other index
    /// plays nothing.
    /// </summary>
    public void PlayShoot(int index)
    {
        switch(index)
        {
            case 0: PlaySoundPitched(gunClip_1); break;
            case 1: PlaySoundPitched(gunClip_2); break;
            case 2: PlaySoundPitched(gunClip_3); break;
            case 3: PlaySoundPitched(gunClip_4); break;
            case 4: PlaySoundPitched(gunClip_5); break;
            case 5: PlaySoundPitched(gunClip_6); break;
            case 6: PlaySoundPitched(gunClip_7); break;
            case 7: PlaySoundPitched(gunClip_8); break;
            case 8: PlaySoundPitched(gunClip_9); break;
            case 9: PlaySoundPitched(gunClip_10); break;
            case 10: PlaySoundPitched(gunClip_11); break;
            case 11: PlaySoundPitched(gunClip_12); break;
            case 12: PlaySoundPitched(gunClip_13); break;
            case 13: PlaySoundPitched(gunClip_14); break;
            case 14: PlaySoundPitched(gunClip_15); break;
            case 15: PlaySoundPitched(gunClip_16); break;
        }
    }
    public void PlayEmpty()
    {
        PlaySoundPitched(emptyClip);
    }
    /// <summary>
    /// Random.Range with two ints excludes the upper bound, so the pitch is one of 0.90 to 1.09 in
    /// steps of 0.01. Calls that pass only a clip bind to this overload, because C# prefers a
    /// candidate with no omitted optional arguments.
    /// </summary>
    void PlaySoundPitched(AudioClip clip)
    {
        if (!sMute)
        {
            soundSourcePitched.volume = 1f;
            soundSourcePitched.pitch = Random.Range(90, 110) / 100f;
            soundSourcePitched.PlayOneShot(clip);
        }
    }
    /// <summary>
    /// Same random pitch as above but with a caller-chosen volume; a call passing a clip and a gain
    /// picks this overload over the three-parameter one.
    /// </summary>
    void PlaySoundPitched(AudioClip clip, float gain = 1f)
    {
        if (!sMute)
        {
            soundSourcePitched.volume = gain;
            soundSourcePitched.pitch = Random.Range(90, 110) / 100f;
            soundSourcePitched.PlayOneShot(clip);
        }
    }
    /// <summary>
    /// Uses a fixed pitch instead of a random one; it is reached only when a pitch argument is
    /// passed.
    /// </summary>
    void PlaySoundPitched(AudioClip clip, float gain = 1f, float pitch = 1f)
    {
        if (!sMute)
        {
            soundSourcePitched.volume = gain;
            soundSourcePitched.pitch = pitch;
            soundSourcePitched.PlayOneShot(clip);
        }
    }
    /// <summary>
    /// Pitch is reset to 1 on each play, keeping this source at normal pitch; every caller in this
    /// class passes a gain of 1.
    /// </summary>
    void PlaySoundNormal(AudioClip clip, float gain = 1f)
    {
        if (!sMute)
        {
            soundSourceNormal.volume = gain;
            soundSourceNormal.pitch = 1f;
            soundSourceNormal.PlayOneShot(clip);
        }
    }
}
