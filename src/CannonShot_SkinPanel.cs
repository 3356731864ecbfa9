/*
 * Skin screen: each activation puts the current cannon model in the preview, Start wires the close
 * button, and ChangeCurrentChoose moves the selection mark among sibling skin buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皮肤界面：标记选中的皮肤，预览当前炮筒
/// </summary>
public class CannonShot_SkinPanel : MonoBehaviour
{
    //炮筒预览的旋转节点（挂 CannonShot_GunSkinCol）
    public Transform gunSkinPos;
    public Button closeBtn;

    private void OnEnable()
    {
        ChooseCurrentGunSkin(Singleton<CannonShot_DataManager>.Instance.data.currentGunID);
    }

    void Start()
    {
        closeBtn.onClick.AddListener(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// 选中标记（皮肤按钮的第 3 个子物体）只留在 item 上
    /// </summary>
    public void ChangeCurrentChoose(Transform item)
    {
        for (int i = 0; i < item.parent.childCount; i++)
        {
            // Every sibling needs at least three children, since the mark is child 2.
            item.parent.GetChild(i).GetChild(2).gameObject.SetActive(false);
        }
        item.GetChild(2).gameObject.SetActive(true);
    }

    public void ChooseCurrentGunSkin(int id)
    {
        if (gunSkinPos.childCount > 0)
        {
            // Unity's Destroy takes effect at the end of the frame, so only the model present
            // before this call is removed.
            Destroy(gunSkinPos.GetChild(0).gameObject);
        }
        Instantiate(Singleton<CannonShot_ResManager>.Instance.LoadGunSkin("Skin1/" + id), gunSkinPos);
    }
}
