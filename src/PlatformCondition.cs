/*
 * Decides once, when the object wakes, whether this GameObject belongs on the current build. Each
 * check pairs an inspector flag with Platform properties, and any single match sets show. The
 * object is then activated or deactivated to match, and it is optionally destroyed when hidden.
 */
using UnityEngine;

/// <summary>
/// Show or hide a GameObject depending on the platform and store
/// </summary>
public class PlatformCondition : MonoBehaviour
{
    /// <summary>
    /// When true, an object that ends up hidden is destroyed instead of being left disabled.
    /// </summary>
    public bool destroyIfNotShow = false;

    public bool showIfGoogle = true;
    public bool showIfAmazonUnderground = true;
    public bool showIfAmazonAppstore = true;
    public bool showIfAndroidOtherNoCommerce = true;
    public bool showIfAndroidOtherWithCommerce = true;
    public bool showIfWindowsPhone = true;
    public bool showIfWindowsStore = true;
    public bool showIfWindowsSteam = true;
    public bool showIfWindowsOther = true;
    public bool showIfIOS = true;
    public bool showIfMacOsAppStore = true;
    public bool showIfMacOsSteam = true;
    public bool showIfLinuxSteam = true;

    private void Awake()
    {
        // Starting false means that an object whose platform matches no enabled check is hidden.
        var show = false;

        // Android
        if (showIfGoogle && Platform.google)
        {
            show = true;
        }

        if (showIfAmazonUnderground && Platform.amazonUnderground)
        {
            show = true;
        }

        if (showIfAmazonAppstore && Platform.amazonAppstore)
        {
            show = true;
        }

        // Windows Phone
        if (showIfWindowsPhone && Platform.winPhone)
        {
            show = true;
        }

        // Windows Store
        if (showIfWindowsStore && Platform.winStore)
        {
            show = true;
        }

        // Windows Standalone
        if (showIfWindowsSteam && Platform.winStandalone && Platform.steam)
        {
            show = true;
        }

        // Together with the previous check, this splits Windows standalone builds on
        // Platform.steam, so only one of the two flags can apply.
        if (showIfWindowsOther && Platform.winStandalone && !Platform.steam)
        {
            show = true;
        }

        // iOS
        if (showIfIOS && Platform.iOS)
        {
            show = true;
        }

        // Mac OS X Standalone
        if (showIfMacOsAppStore && Platform.macOsStandalone && !Platform.steam)
        {
            show = true;
        }

        // A Mac standalone build without Steam was already counted as App Store above.
        if (showIfMacOsSteam && Platform.macOsStandalone && Platform.steam)
        {
            show = true;
        }

        // Linux Standalone
        if (showIfLinuxSteam && Platform.linuxStandalone && Platform.steam)
        {
            show = true;
        }

        // Apply
        gameObject.SetActive(show);

        // SetActive has just run, so activeSelf is false exactly when show was false.
        if (!gameObject.activeSelf && destroyIfNotShow)
        {
            Destroy(gameObject);
        }
    }
}
