// The start: a player's session on the engine stand-in. It builds the base scene, plays a little
// there, flies a mission that ends with the plane lost, and comes back to the base. It prints the
// texts that a player would see as they appear and change. Built with -p:Android=true it is a
// phone's session: the base shows the cross-promotion and the player flies by the on-screen joystick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class Program
{
    static readonly Dictionary<TextMesh, string> shown = new Dictionary<TextMesh, string>();

    /// <summary>Runs frames and prints each text that shows up or changes on an active object.</summary>
    static void Play(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            Engine.Frame(1f / 30f);
            foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
            {
                string text = tm.GetComponent<Renderer>().enabled ? tm.text.Trim().Replace("\n", " / ") : "";
                if (text.Length > 0 && (!shown.TryGetValue(tm, out string old) || old != text))
                    Console.WriteLine("  [" + tm.name + "] " + text);
                shown[tm] = text;
            }
        }
    }

    static string Size(GameObject image)
    {
        Texture t = image.GetComponent<Renderer>().material.mainTexture;
        return image.activeSelf && t != null ? t.width + "x" + t.height : "none";
    }

    static void Click(GameObject button, string what)
    {
        Console.WriteLine("> " + what);
        button.SendMessage("Click");
    }

    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "flight-example");
        ObscuredPrefs.DeleteAll();
        ObscuredPrefs.SetInt("TutorialStep", (int)eTutorial.Finished);
        if (Platform.mobile) ObscuredPrefs.SetInt("Check_flyJoystick", 1);
        Player.finishedMissions = 4;
        Player.AddFuel(2500);
        PlayerPlane[] hangar = Scenes.Hangar(2);
        hangar[1].hp = 60;

        Console.WriteLine("== Base");
        Managers managers = Scenes.Persistent();
        BaseScene b = Scenes.Base();
        Play(5);
        Click(b.boxButtons[0], "OK");
        Play(1);
        if (b.gameAdButton.activeSelf)
        {
            Click(b.gameAdButton, "the game ad");
            Play(1);
            Console.WriteLine("  logo " + Size(b.gameAdLogo) + ", screenshot " + Size(b.gameAdScreenshot));
            b.gameAdWindow.GetComponentsInChildren<MUI_click_Message>().First(c => c.closeWindow == b.gameAdWindow).SendMessage("Click");
        }
        Click(b.videoButton, "the video reward button");
        Play(0.5f);
        Click(b.confirmButton, "Watch");
        Play(0.5f);
        Console.WriteLine("  gold: " + Player.gold);
        Click(b.confirmClose, "Close");
        Play(0.5f);
        MessageBox.ShowGoldInApp();
        Play(0.5f);
        Click(b.boxButtons[4], "Buy 100 gold (the store answers unpaid)");
        Play(1);
        Console.WriteLine("  gold: " + Player.gold);
        Click(b.boxButtons[1], "Close");
        b.briefingMenu.SetActive(true);
        Play(1);
        Click(b.boxButtons[0], "OK");
        Play(1);

        Console.WriteLine("== Flight");
        FlightScene f = Scenes.Flight();
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Play(4);
        Console.WriteLine("> aim and fire for two seconds, launch a rocket, afterburner");
        Input.SetKey("mouse 1", true);
        Input.SetKey("mouse 0", true);
        Input.SetKey("f", true);
        Input.SetKey("r", true);
        Input.SetKey("left shift", true);
        Play(2);
        Input.SetKey("mouse 0", false);
        Input.SetKey("mouse 1", false);
        Input.SetKey("f", false);
        Input.SetKey("r", false);
        Input.SetKey("left shift", false);
        Console.WriteLine("  plane at " + f.planes[0].transform.position + ", gun temperature " + f.planes[0].cannon.GetTemperature().ToString("F2"));
        Console.WriteLine("> the plane is shot down");
        f.planes[0].GetComponent<Hull>().hp = 0;
        Play(8);

        Console.WriteLine("== Base, after the mission (scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ")");
        Scenes.Base();
        Play(5);
        Console.WriteLine("  damaged planes: " + Mechanic.GetDamagedPlanesCount() + ", experience: " + Player.exp);
    }
}
