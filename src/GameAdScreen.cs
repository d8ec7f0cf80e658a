/*
 * Cross-promotes another game. When the config has a logo entry and a bundle ID for the current
 * store, and that app is not installed, a main-menu button with the config title and a downloaded
 * icon appears. The ad window shows a logo, a description and rotating screenshots. Start
 * registers for config downloads and retries setup on each download until it succeeds, and
 * Initialize spawns a CheckAppInstalled object whose callback starts the ad. Textures go through a
 * static cache: GetTexture returns a cached texture or starts a download and returns null, and
 * Update polls until each one arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cache entry keyed by file name; the texture stays null while downloading or after a failed
/// download.
/// </summary>
public class OfferTextureCache
{
    public Texture  iconTexture = null;
    public string   iconFile = string.Empty;

    public OfferTextureCache()
    {
    }
    public OfferTextureCache(string file, Texture texture)
    {
        this.iconFile = file;
        this.iconTexture = texture;
    }
}

public class GameAdScreen : MonoBehaviour
{
    public GameObject   mainMenuGameAdButton;
    public TextMesh     mainMenuGameAdButtonText;

    public GameObject   windowGameAd;

    public GameObject   logoTex;
    public TextMesh     description;
    public GameObject   screenshotTex;
    public float        screenshotShowTime;

    /// <summary>
    /// Static, so entries outlive this component. An entry is added as soon as its download starts,
    /// so a file is requested only once, and a failed file keeps a null texture and is not
    /// requested again.
    /// </summary>
    protected static List<OfferTextureCache> textureCache = new List<OfferTextureCache>();

    protected bool  configPulseIcon = false;
    protected bool  configPulseTitle = false;
    protected bool  initialized = false;

    void Awake()
    {
        // The button stays hidden until Update has the icon texture.
        mainMenuGameAdButton.gameObject.SetActive(false);
        mainMenuGameAdButtonText.gameObject.SetActive(false);
    }

    void Start()
    {
        // Registered before the first Initialize, so a config that arrives later can still start
        // the ad; OnDestroy unregisters.
        GameConfig.RegisterConfigValuesDownloadedCallback(OnGameConfigUpdated);
        initialized = Initialize();
    }

    void OnDestroy()
    {
        GameConfig.UnregisterConfigValuesDownloadedCallback(OnGameConfigUpdated);
    }

    void OnGameConfigUpdated()
    {
        if (!initialized)
        {
            initialized = Initialize();
        }
    }

    protected bool    checkingInstalled = false;
    protected bool    gameIsInstalled = false;
    protected bool    gameAdStarted = false;
    
    protected string configTitleText = string.Empty;
    protected string configIconFile = string.Empty;

    protected string configLogoFile = string.Empty;

    protected string configDescrText = string.Empty;
    protected float  lastShowScreenshotTime = 0;

    protected int    currScreenshotIndex = 0;
    protected string[] configScreenFiles = new string[0];

    protected string configBundleID = string.Empty;
    protected string configInstallLink = string.Empty;

    /// <summary>
    /// Uses the GameAd_Android_ prefix when its Logo key exists, else GameAd_. It fails without a
    /// Logo key, when a required gyroscope or accelerometer is missing, or with an empty bundle ID.
    /// On stores other than the three listed, the bundle ID keeps its previous value, which is
    /// empty on the first read.
    /// </summary>
    private bool ReadConfig()
    {
        string prefix = "GameAd_";
        
        prefix += "Android_";

        if (!GameConfig.HaveConfigValue(prefix + "Logo"))
        {
            prefix = "GameAd_";
        }

        if (!GameConfig.HaveConfigValue(prefix + "Logo")) return false;

        // An empty text for the current language falls back to the EN key.
        configTitleText = GameConfig.GetConfigValue(prefix + "Title_" + Trl.GetLanguage());
        if (configTitleText.Length == 0)
        {
            configTitleText = GameConfig.GetConfigValue(prefix + "Title_EN");
        }
        // Turns the literal two-character sequence backslash n from the config into real line
        // breaks.
        configTitleText = configTitleText.Replace("\\n", "\n");

        configIconFile = GameConfig.GetConfigValue(prefix + "Icon");

        configDescrText = GameConfig.GetConfigValue(prefix + "Descr_" + Trl.GetLanguage());
        if (configDescrText.Length == 0)
        {
            configDescrText = GameConfig.GetConfigValue(prefix + "Descr_EN");
        }
        configDescrText = configDescrText.Replace("\\n", "\n");

        configLogoFile = GameConfig.GetConfigValue(prefix + "Logo");

        configScreenFiles = GameConfig.GetConfigValues(prefix + "Screen");
        
        configPulseIcon = GameConfig.GetConfigValueAsBool(prefix + "PulseIcon");
        configPulseTitle = GameConfig.GetConfigValueAsBool(prefix + "PulseTitle");

        if (Platform.google)
        {
            configBundleID = GameConfig.GetConfigValue(prefix + "GoogleBundleID");
            configInstallLink = GameConfig.GetConfigValue(prefix + "GoogleLink");
        }
        else if (Platform.amazonAppstore)
        {
            configBundleID = GameConfig.GetConfigValue(prefix + "AmazonAppstoreBundleID");
            configInstallLink = GameConfig.GetConfigValue(prefix + "AmazonAppstoreLink");
        }
        else if (Platform.amazonUnderground)
        {
            configBundleID = GameConfig.GetConfigValue(prefix + "AmazonUndergroundBundleID");
            configInstallLink = GameConfig.GetConfigValue(prefix + "AmazonUndergroundLink");
        }

        // gyroscope require
        bool gyroscopeRequired = GameConfig.GetConfigValueAsBool(prefix + "GyroRequired");
        if (gyroscopeRequired)
        {
            if (!SystemInfo.supportsGyroscope || !SystemInfo.supportsAccelerometer)
            {
                return false;
            }
        }

        if (configBundleID.Length == 0)
        {
            return false;
        }

        return true;
    }

    private bool Initialize()
    {
        if (!ReadConfig()) return false;

        checkingInstalled = true;

        // CheckAppInstalled checks in its own Start, calls the callback and destroys itself. Only
        // Android builds can report an installed app, so elsewhere the ad always starts.
        GameObject go = new GameObject();
        go.name = "CheckAppInstalled " + configBundleID;

        CheckAppInstalled checkInstalled = go.AddComponent<CheckAppInstalled>();
        checkInstalled.bundleID = configBundleID;
        checkInstalled.resultCallback = OnCheckAppInstalledResult;

        return true;
    }

    protected void OnCheckAppInstalledResult(CheckAppInstalled check)
    {
        checkingInstalled = false;
        gameIsInstalled = check.isInstalled;
        // An installed game gets no ad, and nothing retries later because initialized is already
        // true.
        if (gameIsInstalled) return;

        StartGameAd();
    }

    private void StartGameAd()
    {
        gameAdStarted = true;

        windowGameAd.SetActive(true);

        description.text = configDescrText;
        // SendMessage without options requires a receiver, so Unity logs an error if nothing on
        // the object handles TextChanged.
        description.gameObject.SendMessage("TextChanged");

        windowGameAd.SetActive(false);


        // Hidden so that Update treats them as not yet loaded and shows them once their textures
        // arrive.
        logoTex.gameObject.SetActive(false);
        screenshotTex.gameObject.SetActive(false);


        // Starts the icon and logo downloads; results arrive only through the cache that Update
        // polls.
        GetTexture(configIconFile);
        GetTexture(configLogoFile);
    }

    /// <summary>
    /// File names match case-insensitively; null means the texture is still downloading or its
    /// download failed.
    /// </summary>
    private Texture GetTexture(string file)
    {
        for (int i = 0; i < textureCache.Count; ++i)
        {
            if (string.Equals(file, textureCache[i].iconFile, System.StringComparison.OrdinalIgnoreCase))
            {
                return textureCache[i].iconTexture; // texture
            }
        }

        StartCoroutine(StartDownloadingTexture(file));
        return null;
    }

    private IEnumerator StartDownloadingTexture(string file)
    {
        // The entry is added before any yield, so calls in the same frame find it and start no
        // second download.
        textureCache.Add(new OfferTextureCache());
        int iconIndex = textureCache.Count - 1;
        textureCache[iconIndex].iconFile = file;

        // Without a config instance the entry stays with a null texture.
        if (!GameConfig.instance) yield break;

        Debug.Log("Downloading texture from " + CloudSave_Utils.GetUrlWithSecureProtocol(GameConfig.instance.serverUrl) + "/" + file);

        WWW iconReq = new WWW(CloudSave_Utils.GetWebGLUrlProxy(CloudSave_Utils.GetUrlWithSecureProtocol(GameConfig.instance.serverUrl) + "/" + file));
        yield return iconReq;

        if (!string.IsNullOrEmpty(iconReq.error))
        {
            Debug.Log("Downloading texture " + GameConfig.instance.serverUrl + "/" + file + " failed");
            yield break;
        }

        Debug.Log("Texture " + GameConfig.instance.serverUrl + "/" + file + " downloaded");

        // The stored index stays valid because cache entries are only ever appended.
        textureCache[iconIndex].iconTexture = iconReq.texture;
    }

    protected bool screensDownloading = false;

    /// <summary>
    /// activeSelf of each element doubles as a "loaded and shown" flag, so each element is filled
    /// once, on the first frame its texture is cached.
    /// </summary>
    void Update()
    {
        if (!gameAdStarted) return;

        if (!mainMenuGameAdButton.activeSelf)
        {
            Texture iconTex = GetTexture(configIconFile);
            if (iconTex)
            {
                mainMenuGameAdButtonText.gameObject.SetActive(true);

                mainMenuGameAdButtonText.text = configTitleText;
                mainMenuGameAdButtonText.gameObject.SendMessage("TextChanged");

                mainMenuGameAdButton.gameObject.SetActive(true);

                Renderer rend = mainMenuGameAdButton.gameObject.GetComponent<Renderer>();
                rend.material.mainTexture = iconTex;
                

                // The pulse component is found by type name, and config turns its effect on or off
                // separately for the title and the icon.
                MonoBehaviour mono = (MonoBehaviour)mainMenuGameAdButtonText.GetComponent("MUI_effect_Pulse");
                if (mono)
                {
                    mono.enabled = configPulseTitle;
                }

                mono = (MonoBehaviour)mainMenuGameAdButton.GetComponent("MUI_effect_Pulse");
                if (mono)
                {
                    mono.enabled = configPulseIcon;
                }
            }
        }

        if (!logoTex.gameObject.activeSelf)
        {
            Texture logoTexture = GetTexture(configLogoFile);
            if (logoTexture)
            {
                logoTex.gameObject.SetActive(true);
                Renderer rend = logoTex.gameObject.GetComponent<Renderer>();
                rend.material.mainTexture = logoTexture;

                rend.material.SetTexture("_AlphaTex", logoTexture);
            }
        }


        if (!screenshotTex.gameObject.activeSelf)
        {
            if (configScreenFiles.Length > 0)
            {
                Texture screenTexture = GetTexture(configScreenFiles[0]);
                if (screenTexture)
                {
                    screenshotTex.gameObject.SetActive(true);
                    screenshotTex.gameObject.GetComponent<Renderer>().material.mainTexture = screenTexture;
                    currScreenshotIndex = 0;
                }
            }
        }
        else
        {
            // download screens
            if (windowGameAd.activeSelf)
            {
                // The remaining screenshots are requested once, the first time the ad window is
                // open after the first screenshot is shown.
                if (!screensDownloading)
                {
                    screensDownloading = true;
                    for (int i = 0; i < configScreenFiles.Length; ++i)
                        GetTexture(configScreenFiles[i]);
                }
                
                // The rotation timer starts when the window is first seen open and is reset to
                // zero when it closes, so each opening waits a full interval.
                if (lastShowScreenshotTime == 0)
                {
                    lastShowScreenshotTime = Time.time;
                }

                if (Time.time - lastShowScreenshotTime > screenshotShowTime && configScreenFiles.Length > 0)
                {
                    // Wraps around the list: with 3 screenshots, index 2 moves to 0. If the next
                    // texture is not cached yet, this is retried every frame without advancing.
                    int num = (currScreenshotIndex + 1) % configScreenFiles.Length;
                    
                    Texture screenTexture = GetTexture(configScreenFiles[num]);
                    if (screenTexture)
                    {
                        screenshotTex.gameObject.GetComponent<Renderer>().material.mainTexture = screenTexture;
                        currScreenshotIndex = num;
                        lastShowScreenshotTime = Time.time;
                    }
                }
            }
            else
            {
                lastShowScreenshotTime = 0;
            }
        }
    }

    void OnGameAdInstall()
    {
        OpenUrl.Open(configInstallLink, configBundleID);
    }

    void OnGameAdNextScreenshot()
    {
        // Only while the timer runs; moving it back by one interval makes the next Update advance
        // to the next screenshot.
        if (lastShowScreenshotTime > 0)
        {
            lastShowScreenshotTime = Time.time - screenshotShowTime;
        }
    }
}
