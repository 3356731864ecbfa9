/*
 * Shows the level-complete panel: it rates the finished level with one to three stars, fills a
 * progress bar toward the next gun skin, and then offers the next step through buttons. OnEnable
 * reads the level's bullet and win totals from the level config, compares them with the
 * DataManager's currentCount to pick the star count and the progress step in schedule, and an
 * Invoke one second later starts IncreaseProgress. That loop timer animates currentSkinSchedule,
 * and when the bar reaches 1 it awards the skin (unlock through a rewarded ad, or give up).
 * Otherwise it shows next, restart or box buttons, with the box taking priority once keyCount is
 * 3. Every exit path reloads a level or opens the key box panel and deactivates this object, and
 * OnDisable then resets the stars, keys, count and timer.
 */
using System;
using Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CannonShot_PassPanel : MonoBehaviour
{
    public Text currentLv;
    public Text jinduTxt;
    public Image skinImg;
    public Image skinBgImg;
    public GameObject[] key;
    public GameObject[] starImg;

    public Button nextBtn;
    public Button unlockBtn;
    public Button reStartBtn;
    public Button giveUpBtn;
    public Button boxBtn;

    public GameObject gamePanel;
    public GameObject getPrizePanel;
    public GameObject keyBoxPanel;

    public GameObject tip1;
    public GameObject tip2;

    public GameObject pifu;
    public Transform skinPos;

    /// <summary>
    /// Shared persistent save data from CannonShot_DataManager; fields changed here are written out
    /// by SaveByJson.
    /// </summary>
    CannonShot_GameData data;
    /// <summary>
    /// Sums of the current level's BulletCount and WinCount lists, rebuilt on each OnEnable.
    /// </summary>
    int bulletCount;
    int winCount;
    /// <summary>
    /// Width of each star band in currentCount above winCount.
    /// </summary>
    int ballsPerStar;
    Timer timer;

    /// <summary>
    /// Progress step to add to currentSkinSchedule for this result: 0.04, 0.08 or 0.12 for one, two
    /// or three stars.
    /// </summary>
    double schedule;
    void OnEnable()
    {
        data = Singleton<CannonShot_DataManager>.Instance.data;
        lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[8], null, null);

        currentLv.text = data.currentLv.ToString();

        // Shows one key icon per key held; key[] must have at least keyCount entries.
        for (int k = 0; k < data.keyCount; k++)
        {
            key[k].SetActive(true);
        }

        AudioManager.Instance.PlaySound(19);
        AudioManager.Instance.PlaySound(20);

        // Reset before summing, because OnEnable runs again each time the panel is reopened.
        bulletCount = 0;
        winCount = 0;

        for (int i = 0; i < Singleton<CannonShot_BinDataReader>.Instance.GetLevelConfigData
            (MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).BulletCount.Count; i++)
        {
            bulletCount += Singleton<CannonShot_BinDataReader>.Instance.GetLevelConfigData
            (MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).BulletCount[i];
        }

        for (int i = 0; i < Singleton<CannonShot_BinDataReader>.Instance.GetLevelConfigData
            (MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).WinCount.Count; i++)
        {
            winCount += Singleton<CannonShot_BinDataReader>.Instance.GetLevelConfigData
            (MonoSingleton<CannonShot_GameCol>.Instance.lvIndex).WinCount[i];
        }

        // Each star band is 32.5% of the spare bullets, truncated to an int. Example: 50 bullets
        // and winCount 10 give (40 * 0.325) = 13. A currentCount of 10 to 22 then earns one star,
        // 23 to 35 earns two, and 36 or more earns three. If currentCount is below winCount, none
        // of these branches runs.
        ballsPerStar = (int)((bulletCount - winCount) * 0.325f);
        if (Singleton<CannonShot_DataManager>.Instance.currentCount >= winCount && Singleton<CannonShot_DataManager>.Instance.currentCount < winCount + ballsPerStar)
        {
            starImg[0].gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(21);
            starImg[1].gameObject.SetActive(false);
            starImg[2].gameObject.SetActive(false);
            schedule = 0.04;
        }
        else if (Singleton<CannonShot_DataManager>.Instance.currentCount >= winCount + ballsPerStar && Singleton<CannonShot_DataManager>.Instance.currentCount < winCount + ballsPerStar * 2)
        {
            starImg[0].gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(21);
            starImg[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(21);
            starImg[2].gameObject.SetActive(false);
            schedule = 0.08;
        }
        else if (Singleton<CannonShot_DataManager>.Instance.currentCount >= winCount + ballsPerStar * 2)
        {
            starImg[0].gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(21);
            starImg[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(21);
            starImg[2].gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(21);
            schedule = 0.12;
        }

        // Every action button stays hidden until the progress loop in IncreaseProgress decides
        // which ones apply.
        unlockBtn.gameObject.SetActive(false);
        giveUpBtn.gameObject.SetActive(false);
        nextBtn.gameObject.SetActive(false);
        boxBtn.gameObject.SetActive(false);
        reStartBtn.gameObject.SetActive(false);

        tip1.SetActive(true);
        tip2.SetActive(false);

        // Once every gun has been awarded, newSkinID reaches gunList.Count and no progress is
        // shown, but IncreaseProgress is still scheduled so the panel's buttons appear.
        if (data.newSkinID < data.gunList.Count)
        {
            // Sprite lists are indexed by newSkinID, so they must have at least gunList.Count
            // entries.
            skinBgImg.sprite = Singleton<CannonShot_ResManager>.Instance.LoadGunBgSprits()[data.newSkinID];
            skinImg.sprite = Singleton<CannonShot_ResManager>.Instance.LoadGunSkinSprits()[data.newSkinID];
            skinImg.fillAmount = (float)data.currentSkinSchedule;
            jinduTxt.text = Mathf.Round(skinImg.fillAmount * 100) + "%";
        }
        Invoke("IncreaseProgress", 1);

        // Advances the level when the panel opens; ReStartGame subtracts this again to replay the
        // same level.
        data.currentLv += 1;
    }
    void Start()
    {
        boxBtn.onClick.AddListener(OpenBoxPanel);
        nextBtn.onClick.AddListener(StartNextGame);
        unlockBtn.onClick.AddListener(UnlockGunSkin);
        giveUpBtn.onClick.AddListener(GiveUpSkin);
        reStartBtn.onClick.AddListener(ReStartGame);
    }
    /// <summary>
    /// Saves progress (including the currentLv already incremented in OnEnable) and loads the next
    /// level. The shared currentCount is reset so the new level starts scoring from zero.
    /// </summary>
    public void StartNextGame()
    {
        Singleton<CannonShot_DataManager>.Instance.SaveByJson();

        MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
        gamePanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// With three keys, giving up does not leave the panel. It switches to the box button so the
    /// key box is opened first; otherwise it continues exactly like StartNextGame.
    /// </summary>
    public void GiveUpSkin()
    {
        if (data.keyCount == 3)
        {
            boxBtn.gameObject.SetActive(true);
            nextBtn.gameObject.SetActive(false);
            unlockBtn.gameObject.SetActive(false);
            giveUpBtn.gameObject.SetActive(false);
            return;
        }
        Singleton<CannonShot_DataManager>.Instance.SaveByJson();

        MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
        gamePanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    void IncreaseProgress()
    {
        // count is the progress value before this level's gain, and the target is count +
        // schedule, capped at 1.
        double count = data.currentSkinSchedule;
        bool isAdd = true;

        // Runs every 0.1 s. Each tick adds 0.02, so schedule 0.12 takes six ticks; starting at
        // 0.90 it stops at 1.00 after five. Values are rounded to two decimals so the repeated
        // double additions compare exactly against the target.
        timer = MonoSingleton<TimersManager>.Instance.SetLoopableTimer(this, 0.1f, () =>
        {
            if (isAdd)
            {
                if (Math.Round(data.currentSkinSchedule, 2) < Math.Round(count + schedule, 2) &&
                 Math.Round(data.currentSkinSchedule, 2) < 1)
                {
                    data.currentSkinSchedule = Math.Round(data.currentSkinSchedule + 0.02, 2);
                    AudioManager.Instance.PlaySound(22);
                    skinImg.fillAmount = (float)data.currentSkinSchedule;
                    jinduTxt.text = Mathf.Round(skinImg.fillAmount * 100) + "%";
                    return;
                }
                else
                {
                    // isAdd turns false on the first tick that reaches the target, so the button
                    // setup below runs once, and later ticks do nothing until OnDisable clears the
                    // timer.
                    isAdd = false;
                    if (data.keyCount == 3)
                    {
                        // Restart is hidden when three keys are held, leaving the key box as the
                        // only way forward in that case.
                        reStartBtn.gameObject.SetActive(false);
                    }
                    else
                    {
                        reStartBtn.gameObject.SetActive(true);
                    }

                    // A full bar awards the next gun skin if any remain. The unlock button appears
                    // only when the rewarded ad reports ready, so without an ad only give up is
                    // offered.
                    if (data.currentSkinSchedule >= 1 && data.newSkinID < data.gunList.Count)
                    {
                        tip1.SetActive(false);
                        tip2.SetActive(true);

                        if (lygame.LyAds.isAdReady(Singleton<Const>.Instance.AdList[0]))
                        {
                            unlockBtn.gameObject.SetActive(true);
                        }

                        giveUpBtn.gameObject.SetActive(true);
                        nextBtn.gameObject.SetActive(false);
                        boxBtn.gameObject.SetActive(false);
                        skinBgImg.gameObject.SetActive(false);

                        pifu.SetActive(true);
                        AudioManager.Instance.PlaySound(17);
                        // Removes the previously shown skin model so skinPos holds a single
                        // instance.
                        if (skinPos.childCount > 0)
                        {
                            Destroy(skinPos.GetChild(0).gameObject);
                        }
                        Instantiate(Singleton<CannonShot_ResManager>.Instance.LoadGunSkin("Skin1/" + data.newSkinID), skinPos);

                        // Progress restarts at 0 and newSkinID moves on before saving, so
                        // UnlockGunSkin refers to the just-awarded gun as newSkinID - 1.
                        data.currentSkinSchedule = 0;
                        data.newSkinID += 1;
                        Singleton<CannonShot_DataManager>.Instance.SaveByJson();
                    }
                    else
                    {
                        tip1.SetActive(true);
                        tip2.SetActive(false);

                        if (data.keyCount == 3)
                        {
                            boxBtn.gameObject.SetActive(true);
                            nextBtn.gameObject.SetActive(false);
                            unlockBtn.gameObject.SetActive(false);
                            giveUpBtn.gameObject.SetActive(false);
                        }
                        else
                        {
                            nextBtn.gameObject.SetActive(true);
                            boxBtn.gameObject.SetActive(false);
                            unlockBtn.gameObject.SetActive(false);
                            giveUpBtn.gameObject.SetActive(false);
                        }
                    }
                }
            }
        });
    }
    void UnlockGunSkin()
    {
        // The result callback only handles a failed ad open by showing a toast; success is handled
        // when the ad closes.
        lygame.OpenAdResultCallback openAdResultCallback = isSucces =>
        {
            if (!isSucces)
            {
                lygame.LyGames.showToast("暂无视频广告，请稍后再试");
            }
        };

        lygame.OnAdCloseCallback adCloseCallback = (isReward) =>
        {
            // Only a rewarded close unlocks and equips the awarded gun; closing early leaves the
            // panel and its buttons as they are.
            if (isReward)
            {
                data.gunList[data.newSkinID - 1] = true;
                data.currentGunID = data.newSkinID - 1;//切换枪支
                Singleton<CannonShot_DataManager>.Instance.SaveByJson();
                // With three keys the box panel takes precedence over loading the next level.
                if (data.keyCount == 3)
                {
                    OpenBoxPanel();
                }
                else
                {
                    Singleton<CannonShot_DataManager>.Instance.SaveByJson();
                    MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
                    Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
                    gamePanel.SetActive(true);
                    this.gameObject.SetActive(false);
                }
            }
        };
        lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[0], openAdResultCallback, adCloseCallback);
    }
    /// <summary>
    /// Saves before switching panels; the key box panel takes over from here.
    /// </summary>
    void OpenBoxPanel()
    {
        Singleton<CannonShot_DataManager>.Instance.SaveByJson();
        keyBoxPanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    void ReStartGame()
    {
        // isOldLv is set before LoadLv, and currentLv is stepped back to undo the increment from
        // OnEnable, so the just-finished level loads again.
        MonoSingleton<CannonShot_GameCol>.Instance.isOldLv = true;
        data.currentLv -= 1;
        MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
        gamePanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides all three keys and stars, which assumes both arrays have at least three entries, so
    /// the next OnEnable starts from a blank panel.
    /// </summary>
    void OnDisable()
    {
        for (int i = 0; i < 3; i++)
        {
            key[i].SetActive(false);
            starImg[i].SetActive(false);
        }
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;

        skinBgImg.gameObject.SetActive(true);
        pifu.SetActive(false);

        // Stops the loop timer from IncreaseProgress so it does not keep firing while the panel is
        // inactive; timer stays null if the panel closes before the one-second Invoke runs.
        if (timer != null)
        {
            MonoSingleton<TimersManager>.Instance.ClearTimer(timer.Delegate());
        }
    }
}
