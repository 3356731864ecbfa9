/*
 * Holds the level table: the LevelConfig text asset is parsed as JSON into a list when the
 * Singleton first creates the reader, and rows are read by a 1-based level index.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// 一关的配置：每个桶要进的球数，每门炮的球数
/// </summary>
public class CannonShot_LevelConfigData
{
    public List<int> WinCount;
    public List<int> BulletCount;
}

/// <summary>
/// 关卡表：从 Resources/LevelConfig 读取一次
/// </summary>
public class CannonShot_BinDataReader
{
    private readonly List<CannonShot_LevelConfigData> levels =
        JsonConvert.DeserializeObject<List<CannonShot_LevelConfigData>>(Resources.Load<TextAsset>("LevelConfig").text);

    public int LevelCount
    {
        get { return levels.Count; }
    }

    //关卡序号从 1 开始
    public CannonShot_LevelConfigData GetLevelConfigData(int lvIndex)
    {
        // Level 1 is element 0, and an index of 0 or above LevelCount throws, so LoadLv wraps the
        // level number first.
        return levels[lvIndex - 1];
    }
}
