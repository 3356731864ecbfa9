// Stand-in for the publisher's SDK (lygame): no ad service here, so ads answer that none is ready
// (only a test may make one ready and rewarded); toasts print; GameSign is a working daily-sign
// service kept in the save folder.
using System;
using System.IO;
using UnityEngine;

namespace lygame
{
    public delegate void OpenAdResultCallback(bool isSucces);
    public delegate void OnAdCloseCallback(bool isReward);

    public static class LyAds
    {
        static bool testAd;

        /// <summary>For tests only: the next ads are ready and end rewarded.</summary>
        public static void SetTestAd(bool readyAndRewarded) => testAd = readyAndRewarded;

        public static bool isAdReady(string adId) => testAd;

        public static void openAd(string adId, OpenAdResultCallback onResult = null, OnAdCloseCallback onClose = null)
        {
            onResult?.Invoke(testAd);
            if (testAd) onClose?.Invoke(true);
        }
    }

    public static class LyGames
    {
        public static void showToast(string message) => Console.WriteLine("toast: " + message);
    }

    /// <summary>Signs per mode id: "count last-sign-date" in a file of the save folder.</summary>
    public static class GameSign
    {
        static string FilePath(string modeId) => Path.Combine(Application.persistentDataPath, "sign_" + modeId + ".txt");

        static (int count, DateTime? last) Read(string modeId)
        {
            if (!File.Exists(FilePath(modeId))) return (0, null);
            string[] parts = File.ReadAllText(FilePath(modeId)).Split(' ');
            return (int.TryParse(parts[0], out int count) ? count : -1,
                parts.Length > 1 && DateTime.TryParse(parts[1], out DateTime last) ? last : null);
        }

        static void Write(string modeId, int count, DateTime? last)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(modeId), count + " " + last?.ToString("yyyy-MM-dd"));
        }

        public static bool isNeedSign(string modeId) => Read(modeId).last != DateTime.Today;
        public static int getSignNum(string modeId) => Read(modeId).count;
        public static void resetSignNum(string modeId) => Write(modeId, 0, Read(modeId).last);

        /// <summary>Days from the last sign to today; 0 before the first sign.</summary>
        public static int getLastAndCurrentIntervalSignDay(string modeId) =>
            Read(modeId).last is DateTime last ? (DateTime.Today - last).Days : 0;

        /// <summary>0 signed, 1 already signed today.</summary>
        public static void sign(string modeId, Action<int> callback)
        {
            (int count, DateTime? last) = Read(modeId);
            if (last == DateTime.Today) { callback(1); return; }
            Write(modeId, count + 1, DateTime.Today);
            callback(0);
        }
    }
}
