using System.Linq;
using lygame;
using UnityEngine;
using Xunit;

/// <summary>One test for each thing the player can do.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void HomeShowsCoinsAndOpensHudSignAndSkins()
    {
        Data.coinsCount = 120;
        Run("click Canvas/Main/StartBtn");
        Assert.True(Open("Canvas/HUD"));
        Assert.False(Open("Canvas/Main"));
        Run("click Canvas/HUD/RestartBtn", "click Canvas/Main/SignBtn", "click Canvas/Main/SkinsBtn");
        Assert.Equal("120", TextAt("Canvas/Main/Coins"));
        Assert.True(Open("Canvas/Sign"));
        Assert.True(Open("Canvas/Skins"));
    }

    [Fact]
    public void PlayFiresScoresFillsStarsAndPasses()
    {
        Run("click Canvas/Main/StartBtn");
        Assert.Equal("1", TextAt("Canvas/HUD/Level"));
        Assert.Equal("/3", TextAt("Canvas/HUD/BucketCounts/Bucket0/Target"));
        Run("hold 0.5");
        Assert.Equal("3", TextAt("Canvas/HUD/CannonCounts/Cannon0/Balls"));
        Hit("Tong0", 3);
        Assert.Equal("3", TextAt("Canvas/HUD/BucketCounts/Bucket0/Count"));
        Assert.True(Open("Canvas/HUD/BucketCounts/Bucket0/Done"));
        Assert.True(Open("Canvas/HUD/Stars"));
        Hit("Tong0");
        Assert.Equal(1, At<UnityEngine.UI.Image>("Canvas/HUD/Stars/Star1").fillAmount);
        Hit("Tong0");
        Assert.Equal(1, At<UnityEngine.UI.Image>("Canvas/HUD/Stars/Star2").fillAmount);
        Run("wait 1.9");
        Assert.False(Open("Canvas/Pass"));
        Run("wait 0.2");
        Assert.True(Open("Canvas/Pass"));
        Assert.False(Open("Canvas/HUD"));
    }

    [Fact]
    public void TutorialTipsShowOnceOnLevelsOneAndFiveAndClose()
    {
        Run("click Canvas/Main/StartBtn");
        Assert.True(Open("Canvas/HUD/Tips/Tip1"));
        Run("click Canvas/HUD/Tips/Tip1/CloseBtn");
        Assert.False(Open("Canvas/HUD/Tips/Tip1"));
        Run("click Canvas/HUD/RestartBtn", "click Canvas/Main/StartBtn");
        Assert.False(Open("Canvas/HUD/Tips/Tip1"));
        Data.currentLv = 5;
        Run("click Canvas/HUD/RestartBtn");
        GameCol.LoadLv();
        Run("click Canvas/Main/StartBtn");
        Assert.True(Open("Canvas/HUD/Tips/Tip2"));
        Run("click Canvas/HUD/Tips/Tip2/CloseBtn");
        Assert.False(Open("Canvas/HUD/Tips/Tip2"));
    }

    [Fact]
    public void SettleShowsWhenBallsRunOutAndPassesWithEveryBucketAtTarget()
    {
        Run("click Canvas/Main/StartBtn");
        Assert.False(Open("Canvas/HUD/SettleBtn"));
        Run("hold 1");
        Assert.True(Open("Canvas/HUD/SettleBtn"));
        Hit("Tong0", 3);
        Run("click Canvas/HUD/SettleBtn");
        Assert.True(Open("Canvas/Pass"));
        Assert.True(Open("Canvas/Pass/Stars/Star0"));
    }

    [Fact]
    public void RestartReloadsTheSameLevelAndShowsHome()
    {
        Run("click Canvas/Main/StartBtn", "hold 0.5", "click Canvas/HUD/RestartBtn");
        Assert.True(Open("Canvas/Main"));
        Assert.False(Open("Canvas/HUD"));
        Run("click Canvas/Main/StartBtn");
        Assert.Equal("1", TextAt("Canvas/HUD/Level"));
        Assert.Equal("9", TextAt("Canvas/HUD/CannonCounts/Cannon0/Balls"));
        Assert.Equal(9, GameCol.CurrentBallCount);
    }

    [Fact]
    public void MoreBallsByAdToastsWithoutAdAndAddsTenWhenRewarded()
    {
        Run("click Canvas/Main/StartBtn", "click Canvas/HUD/AddBallsBtn");
        Assert.Contains("toast: 暂无视频广告，请稍后再试", output.ToString());
        Assert.Equal("9", TextAt("Canvas/HUD/CannonCounts/Cannon0/Balls"));
        LyAds.SetTestAd(true);
        Run("click Canvas/HUD/AddBallsBtn");
        Assert.Equal("19", TextAt("Canvas/HUD/CannonCounts/Cannon0/Balls"));
        Assert.Equal(19, GameCol.CurrentBallCount);
    }

    [Fact]
    public void PassScreenShowsStarsFillsTheSkinBarAndGoesToTheNextLevel()
    {
        Data.keyCount = 1;
        Singleton<CannonShot_DataManager>.Instance.currentCount = 5;
        GameCol.PassLv();
        Assert.Equal("1", TextAt("Canvas/Pass/Level"));
        Assert.True(Open("Canvas/Pass/Stars/Star2"));
        Assert.True(Open("Canvas/Pass/Keys/Key0"));
        Assert.Equal("0%", TextAt("Canvas/Pass/Progress"));
        Run("wait 1.12");
        Assert.Equal("2%", TextAt("Canvas/Pass/Progress"));
        Run("wait 1");
        Assert.Equal("12%", TextAt("Canvas/Pass/Progress"));
        Run("click Canvas/Pass/NextBtn");
        Assert.Equal("2", TextAt("Canvas/HUD/Level"));
        Assert.Equal(2, GameCol.lvIndex);
    }

    [Fact]
    public void FailScreenShowsLevelAndKeysAndRetriesTheSameLevel()
    {
        Data.keyCount = 2;
        Run("click Canvas/Main/StartBtn", "hold 1", "click Canvas/HUD/SettleBtn");
        Assert.Equal("1", TextAt("Canvas/Fail/Level"));
        Assert.True(Open("Canvas/Fail/Keys/Key1"));
        Assert.False(Open("Canvas/Fail/Keys/Key2"));
        Run("click Canvas/Fail/RetryBtn");
        Assert.False(Open("Canvas/Fail"));
        Assert.Equal("1", TextAt("Canvas/HUD/Level"));
        Assert.Equal("9", TextAt("Canvas/HUD/CannonCounts/Cannon0/Balls"));
    }

    [Fact]
    public void SignInPaysDayOneMarksItAndRefusesASecondSignToday()
    {
        Run("click Canvas/Main/SignBtn", "click Canvas/Sign/SignBtn");
        Assert.False(At<UnityEngine.UI.Button>("Canvas/Sign/SignBtn").interactable);
        Run("wait 1.2");
        Assert.False(Open("Canvas/Sign"));
        Assert.Equal("200", TextAt("Canvas/Main/Coins"));
        Assert.Equal(200, Saved.coinsCount);
        Run("click Canvas/Main/SignBtn", "click Canvas/Sign/SignBtn");
        Assert.True(Open("Canvas/Sign/Day1/Signed"));
        Assert.False(Open("Canvas/Sign/Day2/Signed"));
        Assert.Equal(200, Data.coinsCount);
    }

    [Fact]
    public void ChestsSpendAKeyEachPayCoinsAndContinueToTheNextLevel()
    {
        ToChests();
        Assert.True(Open("Canvas/Chests/Keys/Key2"));
        OpenChests(0, 0);
        Assert.Equal(2, Data.keyCount);
        Assert.False(Open("Canvas/Chests/Keys/Key2"));
        int coins = int.Parse(TextAt("Canvas/Chests/Chest0/Prize/Coins/Amount"));
        Assert.Contains(coins, new[] { 20, 25, 30, 35, 40, 45, 50 });
        Assert.Equal(coins.ToString(), TextAt("Canvas/Chests/Coins"));
        Assert.True(Count("UIPool") > 0);
        OpenChests(1, 2);
        Assert.True(Open("Canvas/Chests/AdKeysBtn"));
        Assert.False(Open("Canvas/Prize"));
        Run("wait 3");
        Assert.Equal(0, Count("UIPool"));
        Run("click Canvas/Chests/ContinueBtn");
        Assert.Equal("2", TextAt("Canvas/HUD/Level"));
    }

    [Fact]
    public void PrizeScreenShowsTheBallSkinWonOnTheNinthChestAndReturns()
    {
        for (int i = 0; i < 9; i++) Data.bulletList[i] = true;
        LyAds.SetTestAd(true);
        ToChests();
        OpenChests(0, 8);
        Assert.True(Open("Canvas/Prize"));
        Assert.Equal("BallSkin/9", At<UnityEngine.UI.Image>("Canvas/Prize/Skin").sprite.name);
        Assert.True(Saved.bulletList[9]);
        Assert.Equal(9, Saved.currentBulletID);
        Run("click Canvas/Prize/OkBtn");
        Assert.False(Open("Canvas/Prize"));
        Assert.True(Open("Canvas/Chests/ContinueBtn"));
    }

    [Fact]
    public void BallSkinsOwnedAreChosenAndSavedLockedAreNot()
    {
        Data.bulletList[3] = true;
        Run("click Canvas/Main/SkinsBtn");
        Assert.True(Open("Canvas/Skins/Balls/Ball0/Mark"));
        Assert.True(Open("Canvas/Skins/Balls/Ball4/Lock"));
        Assert.False(Open("Canvas/Skins/Balls/Ball3/Lock"));
        Run("click Canvas/Skins/Balls/Ball4");
        Assert.Equal(0, Data.currentBulletID);
        Run("click Canvas/Skins/Balls/Ball3");
        Assert.True(Open("Canvas/Skins/Balls/Ball3/Mark"));
        Assert.False(Open("Canvas/Skins/Balls/Ball0/Mark"));
        Assert.Equal(3, Saved.currentBulletID);
    }

    [Fact]
    public void CannonSkinChosenIsSavedPreviewedTurningAndWornInTheLevel()
    {
        Data.gunList[2] = true;
        Run("click Canvas/Main/SkinsBtn");
        Transform preview = At<Transform>("Canvas/Skins/Preview");
        Assert.Equal("Skin1/0(Clone)", preview.GetChild(0).name);
        Run("click Canvas/Skins/Cannons/Cannon5");
        Assert.Equal(0, Data.currentGunID);
        Run("click Canvas/Skins/Cannons/Cannon2");
        Assert.True(Open("Canvas/Skins/Cannons/Cannon2/Mark"));
        Assert.Equal(2, Saved.currentGunID);
        Assert.Equal("Skin1/2(Clone)", preview.GetChild(0).name);
        Assert.Equal(1, preview.childCount);
        Quaternion before = preview.rotation;
        Run("wait 0.1");
        Assert.NotEqual(before, preview.rotation);
        GameCol.LoadLv();
        Assert.Equal("Skin1/2(Clone)", GameCol.Guns[0].transform.GetChild(0).name);
    }

    [Fact]
    public void KeyIsTakenOnceAndEffectsReturnToTheirPool()
    {
        Run("click Canvas/Main/StartBtn", "hold 0.2", "hit Level1(Clone)/Key");
        Assert.Equal(1, Data.keyCount);
        Assert.True(Saved.isNoKey[1]);
        Assert.True(Open("Canvas/HUD/Keys/Key0"));
        Run("wait 2.1");
        Assert.False(Open("Level1(Clone)/Key"));
        Run("click Canvas/HUD/RestartBtn");
        Assert.False(Open("Level1(Clone)/Key"));
        Run("hit Level1(Clone)/Tong0");
        Assert.Equal(1, Count("TX"));
        Run("wait 1");
        Assert.Equal(0, Count("TX"));
    }

    [Fact]
    public void ProgressIsSavedAndLoadedAtTheNextStart()
    {
        Run("click Canvas/Main/StartBtn", "hold 1");
        Hit("Tong0", 5);
        Run("wait 4.5", "click Canvas/Pass/NextBtn");
        CannonShot_GameData saved = Saved;
        Assert.Equal(2, saved.currentLv);
        Assert.Equal(0.12, saved.currentSkinSchedule, 5);
        Singleton<CannonShot_DataManager>.Instance.data = saved;
        GameScene.Build();
        Run("click Canvas/Main/StartBtn");
        Assert.Equal("2", TextAt("Canvas/HUD/Level"));
        Assert.Equal(18, Saved.gunList.Count);
    }
}
