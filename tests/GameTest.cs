using System;
using System.IO;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh save and the example's scene, and drives it with the example's commands.</summary>
public abstract class GameTest
{
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        Singleton<CannonShot_DataManager>.Instance.data = new CannonShot_GameData();
        Console.SetOut(output);
        GameScene.Build();
    }

    protected static CannonShot_GameData Data => Singleton<CannonShot_DataManager>.Instance.data;
    protected static CannonShot_GameData Saved => new CannonShot_DataManager().data;
    protected static CannonShot_GameCol GameCol => MonoSingleton<CannonShot_GameCol>.Instance;

    protected static void Run(params string[] commands) => Array.ForEach(commands, GameScene.Command);

    protected static void Hit(string piece, int times = 1)
    {
        for (int i = 0; i < times; i++) Run($"hit Level{GameCol.lvIndex}(Clone)/{piece}");
    }

    protected static bool Open(string path) => GameObject.Find(path) != null;
    protected static T At<T>(string path) => GameObject.Find(path).GetComponent<T>();
    protected static string TextAt(string path) => At<Text>(path).text;
    protected static int Count(string pool) => System.Linq.Enumerable.Count(PoolManager.Pools[pool]);

    /// <summary>Opens the pass screen with this score, as the level's end does, and lets the skin bar fill.</summary>
    protected static void ToPass(int score)
    {
        Singleton<CannonShot_DataManager>.Instance.currentCount = score;
        GameCol.PassLv();
        Run("wait 2");
    }

    protected static void ToChests()
    {
        Data.keyCount = 3;
        ToPass(5);
        Run("click Canvas/Pass/ChestBtn");
    }

    /// <summary>Opens chests first..last in turn; when the keys run out, asks the ad for three more.</summary>
    protected static void OpenChests(int first, int last)
    {
        for (int i = first; i <= last; i++)
        {
            if (Data.keyCount == 0) Run("click Canvas/Chests/AdKeysBtn");
            Run($"click Canvas/Chests/Chest{i}/OpenBtn", "wait 0.8");
        }
    }

    /// <summary>The sign service's record: count signs, the last one daysAgo days ago.</summary>
    protected static void SignedBefore(int count, int daysAgo)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "sign_" + Singleton<Const>.Instance.modeId + ".txt"),
            $"{count} {DateTime.Today.AddDays(-daysAgo):yyyy-MM-dd}");
    }
}
