using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests' one helper: the example's scene on a fresh account and default settings, its
/// commands, its screen and its log.
/// </summary>
public static class Game
{
    private static readonly FieldInfo[] settings = typeof(GameSettings).GetFields();
    private static readonly object[] defaults = settings.Select(f => f.GetValue(null)).ToArray();
    private static StringWriter log = new StringWriter();

    /// <summary>
    /// Rolls of chance fail unless a test sets the chance. seed runs on the fresh server and
    /// settings, before the scene loads.
    /// </summary>
    public static void Start(string launcher = null, Action seed = null)
    {
        for (int i = 0; i < settings.Length; i++)
        {
            settings[i].SetValue(null, defaults[i]);
        }
        GameSettings.ReviveAdChance = GameSettings.SampleAdChance = GameSettings.LikeAdChance = 0;
        GameServer.Reset();
        AdManager.VideoReady = true;
        IAPManager.Instance = new IAPManager();
        CabinHUD.ShowAd = CabinHUD.ShowLikeAd = GameData.CanSample = false;
        seed?.Invoke();

        log = new StringWriter();
        Console.SetOut(log);
        Scene.Build(launcher);
        Host.Run(2);
    }

    /// <summary>
    /// Sets the server account's properties, each given as "path=value" ("blood" and "tokens" are
    /// the balances).
    /// </summary>
    public static void Seed(params string[] pairs)
    {
        GameServer.Update(pairs.Select(p => p.Split('=')[0]).ToList(), pairs.Select(p => int.Parse(p.Split('=')[1])).ToList(), 0, 0, false, out _, out _);
    }

    /// <summary>
    /// Runs the commands and gives back what they printed.
    /// </summary>
    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
        {
            Scene.Execute(command, output.WriteLine);
        }
        return output.ToString();
    }

    public static string Screen
    {
        get { return Scene.Show(); }
    }

    public static string Log
    {
        get { return log.ToString(); }
    }
}
