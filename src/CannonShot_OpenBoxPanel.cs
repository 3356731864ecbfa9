/*
 * Chest panel: each activation reloads the save data, resets the open count, shows one key image
 * per key held and closes every chest. Start wires the continue and ad buttons once. When keys run
 * out, Continue appears, plus the ad button while fewer than 9 chests were opened.
 */
using lygame;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开宝箱界面：每个宝箱用一把钥匙；钥匙用完后可以继续下一关，开箱不到 9 次时还可以看广告再拿 3 把钥匙
/// </summary>
public class CannonShot_OpenBoxPanel : MonoBehaviour
{
    public CannonShot_GameData data;
    //本次打开界面后开箱的次数
    public int clickCount;
    public Text coinCount;
    public GameObject getPrizePanel;
    public GameObject gamePanel;
    public GameObject[] keyImg;
    public CannonShot_BoxBtnItems[] boxItems;
    public Button continueBtn;
    public Button addKeyBtn;

    private void OnEnable()
    {
        data = Singleton<CannonShot_DataManager>.Instance.data;
        clickCount = 0;
        coinCount.text = data.coinsCount.ToString();
        ShowKeyImg();
        //宝箱全部重新关上
        for (int i = 0; i < boxItems.Length; i++)
        {
            boxItems[i].box.SetActive(true);
            // Child 0 of each chest is its Prize object; hiding it and showing Box closes the
            // chest again.
            boxItems[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        continueBtn.gameObject.SetActive(false);
        addKeyBtn.gameObject.SetActive(false);
    }

    void Start()
    {
        continueBtn.onClick.AddListener(ContinueGame);
        addKeyBtn.onClick.AddListener(AddKeyByAds);
    }

    public void HideKeyImg(int index)
    {
        keyImg[index].SetActive(false);
    }

    private void ShowKeyImg()
    {
        for (int i = 0; i < keyImg.Length; i++)
        {
            // Key images show up to keyCount, so 2 keys show Key0 and Key1. More than 3 keys still
            // show only the three images.
            keyImg[i].SetActive(i < data.keyCount);
        }
    }

    /// <summary>
    /// 钥匙用完：显示继续按钮，开箱不到 9 次再显示看广告拿钥匙按钮
    /// </summary>
    public void CheckBtnStatu()
    {
        if (data.keyCount > 0)
        {
            return;
        }
        continueBtn.gameObject.SetActive(true);
        addKeyBtn.gameObject.SetActive(clickCount < 9);
    }

    private void ContinueGame()
    {
        Singleton<CannonShot_DataManager>.Instance.SaveByJson();
        // LoadLv runs after the save and reads data.currentLv for the level to load. The bucket
        // count is then reset before the HUD returns.
        MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
        gamePanel.SetActive(true);
        gameObject.SetActive(false);
    }

    private void AddKeyByAds()
    {
        LyAds.openAd(Singleton<Const>.Instance.AdList[1], isSucces =>
        {
            // The first callback only reports an ad that could not be shown; keys come only from
            // the reward callback.
            if (!isSucces)
            {
                LyGames.showToast("暂无视频广告，请稍后再试");
            }
        }, isReward =>
        {
            if (isReward)
            {
                data.keyCount += 3;
                ShowKeyImg();
                // With new keys the chests can be opened again, so both end-of-keys buttons hide
                // until CheckBtnStatu shows them.
                continueBtn.gameObject.SetActive(false);
                addKeyBtn.gameObject.SetActive(false);
                Singleton<CannonShot_DataManager>.Instance.SaveByJson();
            }
        });
    }
}
