/*
 * Checks the game's rules on the fresh save and scene that GameTest builds. Each test sets fields
 * on the live data or writes the sign record, drives the scene with click, wait, hold and hit
 * commands, then asserts on which objects are active, on the live data, and on Saved. Saved builds
 * a new data manager, so asserting on it checks what reached the save rather than what is only in
 * memory. Some tests run a second round that relies on the state the first round left behind.
 */
using System.Linq;
using lygame;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PassStarsFollowTheScoreBandsAndEachStarAddsFourPercent()
    {
        // Level 1: 3 to win, 9 balls, so each star band is (int)(6 * 0.325) = 1 ball wide.
        foreach ((int score, int stars) in new[] { (2, 0), (3, 1), (4, 2), (5, 3) })
        {
            // ToPass moves on to the next level and fills the skin bar, so each round first puts
            // both back.
            Data.currentLv = 1;
            Data.currentSkinSchedule = 0;
            ToPass(score);
            // GameObject.Find returns only active objects, so this counts how many of Star0 to
            // Star2 are shown.
            Assert.Equal(stars, Enumerable.Range(0, 3).Count(i => Open($"Canvas/Pass/Stars/Star{i}")));
            // For example, three stars give 3 × 0.04 = 0.12, compared to five decimal places.
            Assert.Equal(0.04 * stars, Data.currentSkinSchedule, 5);
            // Hiding the pass screen stops the next round's checks from finding this round's
            // stars.
            GameObject.Find("Canvas/Pass").SetActive(false);
        }
    }

    [Fact]
    public void FullSkinBarAwardsTheNextCannonSkinToGiveUpOrUnlockByAd()
    {
        // Score 3 earns one star on level 1, and 0.96 + 0.04 fills the bar to 1.
        Data.currentSkinSchedule = 0.96;
        ToPass(3);
        Assert.True(Open("Canvas/Pass/NewSkin"));
        Assert.Equal("Skin1/1(Clone)", At<Transform>("Canvas/Pass/NewSkin/SkinPos").GetChild(0).name);
        Assert.False(Open("Canvas/Pass/UnlockBtn"));
        // On the save, the next skin to award has moved on to 2 and the bar is back at 0.
        Assert.Equal(2, Saved.newSkinID);
        Assert.Equal(0, Saved.currentSkinSchedule);
        Run("click Canvas/Pass/GiveUpBtn");
        Assert.False(Data.gunList[1]);
        Assert.Equal("2", TextAt("Canvas/HUD/Level"));

        // In the second round, three keys and a test ad mean unlocking the skin leads to the chest
        // screen.
        Data.currentSkinSchedule = 0.96;
        Data.keyCount = 3;
        LyAds.SetTestAd(true);
        ToPass(3);
        Run("click Canvas/Pass/UnlockBtn");
        Assert.True(Saved.gunList[2]);
        Assert.Equal(2, Data.currentGunID);
        Assert.True(Open("Canvas/Chests"));
    }

    [Fact]
    public void WithEveryCannonSkinAwardedThePassScreenStillOffersAWayOn()
    {
        // A newSkinID equal to the list's count leaves no skin to award.
        Data.newSkinID = Data.gunList.Count;
        ToPass(5);
        Assert.True(Open("Canvas/Pass/NextBtn"));
    }

    [Fact]
    public void WithThreeKeysThePassScreenOffersOnlyTheChest()
    {
        Data.keyCount = 3;
        ToPass(5);
        Assert.True(Open("Canvas/Pass/ChestBtn"));
        Assert.False(Open("Canvas/Pass/NextBtn"));
        Assert.False(Open("Canvas/Pass/ReplayBtn"));
    }

    [Fact]
    public void ReplayFromThePassScreenKeepsTheLevelNumber()
    {
        // Passing level 1 moves the level to 2, and replaying steps it back to 1.
        ToPass(5);
        Assert.Equal(2, Data.currentLv);
        Run("click Canvas/Pass/ReplayBtn");
        Assert.Equal(1, Data.currentLv);
        Assert.Equal("1", TextAt("Canvas/HUD/Level"));
    }

    [Fact]
    public void LevelsCyclePastTheTableAndShowTheKeyAgain()
    {
        // Level 6 loads lvIndex 1, so the levels wrap around; the wait gives the key time to
        // appear.
        Data.currentLv = 6;
        GameCol.LoadLv();
        Assert.Equal(1, GameCol.lvIndex);
        Run("wait 0.1");
        Assert.True(Open("Level1(Clone)/Key"));
    }

    [Fact]
    public void SignByAdPaysThreeTimesTheDay()
    {
        // One sign made yesterday makes today day 2, and the ad pays 900, which is three times
        // 300.
        SignedBefore(1, 1);
        LyAds.SetTestAd(true);
        Run("click Canvas/Main/SignBtn", "click Canvas/Sign/AdSignBtn", "wait 1.2");
        Assert.Equal(900, Data.coinsCount);
        Assert.Equal(2, GameSign.getSignNum(Singleton<Const>.Instance.modeId));
    }

    [Fact]
    public void DaySevenGivesCannonSkinSeventeenThenCoinsOnceOwned()
    {
        // Six signs ending yesterday make today day seven.
        SignedBefore(6, 1);
        Run("click Canvas/Main/SignBtn", "click Canvas/Sign/SignBtn");
        Assert.True(Saved.gunList[17]);
        Assert.Equal(17, Data.currentGunID);
        Assert.True(Open("Canvas/Sign"));
        Assert.Equal(0, Data.coinsCount);

        // Skin 17 is now owned, so day seven pays 1500 coins instead.
        SignedBefore(6, 1);
        Run("click Canvas/Sign/CloseBtn", "click Canvas/Main/SignBtn", "click Canvas/Sign/SignBtn", "wait 1.2");
        Assert.Equal(1500, Data.coinsCount);
    }

    [Fact]
    public void StreakRestartsAfterAWeekOrAMissedDay()
    {
        // One round signs after a full week and one after a missed day; both restart at day 1,
        // which pays 200.
        foreach ((int signs, int daysAgo) in new[] { (7, 1), (3, 2) })
        {
            int coins = Data.coinsCount;
            SignedBefore(signs, daysAgo);
            Run("click Canvas/Main/SignBtn");
            Assert.False(Open("Canvas/Sign/Day1/Signed"));
            Run("click Canvas/Sign/SignBtn", "wait 1.2");
            Assert.Equal(coins + 200, Data.coinsCount);
        }
    }

    [Fact]
    public void SignRefusedByTheServiceToastsAndPaysNothing()
    {
        Run("click Canvas/Main/SignBtn");
        // Signing today straight through GameSign makes the button's sign fail, which shows the
        // failure toast.
        GameSign.sign(Singleton<Const>.Instance.modeId, retCode => { });
        Run("click Canvas/Sign/SignBtn", "wait 1.2");
        Assert.Contains("toast: 签到失败", output.ToString());
        Assert.Equal(0, Data.coinsCount);
    }

    [Fact]
    public void NinthChestGivesCoinsWhenItsSkinIsOwned()
    {
        // With every bullet skin owned, no prize screen opens and the coin total must reach at
        // least 9 × 20.
        for (int i = 0; i < Data.bulletList.Count; i++) Data.bulletList[i] = true;
        LyAds.SetTestAd(true);
        ToChests();
        OpenChests(0, 8);
        Assert.False(Open("Canvas/Prize"));
        Assert.Equal(0, Data.currentBulletID);
        Assert.True(Data.coinsCount >= 9 * 20);
        Assert.False(Open("Canvas/Chests/AdKeysBtn"));
    }

    [Fact]
    public void PortalMovesTheBallToItsExitAtTheSameSpeed()
    {
        // The hold lets the launched ball reach its speed before the portal is hit.
        Data.currentLv = 4;
        GameCol.LoadLv();
        Run("click Canvas/Main/StartBtn", "hold 0.1");
        Rigidbody ball = PoolManager.Pools["Ball"].First().GetComponent<Rigidbody>();
        float speed = ball.velocity.magnitude;
        Run("hit Level4(Clone)/Portal");
        Assert.Equal(speed, ball.velocity.magnitude, 3);
        Assert.Equal("(3.00, 4.00, 0.00)", ball.transform.position.ToString());
    }
}
