/*
 * Runs the in-level HUD. On enable it resets the level state from the level config. It places a
 * counter label under each tong and gun by projecting that object's world position through the
 * main camera into the UI with UICamera. It also shows one-time tips on levels 1 and 5. As play
 * goes on, callers use UpdateTongUI, UpdateGunUI, UpdateKeyInfo, ActiveStarUI and UpdateUI.
 * UpdateUI turns the shared DataManager count into two star fill bars and passes the level once
 * the second is full. Labels match Tongs and Guns by index.
 */
using UnityEngine;
using UnityEngine.UI;
using lygame;
public class CannonShot_GamePanel : MonoSingleton<CannonShot_GamePanel>
{
    public Button addBulletBtn;
    public Button reStartBtn;
    public Button btnJieSuan;
    public GameObject stars;
    public GameObject failPanel;
    public GameObject passPanel;
    public GameObject luckyBoxPanel;
    //开始按钮介绍面板
    public GameObject mainPanel;
    public GameObject[] keyImg;
    public Image[] starImg;
    public Camera UICamera;
    public Transform tongCount;
    public Transform gunCount;
    public Transform leaderTip;
    public Text currentLv;
    //获胜数量
    public int winCount;

    private CannonShot_GameData data;
    /// <summary>
    /// Sum of the level's BulletCount entries, computed in UpdateInfo.
    /// </summary>
    private int bulletCount;
    /// <summary>
    /// Number of counted balls that fills one star; UpdateInfo derives it.
    /// </summary>
    private int ballsPerStar;
    /// <summary>
    /// Which star UpdateUI last filled: 0 for the first, 1 for the second.
    /// </summary>
    public int index;
    private void OnEnable()
    {
        // UpdateInfo runs first so that data and the totals are set before the labels and the tip
        // checks below use them.
        UpdateInfo();
       btnJieSuan.gameObject.SetActive(false);


        for (int i = 0; i < MonoSingleton<CannonShot_GameCol>.Instance.Tongs.Length; i++)
        {
            if (MonoSingleton<CannonShot_GameCol>.Instance.Tongs[i] != null)
            {
                //在ui上显示文字

                Vector3 screenPos = Camera.main.WorldToScreenPoint(MonoSingleton<CannonShot_GameCol>.Instance.Tongs[i].transform.position +
                    new Vector3(0, -3f, 0));
                Vector3 pos;
                // The point 3 world units below the tong is projected to screen space, then back
                // onto the label's UI plane through UICamera. The label is placed and shown only
                // when that conversion succeeds.
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(tongCount.GetChild(i).GetComponent<RectTransform>(), screenPos, UICamera, out pos))
                {
                    tongCount.GetChild(i).gameObject.SetActive(true);
                    tongCount.GetChild(i).transform.position = pos;
                    tongCount.GetChild(i).GetChild(2).gameObject.SetActive(false);
                    // Each counter starts at 0 out of the tong's WinCount entry. Child 2 stays
                    // hidden until UpdateTongUI sees that target reached.
                    tongCount.GetChild(i).GetChild(0).GetComponent<Text>().text = 0 + "";
                    tongCount.GetChild(i).GetChild(1).GetComponent<Text>().text = "/" + Singleton<CannonShot_BinDataReader>.Instance
                        .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).WinCount[i];
                }

            }
            else
            {
                // Empty Tongs slots hide their label, so unused labels stay off.
                tongCount.GetChild(i).gameObject.SetActive(false);
            }
        }

        //加载gun的数量
        for (int i = 0; i < MonoSingleton<CannonShot_GameCol>.Instance.Guns.Length; i++)
        {
            if (MonoSingleton<CannonShot_GameCol>.Instance.Guns[i] != null)
            {
                //在ui上显示文字

         Vector3 gunPos= MonoSingleton<CannonShot_GameCol>.Instance.Guns[i].transform.position+ MonoSingleton<CannonShot_GameCol>.Instance.Guns[i].transform.up*-3f;

                // Guns are offset 3 units along their own -transform.up, so the label sits below
                // the barrel whatever its rotation.
                Vector3 screenPos = Camera.main.WorldToScreenPoint(gunPos
                   );
                Vector3 pos;
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(gunCount.GetChild(i).GetComponent<RectTransform>(), screenPos, UICamera, out pos))
                {
                    gunCount.GetChild(i).gameObject.SetActive(true);
                    gunCount.GetChild(i).transform.position = pos;
                    // The gun label starts at the configured BulletCount for that slot;
                    // UpdateGunUI later replaces it with the gun's live count.
                    gunCount.GetChild(i).GetChild(0).GetComponent<Text>().text = Singleton<CannonShot_BinDataReader>.Instance
                        .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).BulletCount[i]+"";
                }

            }
            else
            {
                gunCount.GetChild(i).gameObject.SetActive(false);
            }
        }



        // isNoKey[0] and isNoKey[4] serve as shown-once flags for the level 1 and level 5 tips.
        // Setting and saving them keeps each tip from showing again.
        if (data.currentLv==1&&!data.isNoKey[0])
        {
            data.isNoKey[0] = true;
            leaderTip.GetChild(0).gameObject.SetActive(true);
            Singleton<CannonShot_DataManager>.Instance.SaveByJson();
        }

        if (data.currentLv == 5 && !data.isNoKey[4])
        {
            data.isNoKey[4] = true;
            leaderTip.GetChild(1).gameObject.SetActive(true);
            Singleton<CannonShot_DataManager>.Instance.SaveByJson();
        }
    }
    void Start () {
        addBulletBtn.onClick.AddListener(AddBulletByAds);
        reStartBtn.onClick.AddListener(ReStartGame);

        btnJieSuan.onClick.AddListener(BtnJieSuan);
    }


    void Update () {

        // Gun labels are placed again every frame with the same projection as OnEnable, so they
        // follow guns that move or turn. The text is not changed here.
        for (int i = 0; i < MonoSingleton<CannonShot_GameCol>.Instance.Guns.Length; i++)
        {
            if (MonoSingleton<CannonShot_GameCol>.Instance.Guns[i] != null)
            {
                //在ui上显示文字

                Vector3 gunPos = MonoSingleton<CannonShot_GameCol>.Instance.Guns[i].transform.position + MonoSingleton<CannonShot_GameCol>.Instance.Guns[i].transform.up * -3f;

                Vector3 screenPos = Camera.main.WorldToScreenPoint(gunPos
                   );
                
                Vector3 pos;
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(gunCount.GetChild(i).GetComponent<RectTransform>(), screenPos, UICamera, out pos))
                {
                    gunCount.GetChild(i).gameObject.SetActive(true);
                    gunCount.GetChild(i).transform.position = pos;
                }
            }
            else
            {
                gunCount.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    private void BtnJieSuan()
    {
        //结束游戏
        MonoSingleton<CannonShot_GameCol>.Instance.PanDuanIsPass();
    }

    //消失引导
    public void LeaderTip1()
    {
        leaderTip.GetChild(0).gameObject.SetActive(false);
    }
    public void LeaderTip2()
    {
        leaderTip.GetChild(1).gameObject.SetActive(false);
    }
    /// <summary>
    /// 初始化更新数据
    /// </summary>
    private void UpdateInfo()
    {
        // data is fetched again on each enable. The star bars, key images and shared count are
        // cleared before the totals are computed for the level given by GameCol.lvIndex.
        data = Singleton<CannonShot_DataManager>.Instance.data;
        currentLv.text = data.currentLv + "";
        mainPanel.SetActive(false);
        // Only the first three key images are cleared, so keyImg needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            keyImg[i].SetActive(false);
        }
        starImg[0].fillAmount = 0;
        starImg[1].fillAmount = 0;
        stars.SetActive(false);
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;

        bulletCount = 0;
        winCount = 0;
        //计算当前关卡的瓷砖的个数
        for (int i = 0; i < Singleton<CannonShot_BinDataReader>.Instance
            .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).BulletCount.Count; i++)
        {
            bulletCount += Singleton<CannonShot_BinDataReader>.Instance
            .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).BulletCount[i];
        }


        //计算当前关卡的必须通过的瓷砖个数
        for (int i = 0; i < Singleton<CannonShot_BinDataReader>.Instance
            .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).WinCount.Count; i++)
        {
            winCount += Singleton<CannonShot_BinDataReader>.Instance
            .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).WinCount[i];
        }

        // The balls beyond the required total, times 0.325 and truncated, make one star. Example:
        // 40 bullets with 20 required gives (40-20)*0.325 = 6.5, so 6 per star. Three or fewer
        // spare balls give 0.
        ballsPerStar = (int)((bulletCount - winCount) * 0.325f);

      
        
       
        
        // Held keys are shown again after the reset above.
        UpdateKeyInfo();
    }

    /// <summary>
    /// 获取到本关必须通过的瓷砖的个数
    /// </summary>
    public  void UpdateTongUI()
    {

        for (int i = 0; i < MonoSingleton<CannonShot_GameCol>.Instance.Tongs.Length; i++)
        {

            //在ui上显示文字
            if (MonoSingleton<CannonShot_GameCol>.Instance.Tongs[i] != null)
            {
                // The label shows the tong's CurrentPassBallCounts. Child 2 turns on once that
                // count reaches the tong's WinCount entry; it is turned off only in OnEnable, not
                // here.
                tongCount.GetChild(i).GetChild(0).GetComponent<Text>().text = MonoSingleton<CannonShot_GameCol>.Instance.Tongs[i].GetComponent<CannonShot_TongCol>().CurrentPassBallCounts + "";

                if (MonoSingleton<CannonShot_GameCol>.Instance.Tongs[i].GetComponent<CannonShot_TongCol>().CurrentPassBallCounts>= Singleton<CannonShot_BinDataReader>.Instance
            .GetLevelConfigData(MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).WinCount[i])
                {
                    tongCount.GetChild(i).GetChild(2).gameObject.SetActive(true);
                }
            }
        }
    }


    public void UpdateGunUI()
    {

        //加载gun的数量
        for (int i = 0; i < MonoSingleton<CannonShot_GameCol>.Instance.Guns.Length; i++)
        {
            // Only existing guns update; empty slots keep the label state set by OnEnable and
            // Update.
            if (MonoSingleton<CannonShot_GameCol>.Instance.Guns[i] != null)
            {
                //在ui上显示文字

                gunCount.GetChild(i).GetChild(0).GetComponent<Text>().text = MonoSingleton<CannonShot_GameCol>.Instance.Guns[i].GetComponent<CannonShot_GunCol>().CurrentBallCounts+"";

            }
        }
    }

    public void UpdateKeyInfo()
    {
        // Turns on images 0 to keyCount-1 and turns none off, so clearing is left to UpdateInfo.
        // keyCount must stay within keyImg.Length.
        for (int i = 0; i < data.keyCount; i++)
        {
            keyImg[i].SetActive(true);
        }
    }
    /// <summary>
    /// 显示星星
    /// </summary>
    public void ActiveStarUI()
    {
        // Only the first call while the stars are hidden has any effect. It plays the sound and
        // sets the shared count to winCount, so star progress in UpdateUI starts empty from that
        // moment.
        if (!stars.activeInHierarchy)
        {
            AudioManager.Instance.PlaySound(7, 1f);
            stars.SetActive(true);
            Singleton<CannonShot_DataManager>.Instance.currentCount = winCount;
        }
    }
    /// <summary>
    /// 显示过关UI
    /// </summary>
    public void UpdateUI()
    {
        // Count from winCount to winCount+ballsPerStar fills star one; up to winCount+2*ballsPerStar
        // fills star two, and a full second star passes the level after two seconds.
        index = 0;
        // Example with winCount 20 and ballsPerStar 6: a count of 23 sets star one to 3/6 = 0.5,
        // and 29 sets star two to (29-20-6)/6 = 0.5. A count of 32 fills star two and schedules
        // Pass. Counts outside both ranges change nothing.
        if (Singleton<CannonShot_DataManager>.Instance.currentCount >= winCount &&
            Singleton<CannonShot_DataManager>.Instance.currentCount <= winCount + ballsPerStar)
        {
            // ballsPerStar of zero gives a division by zero; Unity stores the float result without
            // throwing.
            starImg[0].fillAmount = (float)(Singleton<CannonShot_DataManager>.Instance.currentCount - winCount) / ballsPerStar;
            index = 0;
        }
        else if (Singleton<CannonShot_DataManager>.Instance.currentCount > winCount + ballsPerStar &&
            Singleton<CannonShot_DataManager>.Instance.currentCount <= winCount + ballsPerStar * 2)
        {
            starImg[1].fillAmount = (float)(Singleton<CannonShot_DataManager>.Instance.currentCount - winCount - ballsPerStar) / ballsPerStar;
            index = 1;
            if (starImg[1].fillAmount >= 1)
            {
                // Pass runs two seconds later and calls GameCol.PassLv.
                Invoke("Pass", 2);
            }
        }
    }

    private void Pass()
    {
        MonoSingleton<CannonShot_GameCol>.Instance.PassLv();
    }

    private void AddBulletByAds()
    {
        // Reacts only to a failed ad open, by showing a toast; the reward is handled in the close
        // callback.
        OpenAdResultCallback openAdResultCallback = (isSucces) =>
        {
            if (!isSucces)
            {
                LyGames.showToast("暂无视频广告，请稍后再试");
            }
        };
        
        OnAdCloseCallback adCloseCallback = (isReward) =>
        {
            // Only a rewarded close grants balls. Ten are added to GameCol's total and, when the
            // first gun exists, to its own counter; then the gun labels are refreshed.
            if (isReward)
            {
                //正常或者发生错误关闭广告都会回调同一方法
                MonoSingleton<CannonShot_GameCol>.Instance.CurrentBallCount += 10;
                if (MonoSingleton<CannonShot_GameCol>.Instance.Guns[0] != null)
                {
                    //在ui上显示文字

                    MonoSingleton<CannonShot_GameCol>.Instance.Guns[0].GetComponent<CannonShot_GunCol>().CurrentBallCounts+=10;
                    
                }
                UpdateGunUI();
            }
        };
        //播放广告
        LyAds.openAd(Singleton<Const>.Instance.AdList[5], openAdResultCallback, adCloseCallback);
    }

    private void ReStartGame()
    {
        // isOldLv is set before LoadLv runs, so the flag is in place when the level loads. The
        // main panel then comes back and this panel closes.
        MonoSingleton<CannonShot_GameCol>.Instance.isOldLv = true;
        MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
        mainPanel.SetActive(true);
        CloseCurrentPage();
    }
    /// <summary>
    /// 关闭自身
    /// </summary>
    public void CloseCurrentPage()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// These MonoSingleton hooks are empty; this panel sets itself up in OnEnable instead.
    /// </summary>
    protected override void Init()
    {
    }

    protected override void UnInit()
    {
    }
}
