using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Starts the example's scene on clean or kept progress and plays it through the example's input lines.</summary>
public class Play
{
    public const string Slide = "drag -0.5 0.5 -1.5 0.5";
    public const string SlideBack = "drag -1.5 0.5 -0.5 0.5";
    public static readonly string[] Win = { Slide, "drag -1.5 -1.5 -1.5 -0.5" };
    public static readonly string[] Lose = { Slide, SlideBack, Slide, SlideBack, Slide, SlideBack, Slide };

    public readonly Host host;
    readonly StringWriter log = new StringWriter();

    public Play(bool wipe = true, bool bought = false, RuntimePlatform platform = RuntimePlatform.Android)
    {
        Fresh.Restart(wipe);
        Application.platform = platform;
        UM_InAppPurchaseManager.Client.SetPurchased(GameData.REMOVE_AD_ID, bought);
        Console.SetOut(log);
        host = new Host();
    }

    /// <summary>Feeds the lines and returns the screen after them.</summary>
    public string Do(params string[] lines)
    {
        foreach (string line in lines)
            host.Do(line);
        return host.Screen();
    }

    /// <summary>What the stand-ins and the game printed since the last call.</summary>
    public string Log()
    {
        string text = log.ToString();
        log.GetStringBuilder().Clear();
        return text;
    }

    public static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }

    public static bool CanPress(string path) { return Host.Find(path) != null && Get<Selectable>(path).IsInteractable(); }
}
