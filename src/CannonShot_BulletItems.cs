/*
 * Drives one bullet-skin button in the skin panel. On enable it shows the skin icon and shows the
 * second child with the same sprite only while the skin is not owned. If it is the current skin,
 * it reports itself to the skin panel. Clicking an owned skin selects it and saves; clicks on
 * unowned skins are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
//瓷砖皮肤按钮的类
public class CannonShot_BulletItems : MonoBehaviour
{
    public int itemId;

    public CannonShot_SkinPanel skinPanel;


    private CannonShot_GameData data;
    private void OnEnable()
    {
        data = Singleton<CannonShot_DataManager>.Instance.data;
        transform.GetChild(0).GetComponent<Image>().sprite=Singleton<CannonShot_ResManager>.Instance.LoadBallSprits()[itemId];
        if (data.bulletList[itemId])
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(1).GetComponent<Image>().sprite= Singleton<CannonShot_ResManager>.Instance.LoadBallSprits()[itemId];
        }

        if (data.currentBulletID == itemId)
        {
            skinPanel.ChangeCurrentChoose(this.transform);
        }
    }
    void Start () {
        gameObject.GetComponent<Button>().onClick.AddListener(ChooseCurrentSkin);
    }

    private void ChooseCurrentSkin()
    {
        Debug.Log(itemId);
        if (data.bulletList[itemId])
        {
            data.currentBulletID = itemId;
            skinPanel.ChangeCurrentChoose(this.transform);
            Singleton<CannonShot_DataManager>.Instance.SaveByJson();
        }
    }
}
