using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The application object, kept across scenes: it runs coroutines for classes that are not
/// MonoBehaviours, plays sound and music, pumps the archive downloads every frame and changes
/// scenes behind the loading transition. Everything is reached statically through the one instance.
/// </summary>
public class App : MonoBehaviour
{
    public const string appVersion = "1.0.0";
    public const string defaultLanguage = "en";

    private static App instance = null;

    private AudioSource musicSource;
    private AudioSource soundSource;

    /// <summary>
    /// Set while a scene change leads straight into a given page, so the loading icon and the home
    /// music stay off; the page that is opened clears it.
    /// </summary>
    public static bool ChangingUI = false;

    public static string userAgent { get { return "GameClient/" + appVersion; } }

    /// <summary>
    /// The folder name under "localization/"; the stored preference when there is one.
    /// </summary>
    public static string language {
        get { return string.IsNullOrEmpty(Preferences.language) ? defaultLanguage : Preferences.language; }
    }

    public static float bgmVolume {
        get { return Preferences.bgmVolume; }
        set {
            Preferences.bgmVolume = value;
            instance.musicSource.volume = value;
        }
    }

    public static float soundVolume {
        get { return Preferences.soundVolume; }
        set { Preferences.soundVolume = value; }
    }

    void Awake()
    {
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.volume = Preferences.bgmVolume;
        soundSource = gameObject.AddComponent<AudioSource>();
    }

    void OnDestroy()
    {
        if (instance == this) {
            instance = null;
        }
    }

    void Update()
    {
        Singleton<ArchiveProvider>.instance.update();
    }

    // sound
    public static void playSound(AudioClip clip)
    {
        if (clip != null) {
            instance.soundSource.PlayOneShot(clip, soundVolume);
        }
    }

    public static void stopSound()
    {
        instance.soundSource.Stop();
    }

    public static void playMusic(AudioClip clip)
    {
        if (clip == null) {
            return;
        }
        instance.musicSource.clip = clip;
        instance.musicSource.volume = bgmVolume;
        instance.musicSource.Play();
    }

    /// <summary>
    /// Whether the named track is the one playing now.
    /// </summary>
    public static bool CheckMusic(string name)
    {
        var source = instance.musicSource;
        return source.isPlaying && source.clip != null && source.clip.name == name;
    }

    // coroutines
    public static Coroutine startCoroutine(IEnumerator routine)
    {
        return instance.StartCoroutine(routine);
    }

    public static void stopCoroutine(IEnumerator routine)
    {
        instance.StopCoroutine(routine);
    }

    public static CancelableCoroutine startCancelableCoroutine(IEnumerator routine, Action<bool> leaveCallback)
    {
        return new CancelableCoroutine(routine, leaveCallback).start(instance);
    }

    public static void runAtNextFrame(Action action)
    {
        startCoroutine(Util.runAtNextFrame(action));
    }

    public static void runAtEndOfFrame(Action action)
    {
        startCoroutine(Util.runAtEndOfFrame(action));
    }

    // scenes
    /// <summary>
    /// Fades out, loads the scene, runs onLoadFinish (the scene's preload) to its end, then fades in
    /// and calls onLoaded.
    /// </summary>
    public static void changeScene(string name, Action onLoaded = null, Func<IEnumerator> onLoadFinish = null)
    {
        startCoroutine(instance.loadScene(name, false, onLoaded, onLoadFinish));
    }

    /// <summary>
    /// As changeScene, but the scene is added to the current one.
    /// </summary>
    public static void addScene(string name, Action onLoaded = null, Func<IEnumerator> onLoadFinish = null)
    {
        startCoroutine(instance.loadScene(name, true, onLoaded, onLoadFinish));
    }

    /// <summary>
    /// Changes scene and then opens a page through onLoaded.
    /// </summary>
    public static void changeSceneUI(string name, Action onLoaded)
    {
        ChangingUI = true;
        changeScene(name, onLoaded);
    }

    private IEnumerator loadScene(string name, bool additive, Action onLoaded, Func<IEnumerator> onLoadFinish)
    {
        var faded = false;
        LoadingTransition.StartTransition(() => faded = true);
        while (!faded) {
            yield return null;
        }
        yield return additive ? Application.LoadLevelAdditiveAsync(name) : Application.LoadLevelAsync(name);
        if (onLoadFinish != null) {
            yield return StartCoroutine(onLoadFinish());
        }
        LoadingTransition.EndTransition(onLoaded);
    }

    public static void returnToLogin()
    {
        ChangingUI = false;
        instance.musicSource.Stop();
        ServerProxy.logout();
        changeScene("Login");
    }

    public static void cleanupMemory(bool collect)
    {
        Resources.UnloadUnusedAssets();
        if (collect) {
            GC.Collect();
        }
    }
}
