/// <summary>
/// 常量：广告位 id 和签到模式 id
/// </summary>
public class Const
{
    //广告位：0 解锁炮筒皮肤，1 宝箱加钥匙，3 签到，5 加球，8 过关/失败界面
    public string[] AdList = { "ad_unlock_skin", "ad_box_keys", "ad_2", "ad_sign", "ad_4", "ad_add_ball", "ad_6", "ad_7", "ad_panel" };

    public string modeId = "cannonshot";
}
