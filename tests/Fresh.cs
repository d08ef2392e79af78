using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new process, as far as the game can tell: no scene, no subscribers, no singletons, saved progress kept or wiped.</summary>
public static class Fresh
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");

    public static void Restart(bool wipeProgress)
    {
        PlayerLoop.Unload();
        foreach (Type type in new[] { typeof(GameController), typeof(GameData), typeof(Localization), typeof(EasyTouch),
                     typeof(GoogleMobileAd), typeof(UM_InAppPurchaseManager), typeof(UM_GameServiceManager) })
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type)
                    field.SetValue(null, null);
        if (wipeProgress)
            File.Delete(prefs);
        PlayerPrefs.FilePath = prefs;
    }
}
