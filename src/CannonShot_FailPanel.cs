/*
 * Shows the failure screen. On enable it plays an ad, shows the current level and turns on one key
 * image per held key. On disable it hides them all and resets the shared count. The retry button
 * reloads the level and returns to the game panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonShot_FailPanel : MonoBehaviour
{
    public Button reTryBtn;
    public Text currentLv;
    public Image[] keyImg;
    public GameObject gamePanel;


    private CannonShot_GameData data;

    void OnEnable()
    {
        data = Singleton<CannonShot_DataManager>.Instance.data;
        //广告
        lygame.LyAds.openAd(Singleton<Const>.Instance.AdList[8]);
        currentLv.text = data.currentLv.ToString();
        // keyCount must not exceed keyImg.Length.
        for (int i = 0; i < data.keyCount; i++)
        {
            keyImg[i].gameObject.SetActive(true);
        }
    }
    void Start () {
        reTryBtn.onClick.AddListener(ReStartGame);
    }

    private void ReStartGame()
    {
        MonoSingleton<CannonShot_GameCol>.Instance.isOldLv = true;
        MonoSingleton<CannonShot_GameCol>.Instance.LoadLv();
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
        gamePanel.SetActive(true);
        this.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        for (int i = 0; i < keyImg.Length; i++)
        {
            keyImg[i].gameObject.SetActive(false);
        }
        Singleton<CannonShot_DataManager>.Instance.currentCount = 0;
    }


}
