/*
 * Exercises the game's service components (the ads controller, the online sign, the Play Games
 * manager, localized labels and two purchase scripts) inside the EngineTest harness. Each test
 * adds components, advances frames so their start logic runs, and then checks saved preferences
 * and the records kept by the test hooks on Advertisement, PlayGamesPlatform and UnityPurchasing.
 * OnlineSign builds a sign whose two objects must end in opposite states, and PayingStore offers
 * the seven pack ids shared by the purchase tests. In every purchase test the seeded coins and XP
 * level stay as they were: without a store the buy fails, and with a paying store the scripts' own
 * checks refuse it.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : EngineTest
{
    /// <summary>
    /// Adds an InternetConnectController and gives it fresh online and offline objects. New objects
    /// start active, so AssertOnline can only pass after the controller has switched one of them
    /// off.
    /// </summary>
    static InternetConnectController OnlineSign()
    {
        InternetConnectController sign = Add<InternetConnectController>("InternetConnect");
        sign.internetGameObject = new GameObject("online");
        sign.noInternetGameObject = new GameObject("offline");
        return sign;
    }

    /// <summary>
    /// Checks that the two objects are in opposite states, with the online object active exactly
    /// when online is true.
    /// </summary>
    static void AssertOnline(InternetConnectController sign, bool online)
    {
        Assert.Equal(online, sign.internetGameObject.activeSelf);
        Assert.Equal(!online, sign.noInternetGameObject.activeSelf);
    }

    [Fact]
    public void AdControllerStartsAdsAndTheOnlineSignShows()
    {
        // The AD_ID is set before Frames runs the controller's start logic.
        Add<AD_Controller>("AD_Controller").AD_ID = "1000000";
        InternetConnectController sign = OnlineSign();

        // One frame is enough for the controller to initialize ads and seed the watch counter at
        // zero, and for the sign to show online.
        Frames(1);
        Assert.True(Advertisement.isInitialized);
        Assert.True(PrefManager.HasPref(PrefManager.NumWatchAD));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.NumWatchAD));
        AssertOnline(sign, true);
    }

    [Fact]
    public void OfflineSignWhenNoAdIsReadyOrAfterAnAdCrash()
    {
        Add<AD_Controller>("AD_Controller");
        // TestNotReady makes the ad service report no ad ready, which on its own turns the sign
        // offline.
        Advertisement.TestNotReady = true;
        InternetConnectController notReady = OnlineSign();
        Frames(1);
        AssertOnline(notReady, false);

        // After a crash the ads are not started, the saved watch count stays, and the sign is
        // offline even while the service has an ad ready.
        Advertisement.ResetStandIn();
        // Both preferences are written before the next controller is added, so its start logic
        // reads them on the following frame.
        PrefManager.SetPref(PrefManager.IsAfterAdsCrash, 1);
        PrefManager.SetPref(PrefManager.NumWatchAD, 3);
        Add<AD_Controller>("AD_Controller");
        Frames(1);
        Assert.False(Advertisement.isInitialized);
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.NumWatchAD));
        // The service is initialized by hand, so the offline sign below comes from the crash flag
        // and not from a service that never started.
        Advertisement.Initialize("1000000");
        InternetConnectController afterCrash = OnlineSign();
        Frames(1);
        AssertOnline(afterCrash, false);
    }

    [Fact]
    public void GpsManagerSignsInAndReportsReachTheService()
    {
        Add<GPSManager>("GPSManager");
        // Two frames give the manager time to finish signing in before ISAUTHENTICATE is read.
        Frames(2);
        Assert.True(GPSManager.ISAUTHENTICATE);

        PrefManager.SetPref(PrefManager.NumGame, 4);
        // NumGames adds one to the saved game count and reports the new total, so a stored 4
        // arrives as a single score of 5.
        GPSManager.NumGames();
        Assert.Equal(new long[] { 5 }, PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_NUMPARTICIPATED_ID"]);

        PreLoadSceneController.idLevel = 2;
        PreLoadSceneController.idStage = 1;
        GameParametrs.DIFFICULT = 1;
        // With level 2 and difficulty 1 set, the unlocked achievements are the level one and then
        // the difficulty one, in that order.
        GPSManager.UnlockAchivements();
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_LEVEL_2_ID", "YOUR_ACHIEVEMENT_DIFFICULTY_1_ID" }, PlayGamesPlatform.UnlockedAchievements);
    }

    [Fact]
    public void WithoutSignInNothingIsReportedButGamesStillCount()
    {
        // TestSignInFails makes sign-in fail, so ISAUTHENTICATE stays false after the same two
        // frames.
        PlayGamesPlatform.TestSignInFails = true;
        Add<GPSManager>("GPSManager");
        Frames(2);
        Assert.False(GPSManager.ISAUTHENTICATE);

        GPSManager.NumGames();
        GPSManager.NumGames();
        PreLoadSceneController.idStage = 1;
        GPSManager.UnlockAchivements();
        GPSManager.ReportToEarnTable(2000);
        // Both NumGames calls still counted locally, from no saved value up to 2, while nothing
        // reached the Play Games hooks.
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.NumGame));
        Assert.Empty(PlayGamesPlatform.ReportedScores);
        Assert.Empty(PlayGamesPlatform.UnlockedAchievements);
        Assert.Empty(PlayGamesPlatform.EventSteps);
    }

    [Fact]
    public void LabelsGetTheTextAndFontOfTheirKey()
    {
        Text towerName = Add<Text>("name");
        // Localization and text_scr both take their key from the component's name field; the
        // Localization label also gets the font from the language's font prefab.
        towerName.gameObject.AddComponent<Localization>().name = "tower_2_name";
        Text label = Add<Text>("label");
        label.gameObject.AddComponent<text_scr>().name = "tower_7_name";

        Frames(1);
        Font font = LanguageManager.Instance.GetPrefab("font").GetComponent<Text>().font;
        Assert.NotNull(font);
        Assert.Equal("Frost tower", towerName.text);
        Assert.Same(font, towerName.font);
        Assert.Equal("Gun tower V", label.text);
    }

    /// <summary>
    /// Seven pack ids, pack_0 to pack_6, which the purchase tests use as the store catalogue.
    /// </summary>
    static readonly List<string> Items = Enumerable.Range(0, 7).Select(i => "pack_" + i).ToList();

    static void PayingStore()
    {
        // Offers every pack at one price and makes each purchase deliver, so any refusal seen
        // later comes from the scripts' own checks.
        UnityPurchasing.TestStore.MakeAvailable(Items.ToDictionary(id => id, id => "$0.99"));
        UnityPurchasing.TestStore.MakePurchasesPay();
    }

    static void AssertNothingGranted()
    {
        // The seeded state must be unchanged: 500 coins, XP level 3, and no total money or no-ads
        // flag written.
        Assert.Equal(500, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.False(PrefManager.HasPref(PrefManager.TotalMoney));
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel));
        Assert.False(PrefManager.HasPref(PrefManager.NoAD));
    }

    [Fact]
    public void PurchasesPayNothingWithoutAStoreOrWithARefusedReceipt()
    {
        PrefManager.SetPref(PrefManager.MagazineMoney, 500);
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, 3);

        // Shop: no store, so the pack button does nothing.
        Purchaser shop = Add<Purchaser>("Purchaser");
        shop.magazineItems = Items;
        Frames(2);
        // With no initialized store the only recorded outcome is the failed initialize.
        shop.BuyConsumable(0);
        Frames(2);
        Assert.Equal(new[] { "initialize: PurchasingUnavailable" }, UnityPurchasing.TestStore.Outcomes);
        AssertNothingGranted();

        // A test-made store that pays: the purchase is delivered, but no receipt passes the check.
        PayingStore();
        // Initializing again once the store is available; the check skips the first two outcomes,
        // the earlier failure and this initialize.
        shop.InitializePurchasing();
        Frames(1);
        shop.BuyConsumable(0);
        shop.BuyConsumable(4);
        Frames(1);
        Assert.Equal(new[] { "buy pack_0: delivered, Complete", "buy pack_4: delivered, Complete" }, UnityPurchasing.TestStore.Outcomes.Skip(2));
        AssertNothingGranted();

        // In a level, with the bonus menu set.
        GameObject menu = new GameObject("GameBonusMenu");
        menu.SetActive(false);
        // A second Purchaser, set up as in a level with a bonus menu, gets the same result for
        // pack 3.
        Purchaser level = Add<Purchaser>("Purchaser");
        level.magazineItems = Items;
        level.bonusMenu = menu.AddComponent<GameBonusMenuController>();
        Frames(2);
        level.BuyConsumable(3);
        Frames(1);
        Assert.Equal("buy pack_3: delivered, Complete", UnityPurchasing.TestStore.Outcomes.Last());
        AssertNothingGranted();
    }

    [Fact]
    public void DonateTestFailsItsKeyCheckAndGrantsNothing()
    {
        PayingStore();
        PrefManager.SetPref(PrefManager.MagazineMoney, 500);
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, 3);
        DonateTest donate = Add<DonateTest>("DonateTest");
        // With this googleKey text, both buys end in SignatureInvalid and nothing is granted.
        donate.googleKey = "(store public key)";
        donate.magazineItems = Items;
        // Both buttons start active, and noAdButton is still active at the end because no purchase
        // went through.
        donate.noAdButton = new GameObject("noAd");
        donate.unrealButton = new GameObject("unreal");
        Frames(2);

        donate.ByuPurchase(3);
        Frames(1);
        // The failure ends the purchase in progress, so the next one is tried too.
        donate.ByuPurchase(0);
        Frames(1);
        Assert.Equal(new[] { "initialize: ok", "buy pack_3: SignatureInvalid", "buy pack_0: SignatureInvalid" }, UnityPurchasing.TestStore.Outcomes);
        AssertNothingGranted();
        Assert.False(PrefManager.HasPref(PrefManager.IsUnrealUnlock));
        Assert.True(donate.noAdButton.activeSelf);
    }
}
