/*
 * Shows the bullet skin just won, read from the saved current bullet id on each enable. The
 * confirm button closes the panel and, for ids below 27, opens the pass panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonShot_GetPrizePanel : MonoBehaviour
{
    public Image skinImg;
    public Button sureBtn;

    private CannonShot_GameData data;
    public GameObject passPanel;
    private void OnEnable()
    {
        data = Singleton<CannonShot_DataManager>.Instance.data;
        skinImg.sprite = Singleton<CannonShot_ResManager>.Instance.LoadBallSprits()[data.currentBulletID];
    }
    void Start () {

        sureBtn.onClick.AddListener(
            () => {
                // An id of 27 or above only closes this panel.
                if (data.currentBulletID<27)
                {
                    //进入过关界面
                    passPanel.SetActive(true);
                    gameObject.SetActive(false);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
           );
	}

    
}
