/*
 * Holds the save data: on first Singleton access it reads GameData.json from the persistent data
 * folder or starts from defaults, and SaveByJson writes the whole object back.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 数据管理：第一次使用时读取存档，没有存档就用默认数据
/// </summary>
public class CannonShot_DataManager
{
    public CannonShot_GameData data;
    //本关进桶的球数，不存档
    public int currentCount;

    /// <summary>
    /// Replace makes saved lists overwrite the default lists the data class creates, instead of
    /// being appended to them, which would turn a 10-entry bulletList into 20 entries.
    /// </summary>
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameData.json"); }
    }

    public CannonShot_DataManager()
    {
        data = File.Exists(SavePath)
            ? JsonConvert.DeserializeObject<CannonShot_GameData>(File.ReadAllText(SavePath), settings)
            : new CannonShot_GameData();
    }

    public void SaveByJson()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(data, settings));
    }
}
