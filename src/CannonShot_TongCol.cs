/*
 * Counts balls entering a bucket. Each ball is returned to its pool, an effect spawns at the
 * bucket, and the HUD bucket display is updated.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 桶：小球进桶计数；所有桶都达标后先显示星星，之后每个球更新星星进度
/// </summary>
public class CannonShot_TongCol : MonoBehaviour
{
    public int CurrentPassBallCounts;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Ball")
        {
            return;
        }
        CurrentPassBallCounts++;
        Singleton<CannonShot_DataManager>.Instance.currentCount++;
        PoolManager.Pools["Ball"].Despawn(other.transform);
        PoolManager.Pools["TX"].Spawn("TX").position = transform.position;

        CannonShot_GamePanel gamePanel = MonoSingleton<CannonShot_GamePanel>.Instance;
        gamePanel.UpdateTongUI();
        if (MonoSingleton<CannonShot_GameCol>.Instance.IsAllTongPass())
        {
            // The first ball that completes every bucket shows the stars; later balls update them
            // instead.
            if (!gamePanel.stars.activeSelf)
            {
                gamePanel.ActiveStarUI();
            }
            else
            {
                gamePanel.UpdateUI();
            }
        }
    }
}
