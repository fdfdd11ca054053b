/*
 * Every static call goes through Instance, which finds or creates the single manager. Awake then
 * builds any missing sources and applies the saved volumes. The volume setters write PlayerPrefs
 * at once and change a live source only when a manager already exists, so a volume set earlier
 * still applies when one wakes.
 */
using UnityEngine;

/// <summary>
/// Plays the game's music on a looping source and its sound effects as one-shots on a second
/// source. Clips load from Resources/Audio by their enum names; the music and effect volumes are
/// kept in PlayerPrefs. The first call creates the manager when the scene holds none.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Each member's name is its clip's file name under Resources/Audio, so renaming a member stops
    /// its clip from loading.
    /// </summary>
    public enum SFXEnum
    {
        GeneralBtnClick,
        PART_SELECT,
        RACE_READY,
        RACE_HOLD,
        RACE_PERFECT,
        RACE_GOOD,
        RACE_FAIL,
        RACE_CAM,
        RACE_GO,
        RACE_3,
        RACE_2,
        RACE_1,
        RACE_0
    }

    public enum BGMEnum
    {
        Main,
        RaceStory,
        RacePvp,
        RaceTa
    }

    private const string BGMVolumeKey = "BGM_VOLUME";
    private const string SFXVolumeKey = "SFX_VOLUME";

    private static AudioManager instance;

    [SerializeField]
    protected AudioSource bgmSource;

    [SerializeField]
    protected AudioSource sfxSource;

    /// <summary>
    /// The scene is searched first, so a placed manager with serialized sources is reused. A
    /// created one runs Awake inside AddComponent and builds its own sources.
    /// </summary>
    protected static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<AudioManager>();
            }

            if (instance == null)
            {
                instance = new GameObject("AudioManager").AddComponent<AudioManager>();
            }

            return instance;
        }
    }

    protected void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Keeps the manager and its child sources across scene loads, so the music carries on.
        DontDestroyOnLoad(this.gameObject);

        if (this.bgmSource == null)
        {
            this.bgmSource = this.createSource("BGM");
        }

        if (this.sfxSource == null)
        {
            this.sfxSource = this.createSource("SFX");
        }

        this.bgmSource.loop = true;
        this.bgmSource.volume = GetBGMVolume();
        this.sfxSource.volume = GetSFXVolume();
    }

    public static void PlaySFX(SFXEnum _sfx)
    {
        Instance.sfxSource.PlayOneShot(loadClip(_sfx.ToString()));
    }

    /// <summary>
    /// Switches the music. The same music keeps playing unless _isRestart starts it over.
    /// </summary>
    public static void ChangeBGM(BGMEnum _bgm, bool _isRestart)
    {
        AudioSource source = Instance.bgmSource;
        AudioClip clip = loadClip(_bgm.ToString());
        // The loaded clip is compared with the current one. A stopped source or a restart request
        // falls through to Play, which starts the clip from the beginning.
        if (source.clip == clip && source.isPlaying && !_isRestart)
        {
            return;
        }

        source.clip = clip;
        source.Play();
    }

    public static float GetBGMVolume()
    {
        return PlayerPrefs.GetFloat(BGMVolumeKey, 1f);
    }

    public static float GetSFXVolume()
    {
        return PlayerPrefs.GetFloat(SFXVolumeKey, 1f);
    }

    public static void SetBGMVolume(float _volume)
    {
        PlayerPrefs.SetFloat(BGMVolumeKey, _volume);
        // Without a manager, only the saved value changes; Awake applies it later.
        if (instance != null)
        {
            instance.bgmSource.volume = _volume;
        }
    }

    public static void SetSFXVolume(float _volume)
    {
        PlayerPrefs.SetFloat(SFXVolumeKey, _volume);
        if (instance != null)
        {
            instance.sfxSource.volume = _volume;
        }
    }

    private static AudioClip loadClip(string _name)
    {
        return Resources.Load<AudioClip>("Audio/" + _name);
    }

    private AudioSource createSource(string _name)
    {
        GameObject sourceObj = new GameObject(_name);
        // With worldPositionStays false, the source sits at the manager's position and lives as
        // long as the manager does.
        sourceObj.transform.SetParent(this.transform, false);
        return sourceObj.AddComponent<AudioSource>();
    }
}
