/*
 * Handles one box button on the box-opening panel. A click spends a key and plays the open
 * animation. About 0.7 seconds later, the shared click counter on the panel decides between a coin
 * prize and a skin prize. A coin prize picks an amount by weighted draw, adds it to the saved coin
 * total, refreshes the panel's label and flies pooled coin images to it. A skin prize unlocks and
 * selects the skin numbered `id` and opens the panel's prize window. Each prize saves the data,
 * and then the panel rechecks its buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
/// <summary>
/// 领取大瓷砖按钮种类
/// </summary>
public class CannonShot_BoxBtnItems : MonoBehaviour
{
    public GameObject openBoxPanel;
    public Text getCoinCount;
    public Image coinImg;
    public Image skinImg;
    public Button boxBtn;
    //开启特效
    public GameObject effects;
    //大瓷砖对象
    public GameObject box;
    
    /// <summary>
    /// Amount of the last coin prize, drawn from coinslist in GetCoinsPrize.
    /// </summary>
    private int coins;
    /// <summary>
    /// 1 for a skin prize and 2 for coins; it is set only in the click 4 to 8 branch of CloseBox.
    /// </summary>
    private int prizeKind;
    //当前小瓷砖种类
    public int id;
    //掉落金币数组
    List<int> coinslist=new List<int>() { 20, 25, 30, 35, 40, 45, 50 };
    //面板脚本
    CannonShot_OpenBoxPanel boxPanel;
    //数据类
    private CannonShot_GameData data;
    /// <summary>
    /// Holds each coin spawned by InitCoin and is replaced with a new list each time that coroutine
    /// starts.
    /// </summary>
    List<Transform> coinsImg=new List<Transform>();

    private void OnEnable()
    {
        // The panel reference is looked up on every enable, so it is ready before Start wires the
        // click handler. The button is shown again because Lottery and GetSkinPrize hide it.
        boxPanel = openBoxPanel.GetComponent<CannonShot_OpenBoxPanel>();
        boxBtn.gameObject.SetActive(true);
    }

    void Start () {
        // Lottery decrements keyCount on this DataManager game-data object.
        data = Singleton<CannonShot_DataManager>.Instance.data;
        boxBtn.onClick.AddListener(Lottery);
    }


    private void Lottery()
    {
        Debug.Log(id);
        // A click with no keys left does nothing. Otherwise one key is spent and the panel's
        // clickCount rises by one, and CloseBox later uses that count to pick the prize tier.
        if (data.keyCount > 0)
        {
            AudioManager.Instance.PlaySound(11, 1f);
            boxPanel.clickCount++;
            Debug.Log(boxPanel.clickCount);
            data.keyCount--;
            Debug.Log(data.keyCount);
            boxPanel.HideKeyImg(boxPanel.data.keyCount);
            box.GetComponent<Animator>().Play("UI-bx_003");
            effects.SetActive(true);


            // The prize is resolved 0.7 seconds later, after the open animation. Hiding the button
            // now stops a second click on the same box in the meantime.
            Invoke("CloseBox", 0.7f);
            boxBtn.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 根据每个元素的概率来随机返回1个元素
    /// </summary>
    /// <param name="rate">存放概率的数组(建议放10不整数倍的概率，比如3%=30/1000)</param>
    /// <param name="total">随机数的总范围</param>
    /// <returns>rate数组的元素索引</returns>
    public static int randRate(int[] rate, int total)
    {
        // Int Random.Range excludes its upper bound, so rand is 0..total inclusive. Each weight is
        // subtracted in turn until rand drops to zero or below. Example with {10, 90} and 100:
        // rand 0..10 returns 0 and 11..100 returns 1. The fallback 5 is reached only when the
        // weights sum to less than rand.
        int rand = Random.Range(0, total + 1);
        for (int i = 0; i < rate.Length; i++)
        {
            rand -= rate[i];
            if (rand <= 0)
            {
                return i;
            }
        }
        return 5;
    }

    /// <summary>
    /// Swaps the box and its effect for the reward display under child 0, then picks the prize by
    /// clickCount. Clicks 1 to 3 always give coins. Click 9 gives this item's skin whenever id is
    /// not 0 and the skin is not owned yet. Clicks 4 to 8 give that skin with weight 10 in 100, and
    /// coins otherwise.
    /// </summary>
    private void CloseBox()
    {
        box.SetActive(false);
        effects.SetActive(false);
        //金币瓷砖获取奖励
        transform.GetChild(0).gameObject.SetActive(true);
        //默认瓷砖 以及新瓷砖 都获取钱币
        if (boxPanel.clickCount <= 3)
        {
            GetCoinsPrize();
        }
        else if (boxPanel.clickCount==9)
        {
            if (id != 0&&boxPanel.data.bulletList[id] == false)
            { GetSkinPrize(); }
            else
            {
                GetCoinsPrize();
            }
        }
        else if(boxPanel.clickCount>3&&boxPanel.clickCount<9)
        {
            if(id!=0&& boxPanel.data.bulletList[id] == false)
            {
                Debug.Log(true);
                // randRate returns 0 or 1, so adding 1 maps it onto the case labels below; rand
                // 0..10 (11 of 101 values) gives the skin.
                prizeKind = randRate(new int[] { 10, 90 }, 100)+1;
                switch (prizeKind)
                {
                    //瓷砖
                    case 1:
                        Debug.Log(prizeKind);
                        GetSkinPrize();
                        break;
                    //金币
                    case 2:
                        Debug.Log(prizeKind);
                        GetCoinsPrize();
                        break;
                }
            }
            else
            {
                Debug.Log(false);
                GetCoinsPrize();
            }
        }

        // Called after every prize branch so the panel can refresh its button state.
        boxPanel.CheckBtnStatu();
    }

    /// <summary>
    /// The weights {20,20,20,10,10,10,10} over 0..100 map onto coinslist. rand 0..20 gives 20
    /// coins, 21..40 gives 25 and 41..60 gives 30. Each following band of ten gives 35, 40, 45 or
    /// 50.
    /// </summary>
    private void GetCoinsPrize()
    {
        //随机掉落的金币
        coins = coinslist[randRate(new int[]{ 20,20,20,10,10,10,10},100)];
        //奖励面板对象激活
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        skinImg.gameObject.SetActive(false);
        coinImg.sprite = Singleton<CannonShot_ResManager>.Instance.LoadSprits("coin");
        getCoinCount.text = coins.ToString();
        AudioManager.Instance.PlaySound(14, 1f);
        boxPanel.data.coinsCount += coins;
        boxPanel.coinCount.text =
       boxPanel.data.coinsCount.ToString();
        // Started by name so that OnDisable can stop it with StopCoroutine using the same string.
        StartCoroutine("InitCoin");
        Singleton<CannonShot_DataManager>.Instance.SaveByJson();
    }
    /// <summary>
    /// 获取瓷砖皮肤
    /// </summary>
    private void GetSkinPrize()
    {
        // Shows the skin sprite for id in place of the coin display. It marks that skin owned,
        // makes it the current bullet skin and saves before opening the panel's prize window.
        AudioManager.Instance.PlaySound(13, 1f);
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        skinImg.gameObject.SetActive(true);
        skinImg.sprite = Singleton<CannonShot_ResManager>.Instance.LoadBallSprits()[id];
        // id indexes both bulletList and the ball sprite array, so it must be within the range of
        // both.
        boxPanel.data.bulletList[id] = true;
        boxPanel.data.currentBulletID = id;
        Singleton<CannonShot_DataManager>.Instance.SaveByJson();
        boxBtn.gameObject.SetActive(false);
        boxPanel.getPrizePanel.SetActive(true);
    }

    /// <summary>
    /// 金币飞出来
    /// </summary>
    /// <returns></returns>
    IEnumerator InitCoin()
    {
        coinsImg = new List<Transform>();

        // The bound is drawn again on each loop check. Indexes below 20 always pass, and the loop
        // stops at the first later check whose draw is not above i, which gives 20 to 25 coins.
        for (int i = 0; i < Random.Range(20, 26); i++)
        {
            Transform coin = PoolManager.Pools["UIPool"].Spawn("coin");
            coinsImg.Add(coin);
            // Each coin starts within half a unit of this item. It flies to the coin counter in
            // one second with an accelerating ease and goes back to UIPool on arrival. Spawns are
            // 0.05 seconds apart.
            Vector2 offset = Random.insideUnitCircle*0.5f;
            coin.transform.position = new Vector3(transform.position.x + offset.x, transform.position.y + offset.y, transform.position.z);
            coin.transform.DOMove(boxPanel.coinCount.transform.position, 1).SetEase(Ease.InCirc).OnComplete(()=> {
                PoolManager.Pools["UIPool"].Despawn(coin);
            });
            yield return new WaitForSeconds(0.05f);
        }

    }


    private void OnDisable()
    {
        // Ends further spawning when the item is hidden; coins already spawned keep their running
        // tweens.
        StopCoroutine("InitCoin");
    }

}
