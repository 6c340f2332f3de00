/*
 * Plays looping background music on one AudioSource and short effects on temporary objects,
 * loading every clip from the Music folder under Resources. Music volume follows the saved music
 * switch and is refreshed whenever the MusicUpdate event fires; effects are skipped entirely while
 * the sound switch is off.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicMgr : MonoBehaviour
{
    public const string Bgm1 = "bg";
    public const string Bgm2 = "bg2";

    public const string Hit = "Hit";
    public const string hurt = "hurt";
    public const string EnemyBreak = "EnemyBreak";
    public const string boom = "boom";

    public const string ClickNormal = "Normal";

    /// <summary>
    /// Volume used while music is on; the off state sets volume 0 instead of stopping, so the track
    /// keeps playing silently.
    /// </summary>
    float maxValue = 0.7f;
    //主背景音效
    public AudioSource m_AudioSource;
    //音效缓存
    List<AudioClip> listClip = new List<AudioClip>();
    private bool isInit = false;


    private void Awake()
    {
        m_AudioSource = this.gameObject.AddComponent<AudioSource>();
        m_AudioSource.loop = true;
        // Singleton.Instance is already set when this component is created through Singleton's
        // m_MusicMgr property; OnDestroy removes this subscription.
        Singleton.Instance.m_EventMgr.AddEvent(EventName.MusicUpdate, MusicUpdateCallBack);
    }

    public void Init()
    {
    }


    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.MusicUpdate, MusicUpdateCallBack);
    }

    void MusicUpdateCallBack(int id, object param)
    {
        m_AudioSource.volume = Singleton.Instance.m_GameDataMgr.m_MusicOpen ? maxValue : 0;
    }

    public void PlayerBgMusic(string sound)
    {
        // Stops a fade started by PlayerMusicEnd, which would otherwise keep lowering the new
        // track's volume.
        CancelInvoke();
        ResourceRequest rr = Resources.LoadAsync("Music/" + sound);
        var ac = rr.asset as AudioClip;
        if (Singleton.Instance.m_GameDataMgr.m_MusicOpen)
        {
            m_AudioSource.volume = maxValue;
        }
        else
        {
            m_AudioSource.volume = 0;
        }
        // Asking for the track already assigned only refreshes the volume and does not restart it.
        if (m_AudioSource.clip == ac)
        {
            return;
        }
        m_AudioSource.Stop();
        m_AudioSource.clip = ac;
        m_AudioSource.Play();
    }

    public void PlayerMusicEnd()
    {
        // Fade-out: every 0.1 s the volume drops by 0.033, so from 0.7 it reaches zero after about
        // 22 ticks, roughly 2.2 s; it repeats until the next PlayerBgMusic cancels it.
        InvokeRepeating("BgMusicEnd", 0.1f, 0.1f);
    }

    public void BgMusicEnd()
    {
        m_AudioSource.volume -= 0.033f;
    }

    //音效播放
    public void PlayerSound(string sound, float soundValue = 1f)
    {
        if (!Singleton.Instance.m_GameDataMgr.m_SoundOpen)
        {
            return;
        }
        // Each effect gets its own object and source, so overlapping effects do not cut each other
        // off.
        GameObject SoundObj = new GameObject("AudioSource");
        AudioSource soundPlayer = SoundObj.AddComponent<AudioSource>();
        AudioClip ac = Resources.Load("Music/" + sound) as AudioClip;
        if (ac == null)
        {
            Debug.Log("<color=#0037FF>Clip</color>" + sound + " Not found");
            Destroy(SoundObj);
            return;
        }
        soundPlayer.volume = soundValue;
        soundPlayer.clip = ac;
        soundPlayer.Play();
        // The object is removed one second after the clip's length.
        Destroy(SoundObj, ac.length + 1);
    }

    public void PlayerSoundNormal()
    {
        PlayerSound(ClickNormal, 1f);
    }
}
