using System.Collections.Generic;

/// <summary>
/// 存档数据
/// </summary>
public class CannonShot_GameData
{
    //当前关卡号，从 1 开始
    public int currentLv = 1;
    public int keyCount;
    public int coinsCount;
    //小球皮肤是否拥有，0 号默认拥有
    public List<bool> bulletList = Owned(10);
    public int currentBulletID;
    //炮筒皮肤是否拥有，0 号默认拥有
    public List<bool> gunList = Owned(18);
    public int currentGunID;
    //进度条下一个奖励的炮筒皮肤
    public int newSkinID = 1;
    //炮筒皮肤进度 0~1
    public double currentSkinSchedule;
    //按关卡号记录本关钥匙已拿；0 和 4 号兼作新手引导已看过的标记
    public bool[] isNoKey = new bool[1000];

    private static List<bool> Owned(int count)
    {
        List<bool> list = new List<bool>(new bool[count]);
        list[0] = true;
        return list;
    }
}
