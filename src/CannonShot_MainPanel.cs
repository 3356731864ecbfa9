/*
 * Home panel: each time it is activated, OnEnable writes the saved coin count into its label.
 */
using UnityEngine.UI;

/// <summary>
/// 首页：打开时显示金币数
/// </summary>
public class CannonShot_MainPanel : MonoSingleton<CannonShot_MainPanel>
{
    public Text coinCount;

    private void OnEnable()
    {
        coinCount.text = Singleton<CannonShot_DataManager>.Instance.data.coinsCount.ToString();
    }

    protected override void Init()
    {
    }

    protected override void UnInit()
    {
    }
}
