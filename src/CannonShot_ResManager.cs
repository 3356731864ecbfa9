/*
 * Loads sprites and cannon models from Resources. Each of the four sprite sets is loaded on its
 * first request and kept for later calls. A set holds files <folder>0 to <folder>n-1, where n is
 * the length of the matching list in the save data. LoadSprits and LoadGunSkin load on every call.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 资源加载：图片和炮筒模型都从 Resources 读取，每个皮肤一张图
/// </summary>
public class CannonShot_ResManager
{
    private Sprite[] ballSprites;
    private Sprite[] gunSprites;
    private Sprite[] gunBgSprites;
    private Sprite[] gunSkinSprites;

    public Sprite LoadSprits(string name)
    {
        return Resources.Load<Sprite>("UI/" + name);
    }

    public Sprite[] LoadBallSprits()
    {
        // With default data the ball set is BallSkin/0 to BallSkin/9. Resources.Load gives null
        // for a missing file, so that slot holds null.
        return ballSprites ?? (ballSprites = LoadAll("BallSkin/", Singleton<CannonShot_DataManager>.Instance.data.bulletList.Count));
    }

    public Sprite[] LoadGunSprits()
    {
        return gunSprites ?? (gunSprites = LoadAll("GunSkin/", Singleton<CannonShot_DataManager>.Instance.data.gunList.Count));
    }

    public Sprite[] LoadGunBgSprits()
    {
        return gunBgSprites ?? (gunBgSprites = LoadAll("GunSkinBg/", Singleton<CannonShot_DataManager>.Instance.data.gunList.Count));
    }

    public Sprite[] LoadGunSkinSprits()
    {
        return gunSkinSprites ?? (gunSkinSprites = LoadAll("GunSkinProgress/", Singleton<CannonShot_DataManager>.Instance.data.gunList.Count));
    }

    //炮筒模型
    public GameObject LoadGunSkin(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    private static Sprite[] LoadAll(string folder, int count)
    {
        return Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>(folder + i)).ToArray();
    }
}
