/*
 * Plays background music and pooled sound effects through AudioSource components on one shared,
 * scene-persistent object, and keeps the two volume levels in PlayerPrefs. Clips come from
 * Resources under "Sound/" or from downloaded asset bundles. Once the pre-game downloads report
 * complete, Update requests the sound-effect bundles, and AfterAudioSourceDownload stores them. A
 * BGM name that cannot be found starts a download, and AfterSingleAudioDownload later stores that
 * bundle and replays the name. Mute state is read from elements 7 (music) and 8 (effects) of
 * Game.Logic.Flags.Systems.SwitchFlagAry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Download;
using Game.Type;

public class CAudioManager : MonoBehaviour
{
    public const string C_AudioSourceObjName = "AudioSource";
    private const string C_SoundSourceName = "Sound.unity3d";
    private const string C_SEBSubDirName = "Sound/";
    private const string C_AudioSEBVolSaveKey = "WLAudioSEBVol";
    private const string C_AudioBGMVolSavekey = "WLAudioBGMVol";
    /// <summary>
    /// A sound effect is skipped while a source playing a clip with the same name is under this
    /// many seconds into playback.
    /// </summary>
    private const float C_SEBCDTime = 0.15f;

    private GameObject m_AudioSourceObj = null;
    private AudioSource m_BGMSource = null;

    /// <summary>
    /// Keyed by DownloadFileName; filled only by AfterBGMDownload and read by GetBGMClip.
    /// </summary>
    private Dictionary<string, AssetBundle> m_BGMBundle = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Sources move between these two lists and are never removed from the GameObject, so the pool
    /// only grows. PlaySEB moves a source into the playing list and Update moves it back once it
    /// stops.
    /// </summary>
    private List<AudioSource> m_CurrentPlayingAudio = new List<AudioSource>();
    private List<AudioSource> m_FreeAudio = new List<AudioSource>();

    private bool m_bIsCalledDownloadSEB = false;
    /// <summary>
    /// Keyed by DownloadFileName. GetAudioClip looks for a bundle named after the clip, then falls
    /// back to the bundle named C_SoundSourceName.
    /// </summary>
    private Dictionary<string, AssetBundle> m_SEBBundle = new Dictionary<string, AssetBundle>();

    private string m_strCurrentBGM = string.Empty;
    private float m_BGMVol = 0.5f;
    private float m_SEBVol = 0.5f;
    public string CurrentBGM { get { return m_strCurrentBGM; } private set { m_strCurrentBGM = value; } }
    public float BGMVol { get { return m_BGMVol; } private set { m_BGMVol = value; } }
    public float SEBVol { get { return m_SEBVol; } private set { m_SEBVol = value; } }
    private void Awake()
    {
        // Because the object is kept with DontDestroyOnLoad, a later manager finds it by name.
        // GetComponent then returns its first AudioSource, which is the looping BGM source added
        // when the object was created.
        m_AudioSourceObj = GameObject.Find(C_AudioSourceObjName);

        if (m_AudioSourceObj == null)
        {
            m_AudioSourceObj = new GameObject();
            m_AudioSourceObj.transform.localPosition = Vector3.zero;
            m_AudioSourceObj.name = C_AudioSourceObjName;
            DontDestroyOnLoad(m_AudioSourceObj);

            m_BGMSource = m_AudioSourceObj.AddComponent<AudioSource>();
            m_BGMSource.loop = true;
        }
        else
        {
            m_BGMSource = m_AudioSourceObj.GetComponent<AudioSource>();
        }

        // With no saved value, each volume falls back to 0.5.
        if (PlayerPrefs.HasKey(C_AudioBGMVolSavekey))
        {
            BGMVol = PlayerPrefs.GetFloat(C_AudioBGMVolSavekey);
        }
        else
        {
            BGMVol = 0.5f;
        }

        if (PlayerPrefs.HasKey(C_AudioSEBVolSaveKey))
        {
            SEBVol = PlayerPrefs.GetFloat(C_AudioSEBVolSaveKey);
        }
        else
        {
            SEBVol = 0.5f;
        }

        NGUITools.soundVolume = SEBVol;
    }

    void Update()
    {
        // 引導下載完成時下載SEB
        if (UH_CBeforeGameStartDownloadsHandler.IsComplete && !m_bIsCalledDownloadSEB)
            CallDownloadAudio();

        // At most one finished source is recycled per frame. For example, three sources that stop
        // together return to the free list over three frames.
        AudioSource fixAudio = null;

        AudioSource currentAudio = null;

        for (int i = 0; i < m_CurrentPlayingAudio.Count; i++)
        {
            currentAudio = m_CurrentPlayingAudio[i];

            if (currentAudio && !currentAudio.isPlaying)
            {
                fixAudio = currentAudio;
                // The clip is cleared so a free source no longer matches the cooldown check in
                // PlaySEB.
                fixAudio.clip = null;
                break;
            }
        }

        if (fixAudio != null)
        {
            m_CurrentPlayingAudio.Remove(fixAudio);
            m_FreeAudio.Add(fixAudio);
        }
    }

    private void OnDestroy()
    {
        PlayerPrefs.SetFloat(C_AudioSEBVolSaveKey, SEBVol);
        PlayerPrefs.SetFloat(C_AudioBGMVolSavekey, BGMVol);
    }
    #region 音效
    /// <summary>
    /// 播放音效
    /// EX:PlaySEB("Flip_Small.wav");
    /// </summary>
    /// <param name="strAudioName">Sound裡面的檔名</param>
    public void PlaySEB(string strAudioName)
    {
        for (int i = 0; i < m_CurrentPlayingAudio.Count; i++)
        {
            AudioSource cAudioSource = m_CurrentPlayingAudio[i];

            // Example: a request for a name whose source has played 0.1 s is dropped, while one at
            // 0.2 s plays alongside it. A clip that loops past the end resets time and can block
            // its own name again.
            if (cAudioSource.clip.name == strAudioName && cAudioSource.time < C_SEBCDTime)
            {
                return;
            }
        }

        AudioClip cSEBClip = GetAudioClip(strAudioName);

        if (cSEBClip == null)
        {
            return;
        }

        AudioSource targetAudio = null;

        // New sources are added to the shared object as non-looping 2D-spread voices; otherwise
        // the oldest free source is reused.
        if (m_FreeAudio.Count == 0)
        {
            targetAudio = m_AudioSourceObj.AddComponent<AudioSource>();
            targetAudio.loop = false;

            targetAudio.rolloffMode = AudioRolloffMode.Linear;
            targetAudio.spread = 360;
        }
        else
        {
            targetAudio = m_FreeAudio[0];
            m_FreeAudio.Remove(targetAudio);
        }
        
        targetAudio.clip = cSEBClip;

        targetAudio.volume = SEBVol;

        targetAudio.Play();
        m_CurrentPlayingAudio.Add(targetAudio);

        // Mute is applied after Play. Effects are muted when element 8 of the flag array equals 2;
        // with no flags, the mute state the source already had is kept.
        if (Game.Logic.Flags.Systems != null)
            targetAudio.mute = (Game.Logic.Flags.Systems.SwitchFlagAry[8] == 2);
    }

    public AudioClip GetAudioClip(string strAudioName)
    {
        AudioClip audioClip = null;
        // Resources take priority over downloaded bundles. A null result means neither source had
        // the clip, and PlaySEB then plays nothing.
        audioClip = Resources.Load<AudioClip>(C_SEBSubDirName + strAudioName);

        if (audioClip != null)
        {
            return audioClip;
        }

        if (m_SEBBundle.ContainsKey(strAudioName))
        {
            audioClip = m_SEBBundle[strAudioName].Load(strAudioName) as AudioClip;
        }
        else if (m_SEBBundle.ContainsKey(C_SoundSourceName))//次次目錄均沒有的情況
        {
            audioClip = m_SEBBundle[C_SoundSourceName].Load(strAudioName) as AudioClip;
        }

        return audioClip;
    }

    public void CallDownloadAudio()
    {
        // Set before the request, so Update asks only once.
        m_bIsCalledDownloadSEB = true;
        WL.CallDownload(C_SoundSourceName, string.Empty, E_DownloadType.MultiSound, true, 1, true);
    }
    /// <summary>
    /// 載入音訊後的動作
    /// </summary>
    /// <param name="cDownload"></param>
    /// <returns></returns>
    public bool AfterAudioSourceDownload(COneDownloadRec cDownload)
    {
        try
        {
            E_MutiSoundKind eUseKind = (E_MutiSoundKind)cDownload.UseKind;

            // Only the SEB kind is stored; other kinds still return true. Dictionary.Add throws on
            // a repeated file name, and the catch then logs the error and returns false.
            switch (eUseKind) // SEB
            {
                case E_MutiSoundKind.SEB:
                    if (m_SEBBundle != null)
                        m_SEBBundle.Add(cDownload.DownloadFileName, cDownload.CompleteWWW.assetBundle);
                    break;
            }

            return true;
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
            return false;
        }
    }

    #endregion


    #region 背景音樂
    /// <summary>
    /// 播放音樂
    /// EX:PlayBGM("rush.mp3");
    /// </summary>
    /// <param name="strBGMName">BGM的檔名</param>
    public void PlayBGM(string strBGMName)
    {
        // If the clip exists but no BGM source does, nothing happens. If the clip is missing, a
        // download starts and the loading picture is requested; AfterBGMDownload calls back into
        // this method.
        AudioClip cBGMClip = GetBGMClip(strBGMName);

        if (cBGMClip != null && m_BGMSource != null)
        {
            if (m_BGMSource.isPlaying)
            {
                m_BGMSource.Stop();
            }

            m_BGMSource.rolloffMode = AudioRolloffMode.Linear;
            m_BGMSource.spread = 360;

            m_BGMSource.clip = cBGMClip;
            m_BGMSource.volume = BGMVol;
            m_BGMSource.Play();

            // CurrentBGM changes only when a clip actually starts.
            CurrentBGM = strBGMName;

            if (Game.Logic.Flags.Systems != null)
                m_BGMSource.mute = (Game.Logic.Flags.Systems.SwitchFlagAry[7] == 2);
        }
        else if (cBGMClip == null)
        {
            CallDownloadBGM(strBGMName);
            WL.GameManager.NowLoadingPicMgr.NeedShowLoadAdd(this);
        }
    }

    public void StopBGM()
    {
        if (m_BGMSource != null && m_BGMSource.isPlaying)
        {
            m_BGMSource.Stop();
        }
    }

    public void PauseBGM()
    {
        if (m_BGMSource != null)
        {
            m_BGMSource.Pause();
        }
    }

    /// <summary>
    /// 拿取BGM的AudioClip
    /// </summary>
    /// <param name="strBGMName"></param>
    /// <returns></returns>
    private AudioClip GetBGMClip(string strBGMName)
    {
        AudioClip cBGMClip;

        // Unlike GetAudioClip, bundles are checked before Resources here, so a downloaded track
        // overrides a built-in one with the same name.
        if (m_BGMBundle.ContainsKey(strBGMName))
        {
            cBGMClip = m_BGMBundle[strBGMName].Load(strBGMName) as AudioClip;

            if (cBGMClip != null)
                return cBGMClip;
        }

        cBGMClip = Resources.Load<AudioClip>(C_SEBSubDirName + strBGMName);

        return cBGMClip;
    }

    /// <summary>
    /// 從Server下載單支音訊
    /// </summary>
    private void CallDownloadBGM(string strBGM)
    {
        // Downloads from the "BGM/" subfolder as a single clip. The result reaches
        // AfterSingleAudioDownload.
        WL.CallDownload(strBGM, "BGM/", E_DownloadType.SingleAudioClip, true, 1, true);
    }

    /// <summary>
    /// 判斷BGM or...
    /// </summary>
    /// <param name="cDownload"></param>
    /// <returns></returns>
    public bool AfterSingleAudioDownload(COneDownloadRec cDownload)
    {
        try
        {
            E_SingleAudio eUseKind = (E_SingleAudio)cDownload.UseKind;

            switch (eUseKind)
            {
                case E_SingleAudio.BGM:
                    AfterBGMDownload(cDownload);
                    break;
            }

            return true;
        }
        catch (Exception ex)
        {
            WL.DebugLog.AddErrLog(this, ex);
            return false;
        }
    }

    /// <summary>
    /// 載入BGM音訊後的動作
    /// </summary>
    /// <param name="cDownload"></param>
    private void AfterBGMDownload(COneDownloadRec cDownload)
    {
        // The current track is stopped first. Then the bundle is stored and PlayBGM is called
        // again; it now finds the clip in the bundle, so no new download starts, and the loading
        // picture request made by PlayBGM is removed. If Add throws on a repeated name, the
        // remaining steps are skipped.
        StopBGM();

        if (m_BGMBundle != null)
            m_BGMBundle.Add(cDownload.DownloadFileName, cDownload.CompleteWWW.assetBundle);

        PlayBGM(cDownload.DownloadFileName);
        WL.GameManager.NowLoadingPicMgr.NeedShowLoadRemove(this);
    }

    #endregion

    #region 音效控制
    public void RefreshBGMSwitch()
    {
        if (m_BGMSource == null)
            return;

        if (Game.Logic.Flags.Systems == null)
            return;

        // Music is muted exactly when element 7 equals 2.
        m_BGMSource.mute = (Game.Logic.Flags.Systems.SwitchFlagAry[7] == 2);
    }

    public void RefreshSEBSwitch()
    {
        // UI sounds are allowed only when element 8 equals 1. Playing effects are muted only when
        // it equals 2, so any other value leaves UI sounds blocked but effects audible.
        if (Game.Logic.Flags.Systems != null)
            NGUITools.gCanPlayUISoundsFlag = (Game.Logic.Flags.Systems.SwitchFlagAry[8] == 1);
        
        if (m_CurrentPlayingAudio == null)
            return;
        else if (m_CurrentPlayingAudio.Count == 0)
            return;

        if (Game.Logic.Flags.Systems == null)
            return;

        AudioSource cAudioSource = null;
        for (int i = 0; i < m_CurrentPlayingAudio.Count; i++)
        {
            cAudioSource = m_CurrentPlayingAudio[i];

            cAudioSource.mute = (Game.Logic.Flags.Systems.SwitchFlagAry[8] == 2);
        }
    }

    /// <summary>
    /// fValue is a delta, not an absolute level. The sum is clamped to the range 0 to 1, so 0.9
    /// plus 0.2 gives 1.
    /// </summary>
    public void ChangeBGMVolum(float fValue)
    {
        BGMVol += fValue;
        if (BGMVol < 0)
            BGMVol = 0;

        if (BGMVol > 1)
            BGMVol = 1;

        // Saved immediately, as well as in OnDestroy.
        PlayerPrefs.SetFloat(C_AudioBGMVolSavekey, BGMVol);

        if (m_BGMSource == null)
            return;

        m_BGMSource.volume = BGMVol;
    }

    public void ChangeSEBVolum(float fValue)
    {
        SEBVol += fValue;
        if (SEBVol < 0)
            SEBVol = 0;

        if (SEBVol > 1)
            SEBVol = 1;

        // Keeps NGUI's UI sound volume in step with effect volume, as Awake does.
        NGUITools.soundVolume = SEBVol; // UI按鈕音效

        PlayerPrefs.SetFloat(C_AudioSEBVolSaveKey, SEBVol);

        if (m_CurrentPlayingAudio == null)
            return;
        else if (m_CurrentPlayingAudio.Count == 0)
            return;

        AudioSource cAudioSource = null;
        // Only sources that are currently playing are updated. Free sources get the new volume
        // when PlaySEB reuses them.
        for (int i = 0; i < m_CurrentPlayingAudio.Count; i++)
        {
            cAudioSource = m_CurrentPlayingAudio[i];

            cAudioSource.volume = SEBVol;
        }
    }

    #endregion
}
