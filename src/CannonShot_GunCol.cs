/*
 * Fires this cannon while the mouse button is held and the HUD is active in the hierarchy. Each
 * shot spawns a pooled ball at the cannon with the selected ball sprite and a velocity along the
 * cannon's up axis. It then lowers this cannon's count and the level total, and refreshes the HUD.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 炮：按住屏幕时按固定间隔沿炮口方向发射小球
/// </summary>
public class CannonShot_GunCol : MonoBehaviour
{
    //剩余球数
    public int CurrentBallCounts;
    //发射间隔（秒）
    public float interval = 0.1f;
    public float speed = 10f;

    private float cooldown;

    void Update()
    {
        if (!Input.GetMouseButton(0) || !MonoSingleton<CannonShot_GamePanel>.Instance.gameObject.activeInHierarchy)
        {
            cooldown = 0;
            return;
        }
        cooldown -= Time.deltaTime;
        // The first frame of a press fires at once. With interval 0.1 and 0.02 s frames, the
        // cooldown goes 0.08, 0.06, 0.04, 0.02, 0, so one ball fires every five frames. The 0.001
        // margin lets a near-zero float count as zero.
        if (cooldown > 0.001f || CurrentBallCounts <= 0)
        {
            return;
        }
        cooldown += interval;

        CannonShot_GameData data = Singleton<CannonShot_DataManager>.Instance.data;
        Transform ball = PoolManager.Pools["Ball"].Spawn("Ball");
        ball.position = transform.position;
        ball.GetComponent<SpriteRenderer>().sprite = Singleton<CannonShot_ResManager>.Instance.LoadBallSprits()[data.currentBulletID];
        ball.GetComponent<Rigidbody>().velocity = transform.up * speed;
        CurrentBallCounts--;
        MonoSingleton<CannonShot_GameCol>.Instance.CurrentBallCount--;
        MonoSingleton<CannonShot_GamePanel>.Instance.UpdateGunUI();
    }
}
