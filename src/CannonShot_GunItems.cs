/*
 * Drives one gun-skin button. On enable it shows the gun icon and shows the second child with the
 * same sprite only while the gun is not owned. If it is the current gun, it highlights itself in
 * the skin panel. Clicking an owned gun selects it, saves, and has the skin panel swap the shown
 * barrel; clicks on unowned guns are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
//炮筒皮肤按钮的类
public class CannonShot_GunItems : MonoBehaviour
{
    public int itemId;

    public CannonShot_SkinPanel skinPanel;


    private CannonShot_GameData data;
    private void OnEnable()
    {
        data = Singleton<CannonShot_DataManager>.Instance.data;
        transform.GetChild(0).GetComponent<Image>().sprite = Singleton<CannonShot_ResManager>.Instance.LoadGunSprits()[itemId];
        if (data.gunList[itemId])
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(1).GetComponent<Image>().sprite = Singleton<CannonShot_ResManager>.Instance.LoadGunSprits()[itemId];
        }

        if (data.currentGunID == itemId)
        {
            skinPanel.ChangeCurrentChoose(this.transform);
        }
    }
    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(ChooseCurrentSkin);
    }

    private void ChooseCurrentSkin()
    {
        if (data.gunList[itemId])
        {
            data.currentGunID = itemId;
            skinPanel.ChangeCurrentChoose(this.transform);
            //记录数据
            Singleton<CannonShot_DataManager>.Instance.SaveByJson();

            //实例化炮筒
            skinPanel.ChooseCurrentGunSkin(itemId);
        }
    }
}
