/*
 * Shows a seven-day sign-in panel that pays coins for each day of a consecutive streak, or a gun
 * on the seventh day, using the streak GameSign keeps under the current mode id. Each time the
 * panel opens it reads the shared game data, decides which buttons are usable, and calls
 * CheckItemStatus. CheckItemStatus loads the streak count, restarts it after a full week or a
 * missed day, and marks the days already claimed. Both sign buttons end in GameSign.sign, but the
 * ad button gets there only after a rewarded ad and pays three times the plain amount. On success
 * the reward is added at once and a coin icon flies to the counter; when it lands the totals are
 * shown, saved and redrawn, and the panel closes.
 */
using lygame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CannonShot_SignPanel : MonoBehaviour
{
	/// <summary>
	/// One entry per day; the third child of each is the claimed mark, which CheckItemStatus turns
	/// on or off.
	/// </summary>
	public Transform[] items;

	public Text coinCountTxt;

	public Text day7countTxt;

	public Button closeBtn;

	public Button signBtn;

	public Button signByAdsBtn;

	/// <summary>
	/// The number of days already signed in the current streak, as read from GameSign. It also
	/// picks the reward case, so a value of 3 pays the fourth day's prize, and -1 means the count
	/// could not be read.
	/// </summary>
	public int continuousSignTimes;

	/// <summary>
	/// A coin icon that flies to coinCountTxt; its first child holds the amount text shown during
	/// the flight.
	/// </summary>
	public GameObject imgDiamond;

	private CannonShot_GameData data;

	/// <summary>
	/// True while gun 17 is not yet owned, in which case the seventh day grants that gun instead of
	/// coins.
	/// </summary>
	private bool isSkinPrize;

	private bool isCoinPrize;

	private int currentID;

	private void OnEnable()
	{
		// This runs on every opening, so button states, the skin choice and the streak marks are
		// recomputed each time the panel is shown.
		data = Singleton<CannonShot_DataManager>.Instance.data;
		coinCountTxt.text = string.Concat(data.coinsCount);
		imgDiamond.SetActive(value: false);
		// Ad readiness is checked only here, so if no ad was ready the ad button stays hidden
		// until the panel is opened again.
		if (LyAds.isAdReady(Singleton<Const>.Instance.AdList[3]))
		{
			signByAdsBtn.gameObject.SetActive(value: true);
		}
		else
		{
			signByAdsBtn.gameObject.SetActive(value: false);
		}
		// Both buttons are disabled when today's sign-in is not needed; CheckItemStatus below may
		// still disable them if the count can't be read.
		if (GameSign.isNeedSign(Singleton<Const>.Instance.modeId))
		{
			signBtn.interactable = true;
			signByAdsBtn.interactable = true;
		}
		else
		{
			signBtn.interactable = false;
			signByAdsBtn.interactable = false;
		}
		if (data.gunList[17])
		{
			isSkinPrize = false;
		}
		else
		{
			isSkinPrize = true;
		}
		CheckItemStatus();
	}

	private void Start()
	{
		// The listeners are added once in Start rather than in OnEnable, so reopening the panel
		// does not add duplicate handlers.
		signBtn.onClick.AddListener(SignClick);
		signByAdsBtn.onClick.AddListener(SignByAdsClick);
		closeBtn.onClick.AddListener(ClosePanelClick);
	}

	private void CheckItemStatus()
	{
		// A result of -1 stops the method early with both buttons off and the item marks left as
		// they were.
		continuousSignTimes = GameSign.getSignNum(Singleton<Const>.Instance.modeId);
		Debug.Log(continuousSignTimes);
		if (continuousSignTimes == -1)
		{
			signBtn.interactable = false;
			signByAdsBtn.interactable = false;
			Debug.Log("Can't acquire continuous signTimes! SignIn forbidden.");
			return;
		}
		// A count of 7 means a full week is done, so the streak restarts at 0 before the items
		// are drawn.
		if (continuousSignTimes >= 7)
		{
			GameSign.resetSignNum(Singleton<Const>.Instance.modeId);
			// The reset happens inside GameSign, so the count is read again rather than set to
			// zero here, and that reread can also fail.
			continuousSignTimes = GameSign.getSignNum(Singleton<Const>.Instance.modeId);
			if (continuousSignTimes == -1)
			{
				signBtn.interactable = false;
				signByAdsBtn.interactable = false;
				Debug.Log("Reset: Can't acquire continuous signTimes! SignIn forbidden.");
				return;
			}
		}
		// If more than one day has passed since the last sign-in, the streak is broken and is
		// reset and reread; an interval of 0 or 1 keeps it.
		if (GameSign.getLastAndCurrentIntervalSignDay(Singleton<Const>.Instance.modeId) > 1)
		{
			GameSign.resetSignNum(Singleton<Const>.Instance.modeId);
			continuousSignTimes = GameSign.getSignNum(Singleton<Const>.Instance.modeId);
			Debug.Log(continuousSignTimes);
			if (continuousSignTimes == -1)
			{
				signBtn.interactable = false;
				signByAdsBtn.interactable = false;
				Debug.Log("Reset: Can't acquire continuous signTimes! SignIn forbidden.");
				return;
			}
		}
		for (int i = 0; i < items.Length; i++)
		{
			// For example, a count of 3 turns on the marks of items 0, 1 and 2 and turns them off
			// on the rest, so stale marks from an earlier streak are cleared.
			if (i < continuousSignTimes)
			{
				items[i].GetChild(2).gameObject.SetActive(value: true);
			}
			else
			{
				items[i].GetChild(2).gameObject.SetActive(value: false);
			}
		}
	}

	private void SignClick()
	{
		// The reward is chosen from continuousSignTimes as read before signing, so days one to six
		// pay 200, 300, 400, 500, 600 and 700 coins.
		GameSign.sign(Singleton<Const>.Instance.modeId, delegate(int retCode)
		{
			// Any retCode other than 0, -1 or 1 leaves the buttons and coins untouched.
			if (retCode == 0)
			{
				// The buttons are disabled before the one-second tween starts, so the panel cannot
				// trigger another sign while the reward is flying.
				signBtn.interactable = false;
				signByAdsBtn.interactable = false;
				// A count outside 0 to 6 matches no case, so the buttons end up disabled but
				// nothing is paid.
				switch (continuousSignTimes)
				{
				case 0:
					// The coins are added at once, but the data is saved only in OnComplete after
					// the tween ends.
					data.coinsCount += 200;
					imgDiamond.gameObject.SetActive(value: true);
					imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "200";
					AudioManager.Instance.PlaySound(14, 1f);
					// The icon moves over one second to the coin label's world position. When it
					// lands, both coin labels are refreshed, the data is saved, the marks are
					// redrawn from the new streak count and the panel hides.
					imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
					{
						coinCountTxt.text = string.Concat(data.coinsCount);
						MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
						CheckItemStatus();
						base.gameObject.SetActive(value: false);
					});
					break;
				case 1:
					data.coinsCount += 300;
					imgDiamond.gameObject.SetActive(value: true);
					imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "300";
					AudioManager.Instance.PlaySound(14, 1f);
					imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
					{
						coinCountTxt.text = string.Concat(data.coinsCount);
						MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
						CheckItemStatus();
						base.gameObject.SetActive(value: false);
					});
					break;
				case 2:
					data.coinsCount += 400;
					imgDiamond.gameObject.SetActive(value: true);
					imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "400";
					AudioManager.Instance.PlaySound(14, 1f);
					imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
					{
						coinCountTxt.text = string.Concat(data.coinsCount);
						MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
						CheckItemStatus();
						base.gameObject.SetActive(value: false);
					});
					break;
				case 3:
					data.coinsCount += 500;
					imgDiamond.gameObject.SetActive(value: true);
					imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "500";
					AudioManager.Instance.PlaySound(14, 1f);
					imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
					{
						coinCountTxt.text = string.Concat(data.coinsCount);
						MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
						CheckItemStatus();
						base.gameObject.SetActive(value: false);
					});
					break;
				case 4:
					data.coinsCount += 600;
					imgDiamond.gameObject.SetActive(value: true);
					imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "600";
					AudioManager.Instance.PlaySound(14, 1f);
					imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
					{
						coinCountTxt.text = string.Concat(data.coinsCount);
						MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
						CheckItemStatus();
						base.gameObject.SetActive(value: false);
					});
					break;
				case 5:
					data.coinsCount += 700;
					imgDiamond.gameObject.SetActive(value: true);
					imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "700";
					AudioManager.Instance.PlaySound(14, 1f);
					imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
					{
						coinCountTxt.text = string.Concat(data.coinsCount);
						MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
						CheckItemStatus();
						base.gameObject.SetActive(value: false);
					});
					break;
				case 6:
					// On day seven, an unowned gun 17 is granted and equipped and the data is
					// saved right away, with no coin animation. If the gun is already owned, day
					// seven pays 1500 coins instead.
					if (isSkinPrize)
					{
						data.gunList[17] = true;
						data.currentGunID = 17;
						Singleton<CannonShot_DataManager>.Instance.SaveByJson();
					}
					else
					{
						data.coinsCount += 1500;
						imgDiamond.gameObject.SetActive(value: true);
						imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "1500";
						AudioManager.Instance.PlaySound(14, 1f);
						imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
						{
							coinCountTxt.text = string.Concat(data.coinsCount);
							MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
							Singleton<CannonShot_DataManager>.Instance.SaveByJson();
							CheckItemStatus();
							base.gameObject.SetActive(value: false);
						});
					}
					break;
				}
			}
			else if (retCode == -1)
			{
				Debug.Log("Network Error. Sign in FAILED!");
				LyGames.showToast("网络异常，签到失败");
			}
			else if (retCode == 1)
			{
				Debug.Log("Sign in FAILED!");
				LyGames.showToast("签到失败");
			}
		});
	}

	private void SignByAdsClick()
	{
		// openAd takes two callbacks. The first reports whether an ad could be shown and only
		// raises a toast when it could not; the second reports whether the reward was earned, and
		// only then does the sign-in run.
		LyAds.openAd(Singleton<Const>.Instance.AdList[3], delegate(bool isSucces)
		{
			if (!isSucces)
			{
				LyGames.showToast("暂无视频广告，请稍后再试");
			}
		}, delegate(bool isReward)
		{
			if (isReward)
			{
				GameSign.sign(Singleton<Const>.Instance.modeId, delegate(int retCode)
				{
					if (retCode == 0)
					{
						signBtn.interactable = false;
						signByAdsBtn.interactable = false;
						// The flow is the same as in SignClick with every amount tripled: 600,
						// 900, 1200, 1500, 1800 and 2100 for days one to six.
						switch (continuousSignTimes)
						{
						case 0:
							data.coinsCount += 600;
							imgDiamond.gameObject.SetActive(value: true);
							imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "600";
							AudioManager.Instance.PlaySound(14, 1f);
							imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
							{
								coinCountTxt.text = string.Concat(data.coinsCount);
								MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
								CheckItemStatus();
								base.gameObject.SetActive(value: false);
							});
							break;
						case 1:
							data.coinsCount += 900;
							imgDiamond.gameObject.SetActive(value: true);
							imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "900";
							AudioManager.Instance.PlaySound(14, 1f);
							imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
							{
								coinCountTxt.text = string.Concat(data.coinsCount);
								MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
								CheckItemStatus();
								base.gameObject.SetActive(value: false);
							});
							break;
						case 2:
							data.coinsCount += 1200;
							imgDiamond.gameObject.SetActive(value: true);
							imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "1200";
							AudioManager.Instance.PlaySound(14, 1f);
							imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
							{
								coinCountTxt.text = string.Concat(data.coinsCount);
								MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
								CheckItemStatus();
								base.gameObject.SetActive(value: false);
							});
							break;
						case 3:
							data.coinsCount += 1500;
							imgDiamond.gameObject.SetActive(value: true);
							imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "1500";
							AudioManager.Instance.PlaySound(14, 1f);
							imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
							{
								coinCountTxt.text = string.Concat(data.coinsCount);
								MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
								CheckItemStatus();
								base.gameObject.SetActive(value: false);
							});
							break;
						case 4:
							data.coinsCount += 1800;
							imgDiamond.gameObject.SetActive(value: true);
							imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "1800";
							AudioManager.Instance.PlaySound(14, 1f);
							imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
							{
								coinCountTxt.text = string.Concat(data.coinsCount);
								MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
								CheckItemStatus();
								base.gameObject.SetActive(value: false);
							});
							break;
						case 5:
							data.coinsCount += 2100;
							imgDiamond.gameObject.SetActive(value: true);
							imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "2100";
							AudioManager.Instance.PlaySound(14, 1f);
							imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
							{
								coinCountTxt.text = string.Concat(data.coinsCount);
								MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
								CheckItemStatus();
								base.gameObject.SetActive(value: false);
							});
							break;
						case 6:
							// As with the plain button, an unowned gun 17 is granted and equipped
							// here; otherwise 4500 coins are paid, which is three times 1500.
							if (isSkinPrize)
							{
								data.gunList[17] = true;
								data.currentGunID = 17;
								Singleton<CannonShot_DataManager>.Instance.SaveByJson();
							}
							else
							{
								data.coinsCount += 4500;
								imgDiamond.gameObject.SetActive(value: true);
								imgDiamond.transform.GetChild(0).GetComponent<Text>().text = "4500";
								AudioManager.Instance.PlaySound(14, 1f);
								imgDiamond.transform.DOMove(coinCountTxt.transform.position, 1f).SetEase(Ease.InOutCirc).OnComplete(delegate
								{
									coinCountTxt.text = string.Concat(data.coinsCount);
									MonoSingleton<CannonShot_MainPanel>.Instance.coinCount.text = coinCountTxt.text;
									Singleton<CannonShot_DataManager>.Instance.SaveByJson();
									CheckItemStatus();
									base.gameObject.SetActive(value: false);
								});
							}
							break;
						}
					}
					else if (retCode == -1)
					{
						// Here GameSign reported a network failure; the ad has already been
						// watched at this point, but no reward is applied.
						Debug.Log("Network Error. Sign in FAILED!");
						LyGames.showToast("网络异常，签到失败");
					}
					else if (retCode == 1)
					{
						Debug.Log("Sign in FAILED!");
						LyGames.showToast("签到失败");
					}
				});
			}
		});
	}

	private void ClosePanelClick()
	{
		// Only hiding is needed, because the next activation runs OnEnable, which recomputes the
		// buttons and marks.
		base.gameObject.SetActive(value: false);
	}
}
