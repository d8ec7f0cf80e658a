using System;
using System.IO;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new start of the game for each test: no objects, a fresh save, the player's state cleared, an
/// unpaid Linux standalone on either build unless the test sets its platform.
/// </summary>
public static class Game
{
    public static void New(eTutorial tutorial = eTutorial.Finished, int finishedMissions = 0)
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "flight-tests", Guid.NewGuid().ToString("N"));
        Restart();
        ObscuredPrefs.SetInt("TutorialStep", (int)tutorial);
        UnityEngine.Random.InitState(1);
        Player.finishedMissions = finishedMissions;
        Player.planes.Clear();
        Player.pilots.Clear();
        Player.gold = Player.fuel = Player.exp = Player.nation = 0;
        Player.inAppPurchases.Clear();
        Player.usedFreeBonusItems.Clear();
        PlayerPlanes.currentPlane = null;
        Premium.boosterEnd = new DateTime[(int)eBooster.N];
        Premium.tokens = new int[(int)eToken.N];
        CloudSave_UserSession.add_sku_items = string.Empty;
        Billing.AppStore.Reset();
        Advertisement.notReady.Clear();
        Advertisement.shown.Clear();
        Advertisement.result = ShowResult.Finished;
        Platform.google = Platform.steam = Platform.paidGame = Platform.mobile = false;
        Platform.useIAP = Platform.linuxStandalone = true;
        AndroidPhone.installedPackages.Clear();
        Radio.Stop();
        Message.Hide();
        Static(typeof(Mechanic), "missionFinished", false);
        Clear(typeof(GameAdScreen), "textureCache");
        Clear(typeof(GameConfig), "values");
    }

    /// <summary>As a new start of the program: what was not saved is gone.</summary>
    public static void Restart()
    {
        ObscuredPrefs.Restart();
    }

    static void Clear(Type type, string field)
    {
        ((System.Collections.IList)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    public static void Static(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>A server folder of the test's own: the example's images and this config.</summary>
    public static string Server(string config)
    {
        string folder = Path.Combine(Application.persistentDataPath, "server");
        Directory.CreateDirectory(folder);
        foreach (string file in Directory.GetFiles(Scenes.ServerFolder, "*.png")) File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
        File.WriteAllText(Path.Combine(folder, "config.txt"), config);
        return "file://" + folder;
    }

    /// <summary>The text as written, before it was wrapped to its width.</summary>
    public static string Unwrapped(TextMesh tm)
    {
        return tm.text.Replace("\n", " ").Trim();
    }
}
