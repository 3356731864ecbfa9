/*
 * Runs each level: Start calls LoadLv, which maps the saved level number to a table row, swaps the
 * previous level object for a fresh copy of that row's prefab, and records buckets and cannons by
 * slot. Cannon ball counts from the table are summed into the remaining-ball counter, whose setter
 * shows the settle button at zero. PanDuanIsPass closes the game page and opens the pass or fail
 * panel, depending on IsAllTongPass.
 */
using UnityEngine;

/// <summary>
/// 关卡控制：加载关卡布局，记录每个槽位的桶和炮，判断过关
/// </summary>
public class CannonShot_GameCol : MonoSingleton<CannonShot_GameCol>
{
    //当前关卡在关卡表里的序号，从 1 开始
    public int lvIndex;
    //为 true 时重新加载当前关卡
    public bool isOldLv;
    //按槽位存放的桶和炮，本关没有的槽位为 null
    public GameObject[] Tongs = new GameObject[3];
    public GameObject[] Guns = new GameObject[3];

    private GameObject level;
    private int currentBallCount;

    /// <summary>
    /// 本关剩余的球数，用完时显示结算按钮
    /// </summary>
    public int CurrentBallCount
    {
        get { return currentBallCount; }
        set
        {
            currentBallCount = value;
            // Zero or below both show the button, so the check still holds if a decrement
            // overshoots.
            if (currentBallCount <= 0)
            {
                MonoSingleton<CannonShot_GamePanel>.Instance.btnJieSuan.gameObject.SetActive(true);
            }
        }
    }

    void Start()
    {
        LoadLv();
    }

    /// <summary>
    /// 加载关卡：除非重玩本关，关卡序号跟随当前关卡号，超过关卡表后循环
    /// </summary>
    public void LoadLv()
    {
        CannonShot_GameData data = Singleton<CannonShot_DataManager>.Instance.data;
        if (!isOldLv)
        {
            // The saved level number wraps over the table: with 4 rows, level 6 gives (6 - 1) % 4
            // + 1 = 2.
            lvIndex = (data.currentLv - 1) % Singleton<CannonShot_BinDataReader>.Instance.LevelCount + 1;
        }
        // The replay flag is cleared at once, so it applies to one load only.
        isOldLv = false;
        if (level != null)
        {
            Destroy(level);
        }
        level = Instantiate(Resources.Load<GameObject>("Level/" + lvIndex));
        CannonShot_LevelConfigData config = Singleton<CannonShot_BinDataReader>.Instance.GetLevelConfigData(lvIndex);

        for (int i = 0; i < Tongs.Length; i++)
        {
            Transform tong = level.transform.Find("Tong" + i);
            Tongs[i] = tong == null ? null : tong.gameObject;
            if (tong != null)
            {
                // Bucket counts start at zero on every load, a replay included.
                tong.GetComponent<CannonShot_TongCol>().CurrentPassBallCounts = 0;
            }
        }

        int ballSum = 0;
        for (int i = 0; i < Guns.Length; i++)
        {
            Transform gun = level.transform.Find("Gun" + i);
            Guns[i] = gun == null ? null : gun.gameObject;
            if (gun != null)
            {
                // BulletCount needs an entry for every gun slot that has a piece in the prefab.
                gun.GetComponent<CannonShot_GunCol>().CurrentBallCounts = config.BulletCount[i];
                ballSum += config.BulletCount[i];
                //炮筒换上当前皮肤
                Instantiate(Singleton<CannonShot_ResManager>.Instance.LoadGunSkin("Skin1/" + data.currentGunID), gun);
            }
        }
        // This sets the field, not the property, so loading a level does not run the settle button
        // check.
        currentBallCount = ballSum;

        //本关钥匙已经拿过就不再出现
        Transform key = level.transform.Find("Key");
        // The key flag is looked up by the running level number, not by the wrapped table row.
        if (key != null && data.isNoKey[data.currentLv])
        {
            Destroy(key.gameObject);
        }
    }

    /// <summary>
    /// 每个桶都达到目标
    /// </summary>
    public bool IsAllTongPass()
    {
        CannonShot_LevelConfigData config = Singleton<CannonShot_BinDataReader>.Instance.GetLevelConfigData(lvIndex);
        for (int i = 0; i < Tongs.Length; i++)
        {
            // Empty slots are skipped, so a level with no buckets passes at once.
            if (Tongs[i] != null && Tongs[i].GetComponent<CannonShot_TongCol>().CurrentPassBallCounts < config.WinCount[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 过关：关闭游戏界面，打开过关界面
    /// </summary>
    public void PassLv()
    {
        CannonShot_GamePanel gamePanel = MonoSingleton<CannonShot_GamePanel>.Instance;
        gamePanel.CloseCurrentPage();
        gamePanel.passPanel.SetActive(true);
    }

    /// <summary>
    /// 结算：每个桶都达标就过关，否则打开失败界面
    /// </summary>
    public void PanDuanIsPass()
    {
        if (IsAllTongPass())
        {
            PassLv();
            return;
        }
        CannonShot_GamePanel gamePanel = MonoSingleton<CannonShot_GamePanel>.Instance;
        gamePanel.CloseCurrentPage();
        gamePanel.failPanel.SetActive(true);
    }

    protected override void Init()
    {
    }

    protected override void UnInit()
    {
    }
}
