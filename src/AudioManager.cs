using UnityEngine;

/// <summary>
/// The game's sound, kept across scenes: one-shot effects and the looping spray follow
/// Settings.isSoundOpen, the looping music Settings.isMusicOpen. Clips load from Resources/Sound.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public enum AUDIO_TYPE
    {
        UI_ach,
        UI_cash,
        UI_enter,
        UI_gold,
        UI_ground,
        UI_lose,
        UI_pity,
        UI_pull,
        UI_splash,
        UI_success,
        UI_unlock,
        UI_upgrade,
        UI_win
    }

    private static AudioManager _instance = null;

    public static AudioManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Uses an AudioManager placed in the scene; otherwise creates one that survives
                // scene loads.
                _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (_instance == null)
                {
                    GameObject go = new GameObject("_AudioManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AudioManager>();
                }
            }
            return _instance;
        }
    }

    private AudioSource soundSource;
    private AudioSource bgmSource;
    private AudioSource spraySource;

    void Awake()
    {
        // The first one (placed in the loading scene) serves the whole run; the copy placed by a
        // later loading scene goes at once.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        soundSource = gameObject.AddComponent<AudioSource>();
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.clip = Resources.Load<AudioClip>("Sound/bgm");
        bgmSource.loop = true;
        spraySource = gameObject.AddComponent<AudioSource>();
        spraySource.clip = Resources.Load<AudioClip>("Sound/spray");
        spraySource.loop = true;
    }

    void Start()
    {
        PlayBgm();
    }

    public void play(AUDIO_TYPE type)
    {
        if (Settings.isSoundOpen)
        {
            soundSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + type));
        }
    }

    public void PlayBgm()
    {
        if (Settings.isMusicOpen && !bgmSource.isPlaying)
        {
            bgmSource.Play();
        }
    }

    public void stopBGM()
    {
        bgmSource.Stop();
    }

    public void stopSound()
    {
        soundSource.Stop();
        spraySource.Stop();
    }

    // Called every frame while under water: starts the loop only once.
    public void playSpray()
    {
        if (Settings.isSoundOpen && !spraySource.isPlaying)
        {
            spraySource.Play();
        }
    }

    public void stopSpray()
    {
        spraySource.Stop();
    }
}
