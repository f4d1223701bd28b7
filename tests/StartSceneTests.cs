/*
 * Drives the start scene through Play. Clicks name a target object and its method, and waits
 * advance game time. Results are read from labels, ApplicationModel statics, the prefs file, and
 * the Printed and Logged text buffers. The tests cover the start stats, first-launch routing, the
 * welcome gift, experience and rank rewards, the store, billing and reward video, restore,
 * settings, the safe area and the star effect.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartSceneTests
{
    [Fact]
    public void StartPageShowsDiamondsBestScoreRankAndAsksForOrders()
    {
        // With the rank at 1 the next-rank reward shows 10, and the launch must print a
        // checkOrders call.
        Play.Launch(5, diamonds: 42);
        Assert.Equal("42", Play.Label("Diamond"));
        Assert.Equal("Best: 0", Play.Label("HighScore"));
        Assert.Equal("1", Play.Label("Rank"));
        Assert.Equal("10", Play.Label("NextRankReward"));
        Assert.Contains("android: checkOrders()", Play.Printed.ToString());
    }

    [Fact]
    public void FirstLaunchGoesStraightToTheTutorialGame()
    {
        // With no earlier starts and learned false, the start page is skipped and the tutorial
        // opens within a second.
        Play.Launch(0, learned: false);
        Play.Do("wait 1");
        Assert.Null(Play.Find("StartPage"));
        Assert.NotNull(Play.Find("TutorialOne"));
    }

    [Fact]
    public void SecondLaunchWelcomeGiftFliesSixtyDiamonds()
    {
        Play.Launch(1);
        // The model and label reach 60 only once the two-second flight is over and the WelcomeGift
        // panel is gone.
        Play.Do("click StartPage WelcomeGiftBtnClick", "wait 2");
        Assert.Null(Play.Find("WelcomeGift"));
        Assert.Equal(60, ApplicationModel.Diamond);
        Assert.Equal("60", Play.Label("Diamond"));
    }

    [Fact]
    public void ExpCircleFillsAndExpPastTheRankRaisesItAndPaysTheReward()
    {
        Play.Launch(5);
        ApplicationModel.ExpStaged = 1;
        Play.Do("wait 3");
        // The fill maps the experience fraction into the range 0.2 to 1. One of three needed gives
        // 1/3*0.8+0.2 ≈ 0.467, and staying under the threshold shows no RankReward.
        Assert.Equal(1f / 3 * 0.8f + 0.2f, Play.Find("ExpCircle").GetComponent<Image>().fillAmount, 3);
        Assert.Null(Play.Find("RankReward"));

        // Five staged against three needed raises the rank to 2, empties ExpStaged and leaves the
        // remaining 2 in ExpNotStaged.
        ApplicationModel.ExpStaged = 5;
        Play.Do("click StartPage ExpFlushStage", "wait 2");
        Assert.Equal("2", Play.Label("Rank"));
        Assert.Equal("New rank: 2", Play.Label("NewRank"));
        Assert.Equal("Congratulations! 20 diamonds", Play.Label("NewRankReward"));
        Assert.Equal(0, ApplicationModel.ExpStaged);
        Assert.Equal(2, ApplicationModel.ExpNotStaged);
        Assert.Equal(2, Umeng.GA.userLevel);

        // The 20 diamonds land only after the reward button is clicked and its animation ends.
        Play.Do("click StartPage RewardBtnClick", "wait 2");
        Assert.Null(Play.Find("RankReward"));
        Assert.Equal(20, ApplicationModel.Diamond);
    }

    [Fact]
    public void StoreOpensAndClosesAndEveryProductGoesToUnpaidBilling()
    {
        Play.Launch(5);
        Play.Do("click StartPage OnStoreBtnClick", "wait 1");
        // The panel slides in, so an x of 0 after a second means it is fully open.
        Assert.Equal(0, Play.Find("StorePanel").transform.localPosition.x);
        Play.Do("click Store Buy100", "click Store Buy300", "click Store Buy600", "click Store Buy3000", "click Store RemoveAd", "wait 2");
        var printed = Play.Printed.ToString();
        // Each payForProduct line carries a price, the product name twice and a diamond amount.
        // Buy300 grants 500 and the remove-ad product grants 0, and no diamonds arrive until
        // billing reports success.
        Assert.Contains("android: payForProduct(6, 100宝石, 100宝石, 100)", printed);
        Assert.Contains("android: payForProduct(18, 300+200宝石, 300+200宝石, 500)", printed);
        Assert.Contains("android: payForProduct(30, 600宝石, 600宝石, 600)", printed);
        Assert.Contains("android: payForProduct(128, 3000宝石, 3000宝石, 3000)", printed);
        Assert.Contains("android: payForProduct(6, 去广告, 去广告, 0)", printed);
        Assert.Equal(0, ApplicationModel.Diamond);

        // Success arrives after a single pending Buy300, and the 500 credited match that product's
        // amount.
        Play.Do("click Store Buy300");
        Play.Find("HuaweiBridge").SendMessage("OnSuccess", "paid");
        Play.Do("wait 2");
        Assert.Equal(500, ApplicationModel.Diamond);
        Play.Do("click Store OnCloseBtnClick", "wait 1");
        Assert.Null(Play.Find("Store"));
    }

    [Fact]
    public void RewardVideoRespectsTheCountdownAndGivesTenDiamonds()
    {
        Play.Launch(5);
        Play.Do("click StartPage OnStoreBtnClick", "click Store SeeRewardAd", "wait 2");
        Assert.Equal(10, ApplicationModel.Diamond);
        // The countdown starts at VIDEO_WAIT and drops by 2 in two seconds, so a second request
        // inside it grants nothing.
        Assert.Equal(ApplicationModel.VIDEO_WAIT - 2, ApplicationModel.VideoCntDown);
        Play.Do("click Store SeeRewardAd", "wait 2");
        Assert.Equal(10, ApplicationModel.Diamond);
    }

    [Fact]
    public void RestoreShowsItsResultOnlyWhileTheStoreIsOpen()
    {
        Play.Launch(5);
        Play.Do("click StartPage OnStoreBtnClick", "click Store RestorePurchase");
        Assert.Contains("alert: Notice: restore purchase success", Play.Printed.ToString());
        Play.Do("click StartPage OnStoreCloseBtnClick", "wait 1");
        // Printed is emptied so the check sees only what the restore prints after the store has
        // closed.
        Play.Printed.GetStringBuilder().Clear();
        InAppPurchasing.RestorePurchases();
        Assert.DoesNotContain("alert", Play.Printed.ToString());
    }

    [Fact]
    public void SettingsToggleSoundAndMusicSwapSpritesAndPersist()
    {
        Play.Launch(5);
        Play.Do("click StartPage OnSettingBtnClick", "click Setting toggleSound", "click Setting toggleMusic");
        Assert.Equal("SoundOff", Play.Find("SoundBtn").GetComponentInChildren<Image>().sprite.name);
        Assert.Equal("MusicOff", Play.Find("MusicBtn").GetComponentInChildren<Image>().sprite.name);
        Assert.True(MasterAudio.playlistMuted);
        Play.Printed.GetStringBuilder().Clear();
        // With sound off, playing a sound must print nothing. Closing settings then writes both
        // toggles as 0 to the prefs.
        MasterAudio.PlaySound("test");
        Assert.Equal(string.Empty, Play.Printed.ToString());

        Play.Do("click StartPage OnSettingCloseBtnClick");
        Assert.Contains("\"Sound\":0,\"Music\":0", File.ReadAllText(Play.PrefsFile));
        Play.Do("click StartPage OnSettingBtnClick", "click Setting toggleSound");
        Assert.Equal("SoundOn", Play.Find("SoundBtn").GetComponentInChildren<Image>().sprite.name);
        Assert.True(ApplicationModel.Sound);
    }

    [Fact]
    public void SettingsRateShareAndExit()
    {
        Play.Launch(5, diamonds: 7);
        Play.Do("click StartPage RateUs", "click StartPage OnSettingBtnClick", "click Setting RateUs", "click Setting ShareUs", "wait 1");
        // Splitting on the market URL gives one more piece than there are matches, so 2 means both
        // RateUs buttons opened the store page.
        Assert.Equal(2, Play.Printed.ToString().Split("open url: market://details?id=" + Application.identifier).Length - 1);
        Assert.Contains("share: screenshot", Play.Printed.ToString());
        Play.Do("click Setting OnExitBtnClick");
        Assert.True(EngineLoop.quit);
        // Exiting sets the quit flag and saves the prefs, shown by the 7 diamonds from launch
        // appearing in the file.
        Assert.Contains("\"Diamond\":7", File.ReadAllText(Play.PrefsFile));
    }

    [Fact]
    public void StartGameAndTutorialButtonsLoadTheGame()
    {
        Play.Launch(5);
        Play.Do("click StartPage OnStartgameBtnClick", "wait 1");
        Assert.NotNull(Play.Find("PlayManager"));
        Assert.Null(Play.Find("TutorialOne"));

        Play.Launch(5);
        Play.Do("click StartPage Tutorial", "wait 1");
        Assert.NotNull(Play.Find("TutorialOne"));
    }

    [Fact]
    public void RemoveAdPurchaseFailureIsLoggedAndACompletedPurchaseIsAppliedAndSaved()
    {
        Play.Launch(5);
        Play.Do("click StartPage RemoveAd");
        Assert.Contains("error purchase product : removead", Play.Logged.ToString());
        Assert.False(ApplicationModel.RemoveAd);

        // Billing is paid only here, among the tests.
        var completed = (System.Action<IAPProduct>)typeof(IAPManager).GetField("PurchaseCompleted", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Calling the private completion handler skips the store. removead sets RemoveAd and
        // 300gems adds 300, and the file already shows RemoveAd 1, so a completed purchase is
        // saved at once.
        completed(new IAPProduct { Name = "removead" });
        completed(new IAPProduct { Name = "300gems" });
        Assert.True(ApplicationModel.RemoveAd);
        Assert.Equal(300, ApplicationModel.Diamond);
        Assert.Contains("\"RemoveAd\":1", File.ReadAllText(Play.PrefsFile));
    }

    [Fact]
    public void ReissuedOrderFliesDiamondsAndTellsTheAmount()
    {
        Play.Launch(5);
        // The amount arrives as a string. After the five-second flight the model holds 300 and an
        // alert names the amount.
        Play.Find("HuaweiBridge").SendMessage("OnBuDan", "300");
        Play.Do("wait 5");
        Assert.Equal(300, ApplicationModel.Diamond);
        Assert.Contains("alert: 通知: 您购买的300宝石已经补发到您的账户", Play.Printed.ToString());
    }

    [Fact]
    public void LabelsAreTranslatedAtStart()
    {
        Play.Launch(5);
        Assert.Equal("Start", Play.Label("StartLabel"));
        Assert.Equal("Store", Play.Label("StoreLabel"));
    }

    [Fact]
    public void SafeAreaFitsTheStretchedPanelAndACustomPanelTakesItsOffsets()
    {
        Play.Launch(5);
        var safeArea = (RectTransform)Play.Find("SafeArea").transform;
        Assert.Equal(0, safeArea.anchorMin.y);
        // An expected top anchor of 1860/1920 = 0.96875 means 60 units of the 1920 height are cut
        // at the top. The game's TopBar then takes the same 60 as a negative top offset.
        Assert.Equal(1860f / 1920f, safeArea.anchorMax.y, 4);
        Play.Do("click StartPage OnStartgameBtnClick", "wait 1");
        Assert.Equal(-60, ((RectTransform)Play.Find("TopBar").transform).offsetMax.y);
    }

    [Fact]
    public void StarsTwinkleNowAndThen()
    {
        Play.Launch(5);
        Play.Do("wait 12");
        // Twinkles come and go over time, so only a range of 6 to 9 live particles after 12
        // seconds is asserted.
        Assert.InRange(Play.Find("Stars").GetComponentsInChildren<ParticleSystem>().Sum(p => p.particleCount), 6, 9);
    }
}
