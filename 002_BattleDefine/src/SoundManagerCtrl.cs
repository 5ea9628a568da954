/*
 * Plays BGM, sound effects and voices through fixed pools of Adx2Player components, and drives
 * sound-bank loading and per-category volume through the shared SA.m_Adx2Manager. Awake builds the
 * pools and registers this instance in SA, and Start initializes the manager once and applies the
 * saved volume settings. Async loads set m_IsLoading and queue callbacks, which Update runs
 * together once the manager reports it is no longer loading. Each play request takes the first
 * idle player in its pool. Every category volume this class sends to the manager is the product of
 * a user-set main volume and a fade-driven sub volume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManagerCtrl : MonoBehaviour
{
    /// <summary>
    /// Number of SE players created in Awake, so at most this many sound effects from this class
    /// can overlap.
    /// </summary>
    private const int CHANNEL_MAX = 16;

    public const int COMMON_SE_OK = 0;
    public const int COMMON_SE_CANCEL = 1;
    public const int COMMON_SE_DECIDE = 2;
    public const int COMMON_SE_ERROR = 3;
    public const int COMMON_SE_SELECT = 4;
    public const int COMMON_SE_OPEN = 5;
    public const int COMMON_SE_CLOSE = 6;
    public const int COMMON_SE_LISE_SCROLL = 7;
    public const int COMMON_SE_TAB_TAP = 8;
    public const int COMMON_SE_PAGE_CHANGE = 9;
    public const int COMMON_SE_COMMON_DIALOG = 10;
    public const int COMMON_SE_RARE_GET = 11;
    public const int COMMON_SE_CHARA_TAP_FACE = 12;
    public const int COMMON_SE_CHARA_TAP_OTHER = 13;

    /// <summary>
    /// These aliases reuse existing indices, so they stay inside the PlayCommonSE range check and
    /// pick keys from COMMON_SE_KEY like any other common SE.
    /// </summary>
    public const int COMMON_SE_SORT_DIALOG_OPEN = COMMON_SE_OPEN; //カスタムソート画面開始
    public const int COMMON_SE_SORT_DIALOG_CLOSE = COMMON_SE_CLOSE; //カスタムソート画面終了
    public const int COMMON_SE_SORT_CHECKBOX = COMMON_SE_SELECT; //優先項目追加
    public const int COMMON_SE_SORT_RESET = COMMON_SE_SELECT; //リセット
    public const int COMMON_SE_SORT_CONFIRM = COMMON_SE_OK; //適用
    //@NOTE SE共通
    public const int COMMON_SE_MAXNUM = 14; //@NOTE SEの数を知らせる。外部公開するSE以外は含まれない。ここの値はsoundSettings中の外部公開する共通SEの数と一致していないといけない

    public const int TYPE_BGM = 0;
    public const int TYPE_SE = 1;
    public const int TYPE_VOICE = 2;
    public const int TYPE_SYS_VOICE = 3;
    public const int TYPE_ADV_VOICE = 4;
    public const int TYPE_SE_COMMON = 5;
    public const int TYPE_ALL = 6;

    [SerializeField]
    private Transform m_BGMTransform;
    [SerializeField]
    private Transform m_SETransform;
    [SerializeField]
    private Transform m_VoiceTransform;

    /// <summary>
    /// Awake fills these pools and nothing later adds to them: one BGM player, CHANNEL_MAX SE
    /// players and one voice player.
    /// </summary>
    private List<Adx2Player> m_BGMAudioSources = new List<Adx2Player>();
    private List<Adx2Player> m_SEAudioSources = new List<Adx2Player>();
    private List<Adx2Player> m_VoiceAudioSources = new List<Adx2Player>();

    /// <summary>
    /// Holds the last key passed to PlaySE in the current frame and is cleared in LateUpdate. Only
    /// one key is remembered, so the sequence A, B, A in one frame plays A twice.
    /// </summary>
    private string m_LastPlayKeySameFrame;

    /// <summary>
    /// Indexed by the int value of Adx2Const.CATEGORY, so only categories whose value is 0, 1 or 2
    /// fit. A main volume of 0.8 and a sub volume of 0.5 give the manager 0.4.
    /// </summary>
    private float[] m_MainVolume = new float[3]; // index = Adx2Const.CATEGORY
    private float[] m_SubVolume = new float[3]; // index = Adx2Const.CATEGORY
    /// <summary>
    /// A single slot shared by all categories, so starting a fade on one category stops a fade
    /// still running on another.
    /// </summary>
    private Coroutine m_FadeCoroutine;

    protected BaseDebug m_BaseDebug = new BaseDebug();
    /// <summary>
    /// Set by LoadAsync and cleared by Update once the manager finishes, or by UnloadAtLoadError.
    /// </summary>
    public bool m_IsLoading
    {
        get; private set;
    }

    /// <summary>
    /// Callbacks from every LoadAsync or LoadVoicesAsync call made since the last completion are
    /// combined here and run together.
    /// </summary>
    private event Action m_OnLoadComplete;

    #region Unity Events

    /// <summary>
    /// Builds the player pools before any Start runs, so other components can play sounds from
    /// their own Start.
    /// </summary>
    private void Awake()
    {
        // Other code reaches this instance through SA, including PlayVoiceDelay below.
        SA.m_SoundManagerCtrl = this;

        m_IsLoading = false;
        GameObject bgmSourceObject = new GameObject();
        bgmSourceObject.name = "bgmObject";
        bgmSourceObject.transform.SetParent(m_BGMTransform, false); //@NOTE ここをfalseにして明示的にローカルとすることで新型のAdx2Residentの巻き込みによって音が上がってしまっていた問題を回避した
        m_BGMAudioSources.Add(bgmSourceObject.AddComponent<Adx2Player>());
        // Index 0 is the only BGM player, and it loops so the track keeps repeating until it is
        // stopped.
        m_BGMAudioSources[0].SetDefaultCategory(Adx2Const.CATEGORY.BGM);
        m_BGMAudioSources[0].loop = true;

        for (int i = 0; i < CHANNEL_MAX; i++)
        {
            GameObject seSourceObject = new GameObject();
            seSourceObject.name = "seObject" + i.ToString("D2");
            seSourceObject.transform.SetParent(m_SETransform, false); //@NOTE ここをfalseにして明示的にローカルとすることで新型のAdx2Residentの巻き込みによって音が上がってしまっていた問題を回避した
            m_SEAudioSources.Add(seSourceObject.AddComponent<Adx2Player>());
            m_SEAudioSources[i].SetDefaultCategory(Adx2Const.CATEGORY.SE);
        }

        GameObject voiceSourceObject = new GameObject();
        voiceSourceObject.name = "voiceObject";
        voiceSourceObject.transform.SetParent(m_VoiceTransform, false); //@NOTE ここをfalseにして明示的にローカルとすることで新型のAdx2Residentの巻き込みによって音が上がってしまっていた問題を回避した
        m_VoiceAudioSources.Add(voiceSourceObject.AddComponent<Adx2Player>());
        m_VoiceAudioSources[0].SetDefaultCategory(Adx2Const.CATEGORY.VOICE);

        // Both volume factors start at 1, so category volume stays at full until LoadAndSetVolume
        // or a fade changes it.
        for (int i=0; i<m_MainVolume.Length; i++)
        {
            m_MainVolume[i] = 1f;
            m_SubVolume[i] = 1f;
        }
    }

    private void Start()
    {
        // The manager is initialized once. If it was already initialized, this instance skips
        // LoadAndSetVolume and keeps main volumes at 1 until a caller invokes it.
        if (!SA.m_Adx2Manager.IsInitialized)
        {
            SA.m_Adx2Manager.Initialize("kendama.acf");
            LoadAndSetVolume();
        }

    }

    #endregion

    public void LoadAndSetVolume()
    {
        // Each enum value is cast to int and used as an index into both OutGameConst tables, so
        // those tables must be ordered by category value.
        Array categorys = Enum.GetValues(typeof(Adx2Const.CATEGORY));
        // The bound Length - 1 leaves out the last value of CATEGORY. With four values, only the
        // first three are read from PlayerPrefs.
        for (int i = 0; i < categorys.Length - 1; i++)
        {
            float vol = PlayerPrefs.GetFloat(OutGameConst.settingSoundPrefsKeys[(int)categorys.GetValue(i)], OutGameConst.settingSoundDefaultValues[(int)categorys.GetValue(i)]);
            SetMainVolume((Adx2Const.CATEGORY)categorys.GetValue(i), vol);
        }
    }

    /// <summary>
    /// Stores the clamped user volume and sends it to the manager at once, scaled by the current
    /// sub volume. For example, 1.3 is stored as 1.
    /// </summary>
    public void SetMainVolume(Adx2Const.CATEGORY category, float vol)
    {
        int categoryIndex = (int)category;
        m_MainVolume[categoryIndex] = Mathf.Clamp(vol, 0f, 1f);

        SA.m_Adx2Manager.SetCategoryVolume(category, m_MainVolume[categoryIndex] * m_SubVolume[categoryIndex]);
    }

    public float GetMainVolume(Adx2Const.CATEGORY category)
    {
        return m_MainVolume[(int)category];
    }

    #region Loadingに関する処理
    private void OnDestroy()
    {
        UnloadAllResources();
    }

    private void Update()
    {
        // Fires only on the frame where this class still thinks it is loading but the manager has
        // finished, so the callbacks run once for each batch.
        if (m_IsLoading == true && SA.m_Adx2Manager.IsLoading == false)
        {
            m_IsLoading = false;
            if (m_OnLoadComplete != null)
            {
                Action onLoadComplete = m_OnLoadComplete;
                // Clearing the event before invoking it keeps the next batch of loads from firing
                // callbacks that were registered for this batch.
                m_OnLoadComplete = null;
                onLoadComplete();
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after every Update, so the same-frame guard in PlaySE only covers calls made within
        // one frame.
        m_LastPlayKeySameFrame = null;
    }

    /// <summary>
    /// 共通SE・ボイスを個別でロード
    /// </summary>
    public void LoadCommonSoundAsync()
    {
        // The three internal banks are loaded in one batch, and only SE and voice get no awb file.
        LoadAsync(Adx2Const.CATEGORY.SE, "internal_se", "internal_se.acb", null, true);
        LoadAsync(Adx2Const.CATEGORY.BGM, "internal_bgm", "internal_bgm.acb", "internal_bgm.awb", true);
        LoadAsync(Adx2Const.CATEGORY.VOICE, "internal_voice", "internal_voice.acb", null, true);
    }

    /// <summary>
    /// 外部BGM
    /// </summary>
    public void LoadExternalBgm()
    {
        SA.m_Adx2Manager.LoadSoundData(Adx2Const.CATEGORY.BGM, "external_bgm", "external_bgm.acb", "external_bgm.awb", false);
    }

    /// <summary>
    /// 外部SEモジュール（全キャラ共通パート）同期ロード
    /// </summary>
    /// <param name="isAsync"> F: 同期、 T：非同期</param>
    /// <param name="callbackOnFinished"> Nullable</param>
    public void LoadExternalSe(bool isAsync, Action callbackOnFinished = null)
    {
        // In the synchronous branch the callback runs right after LoadSoundData returns, inside
        // this call, instead of waiting for Update.
        if (isAsync)
        {
            LoadAsync(Adx2Const.CATEGORY.SE, "external_se_common", "external_se_common.acb", null, false, callbackOnFinished);
        }
        else
        {
            SA.m_Adx2Manager.LoadSoundData(Adx2Const.CATEGORY.SE, "external_se_common", "external_se_common.acb", null, false);
            if (callbackOnFinished != null)
            {
                callbackOnFinished();
            }
        }
    }

    /// <summary>
    /// 外部SEモジュール（アウトゲーム専用パート）非同期ロードOK
    /// </summary>
    public void LoadExternalOutgameSe(bool isAsync, Action callbackOnFinished)
    {
        if (isAsync)
        {
            LoadAsync(Adx2Const.CATEGORY.SE, "external_se_outgame", "external_se_outgame.acb", "external_se_outgame.awb", false, callbackOnFinished);
        }
        else
        {
            SA.m_Adx2Manager.LoadSoundData(Adx2Const.CATEGORY.SE, "external_se_outgame", "external_se_outgame.acb", "external_se_outgame.awb", false);
            if (callbackOnFinished != null)
            {
                callbackOnFinished();
            }
        }
    }

    /// <summary>
    /// 外部SEモジュール（アウトゲーム専用パート）アンロード
    /// </summary>
    public void UnloadExternalOutgameSe()
    {
        // Checks first so that unloading is skipped when the outgame SE bank is not loaded.
        if (IsLoadSoundData(Adx2Const.CATEGORY.SE, "external_se_outgame"))
        {
            UnloadByCategoryAndName(Adx2Const.CATEGORY.SE, "external_se_outgame");
        }
    }

    /// <summary>
    /// Clearing m_IsLoading stops Update from treating the failed batch as finished.
    /// </summary>
    public void UnloadAtLoadError()
    {
        UnloadAllResources();
        m_IsLoading = false;
    }

    /// <summary>
    /// Resets the sub volumes and stops every pooled player. It does not unload banks from the
    /// manager.
    /// </summary>
    private void UnloadAllResources()
    {
        ResetSubVolume();
        for (int i = 0; i < m_BGMAudioSources.Count; i++)
        {
            if (m_BGMAudioSources[i] != null)
            {
                m_BGMAudioSources[i].Stop();
            }
        }
        for (int i = 0; i < m_SEAudioSources.Count; i++)
        {
            if (m_SEAudioSources[i] != null)
            {
                m_SEAudioSources[i].Stop();
            }
        }
        for (int i = 0; i < m_VoiceAudioSources.Count; i++)
        {
            if (m_VoiceAudioSources[i] != null)
            {
                m_VoiceAudioSources[i].Stop();
            }
        }
    }

    public void UnloadByCategory(Adx2Const.CATEGORY category)
    {
        SA.m_Adx2Manager.UnloadSoundData(category);
    }

    public void UnloadByCategoryAndName(Adx2Const.CATEGORY category, string sourceName)
    {
        SA.m_Adx2Manager.UnloadSoundData(category, sourceName);
    }

    public void LoadAsync(Adx2Const.CATEGORY category, string sourceName, string acbFilePath, string awbFilePath, bool isInternal = false, Action onLoadComplete = null)
    {
        // Set before the request so that Update cannot see a finished state and fire callbacks
        // before this load is counted.
        m_IsLoading = true;
        SA.m_Adx2Manager.LoadSoundDataAsync(category, sourceName, acbFilePath, awbFilePath, isInternal);

        if (onLoadComplete != null)
        {
            // Callbacks are combined with +=, so they wait for the whole batch rather than this
            // single load.
            m_OnLoadComplete += onLoadComplete;
        }
    }

    /// <summary>
    /// load voice with listvoice
    /// </summary>
    public List<string> LoadVoicesAsync(Adx2Const.CATEGORY category, string sourceNameFormat, string acbNameFormat, string awbNameFormat, List<string> listVoice, bool isInternal, Action onLoadComplete = null)
    {
        // The first six characters of each entry are used as a character head, and the HashSet
        // keeps one bank load per head. An entry shorter than six characters makes Substring
        // throw.
        HashSet<string> hashVoice = new HashSet<string>();
        for (int j = 0; j < listVoice.Count; j++)
        {
            string characterHead = listVoice[j].Substring(0, 6);
            hashVoice.Add(characterHead);
        }

        var addedList = new List<string>();

        foreach (var _cv in hashVoice)
        {
            string sourceName = string.Format(sourceNameFormat, _cv);
            string acbName = string.Format(acbNameFormat, _cv);
            // Each format string receives the head as {0}. A null awb format passes null on, for
            // banks that have no awb file.
            string awbName = awbNameFormat != null ? string.Format(awbNameFormat, _cv) : null;

            LoadAsync(category, sourceName, acbName, awbName, isInternal);

            addedList.Add(sourceName);
        }

        // Registered once after all loads are queued, so it runs a single time when the whole
        // batch completes.
        if (onLoadComplete != null)
        {
            m_OnLoadComplete += onLoadComplete;
        }

        // Returns the generated source names, one for each distinct head, so callers can unload or
        // check them later.
        return addedList;
    }

    public bool IsLoadSoundData(Adx2Const.CATEGORY category, string soundName)
    {
        return SA.m_Adx2Manager.IsLoadSoundData(category, soundName);
    }

    public bool IsLoadExternalSe()
    {
        return IsLoadSoundData(Adx2Const.CATEGORY.SE, "external_se_common");
    }
    #endregion

    #region サウンドに関する処理
    #region BGM
    /// <summary>
    /// Skips the request when the chosen player's last key matches, unless isEnableReplay is set.
    /// StopAllBGM clears that name so the same key can start again.
    /// </summary>
    public void PlayBGM(string key,float volume = 1.0f, bool isEnableReplay = false)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        // With the single BGM player, this is also the player chosen when it is busy, so a new key
        // replaces the current track.
        Adx2Player targetPlayer = m_BGMAudioSources[0];
        foreach (Adx2Player player in m_BGMAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                continue;
            }
            targetPlayer = player;
            break;
        }

        if (targetPlayer.LastSoundName == key && !isEnableReplay)
        {
            return;
        }

        targetPlayer.PlayNormal(key, volume, false);
    }

    /// <summary>
    /// Same player choice as PlayBGM, but without the last-key check, so the same key restarts.
    /// </summary>
    public void PlayBGMForce(string key, float volume = 1.0f)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        Adx2Player targetPlayer = m_BGMAudioSources[0];
        foreach (Adx2Player player in m_BGMAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                continue;
            }
            targetPlayer = player;
            break;
        }

        targetPlayer.PlayNormal(key, volume, false);
    }

    /// <summary>
    /// 指定名のBGMが現在再生中なら真を返す
    /// </summary>
    public bool IsPlayBGMbyName(string key)
    {
        // Only reports true while a player is actually playing; a stopped player whose last name
        // matches does not count.
        if (string.IsNullOrEmpty(key)) { return false; }

        foreach (Adx2Player player in m_BGMAudioSources)
        {
            if (player.IsPlaying() == true && player.LastSoundName == key)
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region SE
    /// <summary>
    /// Uses the main camera position. This throws if no camera is tagged MainCamera.
    /// </summary>
    public void PlaySE(string key, float volume = 1.0f, float pitch = 1.0f)
    {
        PlaySE(key, volume, pitch, Camera.main.transform.position);
    }

    public void PlaySE(string key, float volume, float pitch, Vector3 pos)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        // Drops a repeat of the key that was just played in this frame, so several callers
        // reacting to one event produce one sound.
        if (m_LastPlayKeySameFrame == key)
        {
            return;
        }

        m_LastPlayKeySameFrame = key;

        // Falls back to channel 0 when all CHANNEL_MAX players are busy, so that channel is reused
        // for the new sound.
        Adx2Player targetPlayer = m_SEAudioSources[0];
        foreach (Adx2Player player in m_SEAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                continue;
            }
            targetPlayer = player;
            break;
        }

        // Sets localPosition relative to m_SETransform, while the voice overloads set the world
        // position.
        targetPlayer.transform.localPosition = pos;
        targetPlayer.pitch = pitch;
        targetPlayer.PlayNormal(key, volume, false);
    }

    /// <summary>
    /// 指定名のSEが現在再生中なら真を返す
    /// </summary>
    public bool IsPlaySEbyName(string key)
    {
        if (string.IsNullOrEmpty(key)) { return false; }

        foreach (Adx2Player player in m_SEAudioSources)
        {
            if (player.IsPlaying() == true && player.LastSoundName == key)
            {
                return true;
            }
        }

        return false;
    }

    //再生終了待ちが不要なのでPlaySEの再生を止める
    public void StopSE(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        //現在再生している中から
        foreach (Adx2Player player in m_SEAudioSources)
        {
            //指定のキーで再生中のプレイヤーがあれば
            if ((player.LastSoundName == key) && (player.IsPlaying()))
            {
                m_BaseDebug.Log(player.name + ":STOP");
                player.Stop();
                break;
            }
        }
    }


    /// <summary>
    /// type indexes COMMON_SE_KEY directly. Anything outside 0 to COMMON_SE_MAXNUM - 1 is ignored,
    /// and the sound plays at Vector3.zero with volume and pitch 1.
    /// </summary>
    public void PlayCommonSE(int type)
    {
        if (type < 0 || type >= COMMON_SE_MAXNUM)
        {
            return;
        }
        PlaySE(COMMON_SE_KEY[type], 1.0f, 1.0f, Vector3.zero);
    }
    #endregion

    #region VOICE

    public void PlayVoice(string key, float volume = 1.0f, float pitch = 1.0f)
    {
        PlayVoice(key, volume, pitch, Camera.main.transform.position);
    }

    public void PlayVoice(string key, float volume, float pitch, Vector3 pos)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        // m_LastPlayKeySameFrame is written only by PlaySE, so voice volume is halved only when
        // the same key already went through PlaySE in this frame. For example, 1.0 becomes 0.5.
        if (m_LastPlayKeySameFrame == key)
        {
            volume /= 2;
        }

        Adx2Player targetPlayer = m_VoiceAudioSources[0];
        foreach (Adx2Player player in m_VoiceAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                continue;
            }
            targetPlayer = player;
            break;
        }

        // The voice pool has one player, so a new voice replaces any voice already playing.
        targetPlayer.transform.position = pos;
        targetPlayer.pitch = pitch;
        targetPlayer.PlayNormal(key, volume, false);
    }

    public void PlayVoice(string sourceName, string key, float volume, float pitch)
    {
        PlayVoice(sourceName, key, volume, pitch, Camera.main.transform.position);
    }
    public void PlayVoice(string sourceName, string key, float volume, float pitch, Vector3 pos)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        if (m_LastPlayKeySameFrame == key)
        {
            volume /= 2;
        }

        Adx2Player targetPlayer = m_VoiceAudioSources[0];
        foreach (Adx2Player player in m_VoiceAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                continue;
            }
            targetPlayer = player;
            break;
        }

        targetPlayer.transform.position = pos;
        targetPlayer.pitch = pitch;

        // PlayFast names the bank by sourceName, unlike PlayNormal in the other overload.
        targetPlayer.PlayFast(sourceName, key, volume, false);
    }

    //ボイス再生終了待ちが不要なのでPlayVoiceでの再生を止める
    public void StopVoice(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        //現在再生している中から
        foreach (Adx2Player player in m_VoiceAudioSources)
        {
            //指定のキーで再生中のプレイヤーがあれば
            if ((player.LastSoundName == key) && (player.IsPlaying()))
            {
                player.Stop();
                break;
            }
        }

    }

    #endregion
    #endregion

    #region Sub Volume

    /// <summary>
    /// Stops any running fade first so the coroutine cannot overwrite the reset value on its next
    /// frame.
    /// </summary>
    public void ResetSubVolume(Adx2Const.CATEGORY category)
    {
        if (m_FadeCoroutine != null)
        {
            StopCoroutine(m_FadeCoroutine);
            m_FadeCoroutine = null;
        }

        int categoryIndex = (int)category;
        m_SubVolume[categoryIndex] = 1f;

        SA.m_Adx2Manager.SetCategoryVolume(category, m_MainVolume[categoryIndex] * m_SubVolume[categoryIndex]);
    }

    /// <summary>
    /// Resets all three sub volumes without touching m_FadeCoroutine.
    /// </summary>
    public void ResetSubVolume()
    {
        for (int i = 0; i < 3; i++)
        {
            int categoryIndex = i;
            m_SubVolume[categoryIndex] = 1;

            SA.m_Adx2Manager.SetCategoryVolume((Adx2Const.CATEGORY)i, m_MainVolume[categoryIndex] * m_SubVolume[categoryIndex]);
        }
    }

    /// <summary>
    /// Replaces any fade already running, whatever its category. The new fade starts from the sub
    /// volume left by the stopped one.
    /// </summary>
    public void SetFadeCategoryVolume(Adx2Const.CATEGORY category, float targetVolume, float time = 0.5f)
    {
        if (m_FadeCoroutine != null)
        {
            StopCoroutine(m_FadeCoroutine);
            m_FadeCoroutine = null;
        }
        m_FadeCoroutine = StartCoroutine(FadeCategoryVolume(category, targetVolume, time));
    }

    private IEnumerator FadeCategoryVolume(Adx2Const.CATEGORY category, float endVolume, float time)
    {
        int categoryIndex = (int)category;
        var startVolume = m_SubVolume[categoryIndex];

        // This is the rate per second. Fading from 1 to 0 over 0.5 seconds gives -2, so a 1/60 s
        // frame lowers the volume by about 0.033.
        float subVolumePerSec = (endVolume - startVolume) / time;

        // The bounds keep each step between the start and end values, so a long frame cannot
        // overshoot the target.
        float minVolume, maxVolume;
        if (startVolume < endVolume)
        {
            minVolume = startVolume;
            maxVolume = endVolume;
        }
        else
        {
            minVolume = endVolume;
            maxVolume = startVolume;
        }

        float elapsedTime = 0f;
        // When time is 0 or less the loop is skipped, and the end value below is applied at once.
        while (elapsedTime < time)
        {
            m_SubVolume[categoryIndex] = Mathf.Clamp(m_SubVolume[categoryIndex] + subVolumePerSec * Time.deltaTime, minVolume, maxVolume);
            SA.m_Adx2Manager.SetCategoryVolume(category, m_MainVolume[categoryIndex] * m_SubVolume[categoryIndex]);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Frame steps and clamping may stop short of the target, so the exact end volume is
        // written last.
        m_SubVolume[categoryIndex] = endVolume;
        SA.m_Adx2Manager.SetCategoryVolume(category, m_MainVolume[categoryIndex] * m_SubVolume[categoryIndex]);
    }
    #endregion Sub Volume

    #region 現在何か再生中か
    /// <summary>
    /// These ask the manager per category instead of checking the player pools here.
    /// </summary>
    public bool IsPlayingAnyBGM()
    {
        return SA.m_Adx2Manager.IsPlaying(Adx2Const.CATEGORY.BGM);
    }
    public bool IsPlayingAnySE()
    {
        return SA.m_Adx2Manager.IsPlaying(Adx2Const.CATEGORY.SE);
    }
    public bool IsPlayingAnyVoice()
    {
        return SA.m_Adx2Manager.IsPlaying(Adx2Const.CATEGORY.VOICE);
    }
    #endregion

    /// <summary>
    /// Stops through the manager by category and key, not through one of the pooled players.
    /// </summary>
    public void StopSound(Adx2Const.CATEGORY category, string key)
    {
        SA.m_Adx2Manager.Stop(category, key);
    }

    public void StopAllBGM()
    {
        foreach (Adx2Player player in m_BGMAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                player.Stop();
            }
        }
        // Clearing LastSoundName lets a later PlayBGM with the same key play instead of being
        // skipped.
        foreach (Adx2Player player in m_BGMAudioSources)
        {
            player.LastSoundName = string.Empty;
        }
    }
    /// <summary>
    /// Unlike StopAllBGM, this leaves LastSoundName as it is.
    /// </summary>
    public void StopAllSE()
    {
        foreach (Adx2Player player in m_SEAudioSources)
        {
            if (player.IsPlaying() == true)
            {
                player.Stop();
            }
        }
    }
    public void StopAllVoice()
    {
        foreach (Adx2Player player in m_VoiceAudioSources)
        {
            player.Stop();
        }
    }

    #region 遅延ボイス再生

    /// <summary>
    /// 遅延Voice共通部分
    /// </summary>
    public IEnumerator PlayVoiceDelay(float delayTime, string key)
    {
        //以下に遅延されて使われる処理を記述                
        yield return new WaitForSeconds(delayTime);

        // Goes through SA.m_SoundManagerCtrl, so the coroutine must be started by a MonoBehaviour
        // with StartCoroutine to run.
        SA.m_SoundManagerCtrl.PlayVoice(key, 1.0f, 1.0f);
    }
    /// <summary>
    /// 遅延Voice共通部分（SourceName指定バージョン）
    /// </summary>
    public IEnumerator PlayVoiceDelay(float delayTime, string sourceName, string key)
    {
        //以下に遅延されて使われる処理を記述                
        yield return new WaitForSeconds(delayTime);

        // Any voice still playing when the delay ends is stopped before the new one.
        if (IsPlayingAnyVoice())	// 別キャラが発声中なら強制終了
        {
            StopAllVoice();
        }

        // If the bank is not loaded, the coroutine ends after stopping voices, so the delayed
        // voice is silently dropped.
        if (!SA.m_Adx2Manager.IsLoadSoundData(Adx2Const.CATEGORY.VOICE, sourceName))
        {
            yield break;
        }

        SA.m_SoundManagerCtrl.PlayVoice(sourceName, key, 1.0f, 1.0f);
    }
    #endregion

    #region データ制御
    public void DeleteFile(string path)
    {
        SA.m_Adx2Manager.DeleteFile(path);
    }
    #endregion

    /// <summary>
    /// Read by PlayCommonSE using the COMMON_SE_* values as indices, so the order must match those
    /// constants and the length must equal COMMON_SE_MAXNUM (14). Some keys appear twice, so
    /// different types can play the same sound.
    /// </summary>
    private static string[] COMMON_SE_KEY = new string[]
    {
    // UIタップ
    "se025", //決定
    "se031", //caseEnd		//キャンセル
    "se027", //caseCancel	//エラー
    "se028", //caseBasic		//カーソル
    "se029", //caseBasicLong	//ページ送りなど
    "se030", //caseMenu		//開く
    "se031", //caseEnd		//閉じる
    //スライドや下に降ってくるやつ
    "se058", //リストスクロール
    "se061", //タブ切り替え　ヘッダーのキャラアイコンをタップした時も含める
    "se062", //シリーズ切り替え（ページ送りに変更）タブェッタ		
    "se030", //汎用ダイアログ	SE034
    "se065", //花びら演出		SE042
    "se066", //タップ・反応　顔タップ	
    "se067", //タップ・反応　その他

    };
}
