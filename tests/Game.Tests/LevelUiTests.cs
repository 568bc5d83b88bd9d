/*
 * Exercises the level screens end to end: each test builds scene objects by hand, sets saved
 * preferences and static game counters, advances frames or game time with the EngineTest helpers,
 * and then checks HUD texts, active flags, time scale, saved preferences and the active scene
 * name. Objects whose enable logic reads fields are created inactive and switched on only after
 * the test has filled those fields. The Level helper stacks a LevelScene with the pause menu,
 * controls, bonus shop and interface controller, and wires each of them to the others before the
 * first frames run. Many checks read statics such as interface_controller.life and
 * GameParametrs.DIFFICULT, so tests set these before building objects.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Level play: HUD and controls, menus, autosave, bonus shop, ad offers, tutorial, reward, arena.</summary>
public class LevelUiTests : EngineTest
{
    // ---- scene pieces ------------------------------------------------------------------

    /// <summary>An object built inactive, so its OnEnable waits until the test has wired it.</summary>
    static T Off<T>(string name, Transform parent = null) where T : Component
    {
        // The object is deactivated before AddComponent, so the component's Awake and OnEnable
        // wait until a later SetActive(true).
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Shorthand for the Text fields used for prices, days, coins and HUD counters.
    /// </summary>
    static Text Label(string name, Transform parent) { return Add<Text>(name, parent); }

    static Transform Node(string name, Transform parent = null)
    {
        // Unlike Off, the node stays active; it serves as a named path step so GameObject.Find and
        // Transform.Find can reach its children.
        Transform t = new GameObject(name).transform;
        if (parent != null) t.SetParent(parent);
        return t;
    }

    /// <summary>Interface Camera/Canvas/Panel_up with the money, wave and live texts.</summary>
    static Transform Hud()
    {
        // Returns the panel so that offer buttons such as AddLiveNow can sit next to the three
        // counters.
        Transform panel = Node("Panel_up", Node("Canvas", Node("Interface Camera")));
        // Each counter gets a node named money, wave or live with a child named Text, so
        // HudText("live") resolves to Canvas/Panel_up/live/Text.
        foreach (string n in new[] { "money", "wave", "live" }) Label("Text", Node(n, panel));
        return panel;
    }

    /// <summary>
    /// Reads the HUD as displayed text rather than the static counters, so the asserts check what
    /// the game scripts wrote after formatting.
    /// </summary>
    static string HudText(string name) { return GameObject.Find("Canvas/Panel_up/" + name + "/Text").GetComponent<Text>().text; }

    /// <summary>
    /// Six plain buttons, which PauseMenu assigns by index to pause, play, acsOn, acsOff, settings
    /// and start.
    /// </summary>
    static Button[] Buttons() { Button[] b = new Button[6]; for (int i = 0; i < 6; i++) b[i] = Add<Button>("button" + i); return b; }

    /// <summary>
    /// Menus that change scene get this fade, and the tests then wait for the new scene name with
    /// RunUntil.
    /// </summary>
    static FadeController Fade() { FadeWithClip(out FadeController fade); return fade; }

    static game_menu_interface PauseMenu(FadeController fade)
    {
        // Built inactive so the menu's enable logic, which stops time, runs only when a test opens
        // the menu with SetActive(true).
        game_menu_interface m = Off<game_menu_interface>("game_menu");
        Button[] b = Buttons();
        m.pause = b[0]; m.play = b[1]; m.acsOn = b[2]; m.acsOff = b[3]; m.settings = b[4]; m.start = b[5];
        // acsOn starts hidden, so only acsOff shows as the speed state.
        b[2].gameObject.SetActive(false);
        m.sound = Add<Image>("sound"); m.effect = Add<Image>("effect");
        // Two separate sprites so an assert can tell which one the sound image carries after
        // muting.
        m.chooseButtonImage = new Sprite(8, 8); m.baseButtonImage = new Sprite(8, 8);
        m.fade = fade;
        m.gameInterface = Add<Animator>("game interface");
        // One lives offer and two money offers: promoLives is expected to hide after one rewarded
        // ad, while promoMoney is still visible after its first.
        m.numLivesPromo = 1; m.numMoneyPromo = 2;
        m.promoLives = Make("promo lives"); m.promoMoney = Make("promo money");
        return m;
    }

    // ---- pause menu ------------------------------------------------------------------

    [Fact]
    public void PauseMenuPausesResumesMutesGivesAdBonusAndRestarts()
    {
        // UnlockLevel 1 makes restart land on the magazine scene; in the next test, where it is
        // left unset, restart goes to pre_load_game instead.
        Advertisement.Initialize("game");
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        PrefManager.SetPref(PrefManager.GreatEqualizer, 2f);
        GameParametrs.DIFFICULT = 1;
        Hud();
        interface_controller.life = 10;
        interface_controller.money = 100;
        AudioSource track = Add<AudioSource>("Sound Track");
        game_menu_interface menu = PauseMenu(Fade());
        // Frames run before the menu is enabled, so the HUD scripts write their starting texts
        // while the game is still running.
        Frames();

        // Opening the menu stops time, raises the static flag, disables play and clears the game
        // interface animator's show bool.
        menu.gameObject.SetActive(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(game_menu_interface.isGameMenuActive);
        Assert.False(menu.play.enabled);
        Assert.False(menu.gameInterface.GetBool("show"));
        // resumeGame reverses each of the four effects checked above and hides the menu.
        menu.resumeGame();
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(menu.play.enabled);
        Assert.False(game_menu_interface.isGameMenuActive);

        menu.gameObject.SetActive(true);
        // Muting writes 0 to the music and effect preferences, disables the AudioSource named
        // Sound Track and sets the sound image to chooseButtonImage; a second muteMusic sets music
        // back to 1 and re-enables the track, so the call toggles.
        menu.muteMusic();
        menu.muteEffect();
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundEffect));
        Assert.False(track.enabled);
        Assert.Same(menu.chooseButtonImage, menu.sound.sprite);
        menu.muteMusic();
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.True(track.enabled);

        // A rewarded ad for lives turns 10 lives into 12 and records the 2 added in
        // earnLifeToBonus; with numLivesPromo at 1 the lives offer hides after this single use.
        menu.PromoForBonus(0);
        Frames();
        Assert.Equal("12", HudText("live"));
        Assert.Equal(2, interface_controller.earnLifeToBonus);
        Assert.False(menu.promoLives.activeSelf);
        // The money offer adds 50 to the 100 money, shown as 150; numMoneyPromo was 2, so
        // promoMoney stays for one more view, and NumWatchAD counts both ads as 2.
        menu.PromoForBonus(1);
        Frames();
        Assert.Equal("150", HudText("money"));
        Assert.Equal(50, interface_controller.earnMoneyToBonus);
        Assert.True(menu.promoMoney.activeSelf);
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.NumWatchAD));

        // With GreatEqualizer at 2, restarting saves 1 and then loads the magazine scene.
        menu.restartGame();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "magazine", 3f));
        Assert.Equal(1f, PrefManager.GetFloatPref(PrefManager.GreatEqualizer));
    }

    [Fact]
    public void PauseMenuRestartOnFirstRunClearsTheAutosaveAndExitKeepsTheBalanceWhenLivesAreHigh()
    {
        // TestShowResult Skipped makes the ad end unwatched, so the lives offer pays nothing and
        // stays visible.
        Advertisement.Initialize("game");
        Advertisement.TestShowResult = ShowResult.Skipped;
        // The stored -9.5 is read back as -10 after the restart, not -10.5; the two autosave keys
        // are deleted rather than zeroed, so HasPref reports false.
        PrefManager.SetPref(PrefManager.GreatEqualizer, -9.5f);
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        PrefManager.SetPref(PrefManager.AutoSaveStageDifficult, 2);
        GameParametrs.DIFFICULT = 2;
        Hud();
        interface_controller.life = 20;
        interface_controller.startLife = 20;
        game_menu_interface menu = PauseMenu(Fade());
        Frames();
        menu.gameObject.SetActive(true);
        menu.PromoForBonus(0);
        Frames();
        Assert.Equal(20, interface_controller.life);
        Assert.True(menu.promoLives.activeSelf);

        menu.restartGame();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "pre_load_game", 3f));
        Assert.Equal(-10f, PrefManager.GetFloatPref(PrefManager.GreatEqualizer));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveStageDifficult));

        // A fresh HUD and menu for the exit path; GreatEqualizer is set to 0 just before exitGame
        // and is still 0 afterwards, with life equal to startLife at 20.
        Hud();
        menu = PauseMenu(Fade());
        Frames();
        menu.gameObject.SetActive(true);
        PrefManager.SetPref(PrefManager.GreatEqualizer, 0f);
        menu.exitGame();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "choose_level_menu", 3f));
        Assert.Equal(0f, PrefManager.GetFloatPref(PrefManager.GreatEqualizer));
        // Exiting leaves time at normal speed, although opening the menu had set it to 0.
        Assert.Equal(1f, Time.timeScale);
    }

    // ---- in-game bonus shop ------------------------------------------------------------

    static game_interface Controls()
    {
        // Starts in the playing state: play and acceleration_on hidden, stop and acceleration_off
        // shown, game_menu closed. It is inactive so that Level can swap in the scene's road and
        // menu before it enables.
        game_interface g = Off<game_interface>("game_interface");
        g.play = Make("play"); g.stop = Make("stop");
        g.acceleration_on = Make("acceleration_on"); g.acceleration_off = Make("acceleration_off");
        g.play.SetActive(false); g.acceleration_on.SetActive(false);
        g.game_menu = Make("game_menu"); g.game_menu.SetActive(false);
        return g;
    }

    static GameBonusMenuController BonusShop(game_interface controls)
    {
        GameBonusMenuController shop = Off<GameBonusMenuController>("Bonus_menu");
        // The 100 by 100 collider gives the shop a 2D hit area; the test later presses the mouse
        // at screen zero to close the shop.
        shop.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        shop.cam = Add<Camera>("Camera");
        shop.gameInterface = controls;
        shop.magazineMoneyText = Label("coins", shop.transform);
        // Running short of coins switches Magazine_donate on and Magazine_bonus off, and the tests
        // find both children by these names.
        Node("Magazine_donate", shop.transform).gameObject.SetActive(false);
        Node("Magazine_bonus", shop.transform);
        shop.item = new System.Collections.Generic.List<GameBonusMagazineItem>();
        // Five items: the first four are the coin-priced bonus items indexed through shop.item,
        // and the fifth gets a RectTransform and is the only entry of itemDonate, whose text shows
        // a money price.
        for (int i = 0; i < 5; i++)
        {
            GameBonusMagazineItem item = Add<GameBonusMagazineItem>("item" + i);
            item.moneyText = Label("price", item.transform);
            item.moneyPromoText = Label("promo price", item.transform);
            if (i < 4) shop.item.Add(item); else item.gameObject.AddComponent<RectTransform>();
            if (i == 4) shop.itemDonate = new System.Collections.Generic.List<GameBonusMagazineItem> { item };
        }
        return shop;
    }

    static interface_controller Interface(GameBonusMenuController shop)
    {
        // Creates the interface_controller with inactive pause, win and lose menus and the bonus
        // shop; Level later points these menu fields at the scene's own objects.
        interface_controller ic = Add<interface_controller>("interface");
        ic.menu = Make("menu"); ic.winMenu = Make("Win_menu"); ic.loseMenu = Make("Lose_menu");
        ic.menu.SetActive(false); ic.winMenu.SetActive(false); ic.loseMenu.SetActive(false);
        ic.bonusMenu = shop;
        return ic;
    }

    [Fact]
    public void BonusShopBuysLivesAndMoneyWithCoinsOrAdsAndOffersDonateWhenShort()
    {
        Advertisement.Initialize("game");
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        // The shop's coin balance is kept apart from the level money in
        // interface_controller.money: 120 coins pay for one lives item at 50 and then fall short
        // of the next purchase.
        PrefManager.SetPref(PrefManager.MagazineMoney, 120);
        PrefManager.SetPref(PrefManager.stringItemDonate, 6, "ERROR");
        Hud();
        interface_controller.life = 10;
        interface_controller.money = 100;
        game_interface controls = Controls();
        GameBonusMenuController shop = BonusShop(controls);
        Interface(shop);
        Frames();
        // After the first frames the shop shows its balance and prices: the lives item at 50, the
        // promo price of item 3 at 100 and the donate price formatted as 0.99$.
        Assert.Equal("120", shop.magazineMoneyText.text);
        Assert.Equal("50", shop.item[0].moneyText.text);
        Assert.Equal("100", shop.item[3].moneyPromoText.text);
        Assert.Equal("0.99$", shop.itemDonate[0].moneyText.text);

        // Opening the shop sets its static open flag and clears GameParametrs.ISPLAY; both are
        // restored when it closes.
        shop.gameObject.SetActive(true);
        Assert.True(GameBonusMenuController.isGameBonusMenuActive);
        Assert.False(GameParametrs.ISPLAY);
        // Buying lives takes HUD lives from 10 to 13 and coins from 120 to 70, in both the
        // preference and the label, and the item's price rises from 50 to 100.
        shop.GetLiveForMoney();
        Assert.Equal("13", HudText("live"));
        Assert.Equal(70, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal("70", shop.magazineMoneyText.text);
        Assert.Equal("100", shop.item[0].moneyText.text);

        // Money by ad costs no coins: level money goes from 100 to 200, earnMoneyToBonus records
        // the 100 added, coins stay at 70 and the ad count reaches 1.
        shop.ShowPromoForMoney();
        Frames();
        Assert.Equal("200", HudText("money"));
        Assert.Equal(100, interface_controller.earnMoneyToBonus);
        Assert.Equal("70", shop.magazineMoneyText.text);
        Assert.Equal("100", shop.item[1].moneyPromoText.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumWatchAD));

        // With 70 coins the money item cannot be bought: HUD money and the coin preference stay
        // unchanged and the panel switches to the donate view.
        shop.GetMoneyForMoney();
        Assert.Equal("200", HudText("money"));
        Assert.Equal(70, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.True(shop.transform.Find("Magazine_donate").gameObject.activeSelf);
        Assert.False(shop.transform.Find("Magazine_bonus").gameObject.activeSelf);

        // A press at screen zero closes the shop, clears its open flag and sets ISPLAY again.
        Input.MouseDown(Vector3.zero);
        Frames();
        Assert.False(shop.gameObject.activeSelf);
        Assert.False(GameBonusMenuController.isGameBonusMenuActive);
        Assert.True(GameParametrs.ISPLAY);

        // A shop open before the level's start, where the comma is the decimal mark, still offers
        // the top-up panel when short.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // A second shop reuses the controls and is opened directly, without the Interface helper;
        // its donate price follows the current culture.
        GameBonusMenuController early = BonusShop(controls);
        early.gameObject.SetActive(true);
        Assert.Equal("0,99$", early.itemDonate[0].moneyText.text);
        // With the 70 coins left from above, GetDamageForMoney also falls short and shows the
        // donate panel, as GetMoneyForMoney did.
        early.GetDamageForMoney();
        Assert.True(early.transform.Find("Magazine_donate").gameObject.activeSelf);
        Assert.False(early.transform.Find("Magazine_bonus").gameObject.activeSelf);
    }

    // ---- ad offers in play -------------------------------------------------------------

    static AddMoneyBonusController AddMoneyOffer(Transform panel)
    {
        // The money offer reads these statics and preferences when it is enabled; wave 1 of level
        // 2 stage 0, with a saved score of 500 at difficulty 1, is a state in which the offer is
        // expected to show when an ad is ready.
        PreLoadSceneController.idLevel = 2;
        PreLoadSceneController.idStage = 0;
        PrefManager.SetPref(PrefManager.LevelStageScore, 2, 0, 500);
        PrefManager.SetPref(PrefManager.LevelStageDiff, 2, 0, 1);
        PrefManager.SetPref(PrefManager.Difficult, 1);
        interface_controller.wave = 1;
        return Add<AddMoneyBonusController>("AddMoneyNow", panel);
    }

    [Fact]
    public void AddLifeShowsAt15LivesAndAddMoneyAtWave1AndTheirAdsPay()
    {
        Advertisement.Initialize("game");
        Transform panel = Hud();
        AddLiveButtonController addLife = Add<AddLiveButtonController>("AddLiveNow", panel);
        // startMoney and money are set before the offer enables; its later ShowPromo takes money
        // from 40 to 190.
        interface_controller.startMoney = 300;
        interface_controller.money = 40;
        AddMoneyBonusController addMoney = AddMoneyOffer(panel);
        Frames();
        // At the start the lives offer is hidden and the money offer is shown.
        Assert.False(addLife.gameObject.activeSelf);
        Assert.True(addMoney.gameObject.activeSelf);

        // setLife is called by hand after each change so the HUD and the lives offer react: 16
        // keeps the offer hidden, while 15 shows it and sets the AutoSaveIsShowAddLife preference.
        interface_controller.life = 16;
        interface_controller.setLife();
        Assert.False(addLife.gameObject.activeSelf);
        interface_controller.life = 15;
        interface_controller.setLife();
        Assert.True(addLife.gameObject.activeSelf);
        Assert.True(PrefManager.HasPref(PrefManager.AutoSaveIsShowAddLife));
        // The ad adds 3 lives, 15 to 18, records them in earnLifeToBonus and hides the offer;
        // dropping to 10 afterwards does not bring it back.
        addLife.ShowPromo();
        Frames();
        Assert.Equal("18", HudText("live"));
        Assert.Equal(3, interface_controller.earnLifeToBonus);
        Assert.False(addLife.gameObject.activeSelf);
        interface_controller.life = 10;
        interface_controller.setLife();
        Assert.False(addLife.gameObject.activeSelf);

        // The money ad adds 150, 40 to 190, records it in earnMoneyToBonus and hides its offer.
        addMoney.ShowPromo();
        Frames();
        Assert.Equal("190", HudText("money"));
        Assert.Equal(150, interface_controller.earnMoneyToBonus);
        Assert.False(addMoney.gameObject.activeSelf);
    }

    [Fact]
    public void AdOffersStayHiddenWithoutAReadyAdOrAfterAnAdCrash()
    {
        Advertisement.Initialize("game");
        // TestNotReady keeps all four offers hidden, even at 5 lives, below the 15 that showed the
        // lives offer in the previous test.
        Advertisement.TestNotReady = true;
        Transform panel = Hud();
        AddLiveButtonController addLife = Add<AddLiveButtonController>("AddLiveNow", panel);
        AddMoneyBonusController addMoney = AddMoneyOffer(panel);
        ExtraBonusController extra = Add<ExtraBonusController>("extra");
        PromoWinBonus promo = Add<PromoWinBonus>("promo");
        Frames();
        interface_controller.life = 5;
        interface_controller.setLife();
        Assert.False(addLife.gameObject.activeSelf);
        Assert.False(addMoney.gameObject.activeSelf);
        Assert.False(extra.gameObject.activeSelf);
        Assert.False(promo.gameObject.activeSelf);

        Advertisement.TestNotReady = false;
        // IsAfterAdsCrash 1 hides the extra bonus and the win promo even with an ad ready;
        // ExtraBonusController is created anew and PromoWinBonus re-enabled so their enable checks
        // run again after the change.
        PrefManager.SetPref(PrefManager.IsAfterAdsCrash, 1);
        extra = Add<ExtraBonusController>("extra");
        promo.gameObject.SetActive(true);
        Frames();
        Assert.False(extra.gameObject.activeSelf);
        Assert.False(promo.gameObject.activeSelf);
        // With the key deleted, both show again.
        PlayerPrefs.DeleteKey(PrefManager.IsAfterAdsCrash);
        extra = Add<ExtraBonusController>("extra");
        // plus is set before the frames so that Click has a label to hide.
        extra.plus = Label("plus", extra.transform);
        promo.gameObject.SetActive(true);
        Frames();
        Assert.True(extra.gameObject.activeSelf);
        Assert.True(promo.gameObject.activeSelf);
        extra.Click();
        Assert.False(extra.plus.gameObject.activeSelf);
    }

    // ---- daily reward, arena, tips ---------------------------------------------------

    static string HoursAgo(double hours) { return DateTime.Now.AddHours(-hours).ToString(); }

    static RewardController Reward()
    {
        // Built inactive so the texts and amounts are set before the enable at the end; the Close
        // clip added here is what the test waits for with RunFor(1f) after calling Close.
        RewardController r = Off<RewardController>("Reward");
        r.animatorReward = r.gameObject.AddComponent<Animator>();
        r.animatorReward.AddClip("Close", 0.5f, "OFFPanel");
        r.daysText = Label("days", r.transform);
        r.moneyText = Label("money", r.transform);
        r.bonusDamageText = Label("damage", r.transform);
        // maxDays 4, bonusMoney 5 and bonusDmg 2 drive the asserted values: after 2 saved days the
        // reward shows +10% money and +4% damage, two steps of each.
        r.maxDays = 4; r.bonusMoney = 5; r.bonusDmg = 2;
        r.gameObject.SetActive(true);
        return r;
    }

    [Fact]
    public void RewardGivesTheDaysBonusBetween24And48HoursAndCloses()
    {
        // A visit 30 hours ago falls inside the 24 to 48 hour window, so the streak grows from 2
        // to 3 and LastDateVisit is rewritten to the current time.
        PrefManager.SetPref(PrefManager.DaysPlay, 2);
        PrefManager.SetPref(PrefManager.LastDateVisit, HoursAgo(30));
        RewardController reward = Reward();
        Frames();
        Assert.True(reward.gameObject.activeSelf);
        Assert.Equal("3", reward.daysText.text);
        Assert.Equal(": +10%", reward.moneyText.text);
        Assert.Equal(": +4%", reward.bonusDamageText.text);
        Assert.Equal(10, PrefManager.GetIntPref(PrefManager.RewardBonusMoney));
        Assert.True((DateTime.Now - Convert.ToDateTime(PrefManager.GetStringPref(PrefManager.LastDateVisit))).TotalMinutes < 1);

        reward.Close();
        RunFor(1f);
        Assert.False(reward.gameObject.activeSelf);

        // A new level scene picks up the damage reward: tower 0 of level 0 has 40 damage times
        // 1.04, about 41.6.
        new LevelScene(0, 0);
        Frames();
        Assert.Equal(40 * 1.04f, level_loader.towerParametrs[0][0].damage, 3);
    }

    [Fact]
    public void RewardStreakCapsAtMaxDaysResetsAfter48HoursAndWaitsBefore24()
    {
        // At 6 days and 40 hours the count shows 7, but the money reward stops at 15, three steps
        // of 5, with maxDays set to 4.
        PrefManager.SetPref(PrefManager.DaysPlay, 6);
        PrefManager.SetPref(PrefManager.LastDateVisit, HoursAgo(40));
        RewardController reward = Reward();
        Frames();
        Assert.Equal("7", reward.daysText.text);
        Assert.Equal(15, PrefManager.GetIntPref(PrefManager.RewardBonusMoney));

        // After 50 hours the panel stays hidden, the streak restarts at 1 and the money reward
        // drops to 0.
        PrefManager.SetPref(PrefManager.LastDateVisit, HoursAgo(50));
        reward = Reward();
        Frames();
        Assert.False(reward.gameObject.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.DaysPlay));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.RewardBonusMoney));

        // At 20 hours nothing changes: the panel stays hidden, the count stays 1 and the saved
        // visit time is kept exactly as written.
        string early = HoursAgo(20);
        PrefManager.SetPref(PrefManager.LastDateVisit, early);
        reward = Reward();
        Frames();
        Assert.False(reward.gameObject.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.DaysPlay));
        Assert.Equal(early, PrefManager.GetStringPref(PrefManager.LastDateVisit));
    }

    static ArenaUIController Arena(FadeController fade)
    {
        // Built inactive with an Animator so the arena's enable checks run after arenaButton,
        // daysText, fade and noTouch are set; daysText sits under a days node so the test can see
        // whether that parent is hidden.
        ArenaUIController a = Off<ArenaUIController>("Arena");
        a.gameObject.AddComponent<Animator>();
        a.arenaButton = Make("arena button");
        a.daysText = Label("Text", Node("days"));
        a.fade = fade;
        a.noTouch = Make("no touch");
        a.gameObject.SetActive(true);
        return a;
    }

    [Fact]
    public void ArenaInvitesTheDayAfterAVisitShowsDaysAndPlayGoesToTheShop()
    {
        // UnlockLevel 2 with a visit yesterday shows the arena: its panel, its button, the static
        // open flag and a day count of 3.
        PrefManager.SetPref(PrefManager.UnlockLevel, 2);
        PrefManager.SetPref(PrefManager.DaysPlay, 3);
        PrefManager.SetPref(PrefManager.LastDateVisit, DateTime.Now.AddDays(-1).ToString());
        PreLoadSceneController.idLevel = 2;
        ArenaUIController arena = Arena(Fade());
        Frames();
        Assert.True(arena.gameObject.activeSelf);
        Assert.True(arena.arenaButton.activeSelf);
        Assert.True(ArenaUIController.ARENAUIOPEN);
        Assert.Equal("3", arena.daysText.text);
        // Show sets the animator's Show bool; PlayArena then loads the magazine scene with idLevel
        // set to -1 and IsArenaLoseToday cleared to 0.
        arena.Show();
        Assert.True(arena.GetComponent<Animator>().GetBool("Show"));

        arena.PlayArena();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "magazine", 3f));
        Assert.Equal(-1, PreLoadSceneController.idLevel);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.IsArenaLoseToday));
    }

    [Fact]
    public void ArenaHidesOnTheSameDayAndResetsDaysAfterAMissedDay()
    {
        // A visit on the same day keeps the arena panel, its button and the static flag off.
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        PrefManager.SetPref(PrefManager.UnlockStage, 1);
        PrefManager.SetPref(PrefManager.DaysPlay, 3);
        PrefManager.SetPref(PrefManager.LastDateVisit, DateTime.Now.ToString());
        ArenaUIController arena = Arena(Fade());
        Frames();
        Assert.False(arena.gameObject.activeSelf);
        Assert.False(arena.arenaButton.activeSelf);
        Assert.False(ArenaUIController.ARENAUIOPEN);

        // After three days away the panel opens but DaysPlay resets to 0 and the days label's
        // parent is hidden; Close clears the open flag and sets IsSkipReward to 1.
        PrefManager.SetPref(PrefManager.LastDateVisit, DateTime.Now.AddDays(-3).ToString());
        arena = Arena(Fade());
        Frames();
        Assert.True(arena.gameObject.activeSelf);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.DaysPlay));
        Assert.False(arena.daysText.transform.parent.gameObject.activeSelf);
        arena.Close();
        Assert.False(ArenaUIController.ARENAUIOPEN);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsSkipReward));
    }

    [Fact]
    public void AdviceManagerShowsTheNextTipEachLoad()
    {
        // Four loads over three tips show the cycle wrapping: CurAdvice reads 0, 1, 2 and then 0
        // again.
        for (int load = 0; load < 4; load++)
        {
            AdviceManager advice = Add<AdviceManager>("Advice");
            advice.adviceImage = new System.Collections.Generic.List<GameObject>();
            advice.adviceText = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                advice.adviceImage.Add(Node("image" + i, advice.transform).gameObject);
                advice.adviceText.Add(Node("text" + i, advice.transform).gameObject);
                advice.adviceImage[i].SetActive(false);
                advice.adviceText[i].SetActive(false);
            }
            Frames();
            // After the frames the chosen text is active, the image list holds just the chosen
            // entry and the next image no longer exists under the manager; on load 1, text1 shows,
            // adviceImage holds image1 and image2 is gone.
            Assert.Equal(load % 3, PrefManager.GetIntPref(PrefManager.CurAdvice));
            Assert.True(advice.transform.Find("text" + load % 3).gameObject.activeSelf);
            Assert.Single(advice.adviceImage);
            Assert.Equal("image" + load % 3, advice.adviceImage[0].name);
            Assert.Null(advice.transform.Find("image" + (load + 1) % 3));
            // Loading another scene ends the round; the next round builds a fresh manager, which
            // reads the CurAdvice left by this one.
            UnityEngine.SceneManagement.SceneManager.LoadScene("pre_load_game");
            Frames();
        }
    }

    // ---- the loaded level ------------------------------------------------------------------

    /// <summary>A loaded stage with the HUD scripts: interface_controller, game_interface, pause menu, bonus shop.</summary>
    class Play
    {
        /// <summary>
        /// Scene holds the level's own objects; the other fields are the script objects that Level
        /// adds and wires to it.
        /// </summary>
        public LevelScene Scene;
        public interface_controller Hud;
        public game_interface Controls;
        public game_menu_interface Menu;
        public GameBonusMenuController Shop;
    }

    static Play Level(int idLevel, int idStage, bool arena = false, Action<Play> setup = null)
    {
        Play p = new Play();
        // Tests load the arena as idLevel -1 with arena set, and the bonus round as idStage -1.
        p.Scene = new LevelScene(idLevel, idStage, arena);
        // The pause menu shares the scene's fade, and the controls get the scene's road and this
        // menu, so Escape opens the same menu object the asserts read.
        p.Menu = PauseMenu(p.Scene.Fade);
        p.Controls = Controls();
        p.Controls.road = p.Scene.Road.gameObject;
        p.Controls.game_menu = p.Menu.gameObject;
        p.Shop = BonusShop(p.Controls);
        p.Hud = Interface(p.Shop);
        // The level's own win and lose menus replace those created by Interface, so a win or loss
        // activates s.WinMenu and s.LoseMenu.
        p.Hud.menu = p.Menu.gameObject; p.Hud.winMenu = p.Scene.WinMenu; p.Hud.loseMenu = p.Scene.LoseMenu;
        // The controls were built inactive and are switched on only after road and game_menu point
        // at the scene's objects.
        p.Controls.gameObject.SetActive(true);
        // bonusMoneyText starts hidden; the campaign win test later expects it to read " + "
        // followed by the bonus.
        p.Scene.Win.bonusMoneyText.gameObject.SetActive(false);
        // setup runs after the wiring but before any frame, so the tutorial test can add its
        // lesson panel and hints before the scripts first look for them.
        if (setup != null) setup(p);
        // Two frames let the scripts write their starting texts, such as 250 money and wave 1/8 on
        // level 0 stage 0.
        Frames(2);
        return p;
    }

    /// <summary>
    /// Counts active objects two levels below level_factory.tanks and skips inactive ones; 0 means
    /// no tank is on the road.
    /// </summary>
    static int Tanks() { return level_factory.tanks.Cast<Transform>().Sum(t => t.Cast<Transform>().Count(e => e.gameObject.activeSelf)); }

    /// <summary>
    /// Converts a world point into the screen point that the mouse and touch input calls take.
    /// </summary>
    static Vector3 Screen(LevelScene s, Vector3 world) { return s.MainCamera.GetComponent<Camera>().WorldToScreenPoint(world); }

    /// <summary>The player drags tower 0 from its button to a world point and lets go.</summary>
    static void PlaceTower(LevelScene s, Vector3 world)
    {
        // The button is moved to a fixed spot so the press lands on it; the drag then moves to the
        // target, holds for 0.3 seconds and releases there.
        s.TowerButtons[0].transform.position = new Vector3(-560, -300);
        Input.MouseDown(Screen(s, s.TowerButtons[0].transform.position));
        Frames();
        Input.MouseMove(Screen(s, world));
        RunFor(0.3f);
        Input.MouseUp(Screen(s, world));
        Frames();
    }

    /// <summary>
    /// Sets a single touch and runs frames so the camera script sees it.
    /// </summary>
    static void Touch(float x, float y, TouchPhase phase) { Input.SetTouches(new Touch { position = new Vector2(x, y), phase = phase }); Frames(); }

    [Fact]
    public void HudFollowsPlayAndControlsPauseSpeedStartWavesMenuAndCameraDrag()
    {
        // Level 0 stage 0 at difficulty 1 opens with 250 money, wave 1 of 8 and 20 lives, and no
        // tank appears during 5 seconds before waves are started.
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        GameParametrs.DIFFICULT = 1;
        Play p = Level(0, 0);
        LevelScene s = p.Scene;
        Assert.Equal("250", s.Money.text);
        Assert.Equal("1/8", s.Wave.text);
        Assert.Equal("20", s.Live.text);
        RunFor(5f);
        Assert.Equal(0, Tanks());

        // startLines while paused spawns nothing; only playGame after it lets tanks appear.
        p.Controls.pauseGame();
        Assert.True(p.Controls.play.activeSelf);
        Assert.False(p.Controls.stop.activeSelf);
        p.Controls.startLines();
        RunFor(5f);
        Assert.Equal(0, Tanks());
        p.Controls.playGame();
        Assert.False(p.Controls.play.activeSelf);
        Assert.True(RunUntil(() => Tanks() > 0, 5f));

        // acselGame sets time scale to 2 and shows acceleration_on, and a second call returns it
        // to 1; at double speed the test waits for wave 2/8 with 18 lives left.
        p.Controls.acselGame();
        Assert.Equal(2f, Time.timeScale);
        Assert.True(p.Controls.acceleration_on.activeSelf);
        Assert.True(RunUntil(() => s.Wave.text == "2/8" && s.Live.text == "18", 30f));
        p.Controls.acselGame();
        Assert.Equal(1f, Time.timeScale);

        // Escape opens the pause menu and stops time, as SetActive(true) did in the first test.
        Input.PressKey(KeyCode.Escape);
        Frames();
        Assert.True(p.Menu.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        p.Menu.resumeGame();

        // Dragging a finger from (640, 360) to (840, 260) moves the camera by the opposite offset,
        // x by -200 and y by +100, one world unit per pixel.
        Vector3 start = s.MainCamera.transform.position;
        Touch(640, 360, TouchPhase.Began);
        for (int i = 0; i < 10; i++) Touch(840, 260, TouchPhase.Moved);
        Vector3 moved = s.MainCamera.transform.position;
        Assert.Equal(start.x - 200, moved.x, 1);
        Assert.Equal(start.y + 100, moved.y, 1);
        // Dragging far to (1280, 0) hits the bounds: a half height of 360 on a 1280 by 720 view
        // gives a half width of 640, so x stops at -(1000 - 640) = -360 and y at 600 - 360 = 240.
        for (int i = 0; i < 10; i++) Touch(1280, 0, TouchPhase.Moved);
        Assert.Equal(1000 - 360 * 1280f / 720, -s.MainCamera.transform.position.x, 1);
        Assert.Equal(600 - 360, s.MainCamera.transform.position.y, 1);
    }

    [Fact]
    public void CameraLowersTheFrameTargetOnSlowFramesAfterALongSmoothRun()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        // 60 seconds at 120 frames per second, then 2 seconds at 20; the target read after the
        // slow stretch is lower than the one read after the smooth run.
        new LevelScene(0, 0);
        EngineHost.RunFor(60f, 1f / 120);
        int smooth = fps_Controller.GetTargetFPS();
        EngineHost.RunFor(2f, 1f / 20);
        Assert.True(fps_Controller.GetTargetFPS() < smooth);
    }

    // ---- win ------------------------------------------------------------------------------

    [Fact]
    public void CampaignWinSavesXpCoinsScoreUnlockTowersAndTheBarEndsAtTheSavedXp()
    {
        // Starting state: 100 XP at XP level 1, 40 coins, level and stage unlock at 0, difficulty
        // 2.
        Advertisement.Initialize("game");
        PrefManager.SetPref(PrefManager.UnlockLevel, 0);
        PrefManager.SetPref(PrefManager.UnlockStage, 0);
        PrefManager.SetPref(PrefManager.MagazineExpirience, 100f);
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, 1);
        PrefManager.SetPref(PrefManager.MagazineMoney, 40);
        GameParametrs.DIFFICULT = 2;
        Play p = Level(0, 1);
        LevelScene s = p.Scene;
        // One tower at y 100 is placed before the waves; the win saves the stage's tower count of
        // 1 and that y of 100.
        PlaceTower(s, new Vector3(0, 100));
        // An autosave key is planted so the win can be seen deleting it.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        p.Controls.startLines();
        // The bar is checked right after the win menu opens and again after 2 seconds, when it has
        // reached the XP gain divided by 100.
        Assert.True(RunUntil(() => s.WinMenu.activeSelf, 60f));
        Assert.True(s.Win.progressBarImage.fillAmount < 0.1f);
        RunFor(2f);

        // coins is what the win added to the starting 40; the label and TotalMoney both carry it.
        int coins = PrefManager.GetIntPref(PrefManager.MagazineMoney) - 40;
        Assert.True(coins > 0);
        Assert.Equal(coins.ToString(), s.Win.moneyText.text);
        Assert.Equal(coins, PrefManager.GetIntPref(PrefManager.TotalMoney));
        Assert.Equal(s.Win.scoreText.text, PrefManager.GetIntPref(PrefManager.LevelStageScore, 0, 1).ToString());
        Assert.Equal(interface_controller.life, PrefManager.GetIntPref(PrefManager.LevelStageLifes, 0, 1));
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.LevelStageDiff, 0, 1));
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.UnlockLevel));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.UnlockStage));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.TowerNumAfterStage, 0, 1));
        Assert.Equal(100f, PrefManager.GetFloatPref(PrefManager.TowerYAfterStage, 0, 1, 0), 3);
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));

        // xp - 100 is the gain, shown as a whole number: a gain of 37.8 would read 37 on the label
        // and fill the bar to 0.378.
        float xp = PrefManager.GetFloatPref(PrefManager.MagazineExpirience);
        Assert.Equal(((int)(xp - 100)).ToString(), s.Win.xpText.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel));
        Assert.Equal("1xp", s.Win.levelNowText.text);
        Assert.Equal((xp - 100) / 100, s.Win.progressBarImage.fillAmount, 3);
        // Bronze stars fill with remaining lives over 20, so 16 lives give 0.8.
        Assert.Equal((float)interface_controller.life / 20, s.Win.bronzeStars.fillAmount, 3);

        // Two PromoBonus calls pay once: the bonus is coins times 0.1 rounded half up, so 57 coins
        // give (int)(5.7 + 0.5) = 6.
        s.Win.PromoBonus();
        Frames();
        s.Win.PromoBonus();
        Frames();
        int bonus = (int)(coins * 0.1f + 0.5f);
        Assert.Equal(40 + coins + bonus, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(" + " + bonus, s.Win.bonusMoneyText.text);
        s.Win.CallChooseMenu();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "choose_level_menu", 3f));
    }

    [Fact]
    public void Stage0_0AtNormalIsWonWithTowersBoughtFromTheStartMoneyAndWhatKillsPayAndLostWithoutTowers()
    {
        GameParametrs.DIFFICULT = 1;
        Play p = Level(0, 0);
        LevelScene s = p.Scene;
        // Five build spots; the lambda buys towers while the HUD shows at least 100 money and
        // reports whether the level has ended, so RunUntil keeps building as kills pay.
        Vector3[] spots = { new Vector3(-250, 80), new Vector3(0, 80), new Vector3(-125, -80), new Vector3(125, -80), new Vector3(250, 80) };
        int built = 0;
        Func<bool> buildUntilTheEnd = () =>
        {
            while (built < spots.Length && int.Parse(s.Money.text) >= 100) PlaceTower(s, spots[built++]);
            return s.WinMenu.activeSelf || s.LoseMenu.activeSelf;
        };
        // Before any wave, 250 money buys two towers at 100 each and leaves 50, too little for a
        // third.
        buildUntilTheEnd();
        Assert.Equal(2, built);
        // The run ends in a win with more than two towers built and lives left.
        p.Controls.startLines();
        Assert.True(RunUntil(buildUntilTheEnd, 150f));
        Assert.True(s.WinMenu.activeSelf);
        Assert.True(built > 2);
        Assert.NotEqual("0", s.Live.text);

        // A fresh stage with no towers ends at the lose menu.
        NextScene();
        p = Level(0, 0);
        p.Controls.startLines();
        Assert.True(RunUntil(() => p.Scene.LoseMenu.activeSelf, 150f));
    }

    static void NextScene() { UnityEngine.SceneManagement.SceneManager.LoadScene("pre_load_game"); Frames(); }

    [Fact]
    public void WinReplayGivesAThirdOfXpAndCoinsOrXpLess20PercentOverTheBestScore()
    {
        // The first win of level 1 stage 1 from 0 XP moves the unlock to level 1 stage 1; xp and
        // coins hold the full reward.
        GameParametrs.DIFFICULT = 1;
        PrefManager.SetPref(PrefManager.MagazineExpirience, 0f);
        LevelScene s = Level(1, 1).Scene;
        s.Win.Win();
        float xp = PrefManager.GetFloatPref(PrefManager.MagazineExpirience);
        int coins = PrefManager.GetIntPref(PrefManager.MagazineMoney);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.UnlockLevel));
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.UnlockStage));

        // With UnlockLevel at 5 the stage is a replay: XP and coins each grow by a third, integer
        // division for coins, so 100 coins would add 33, and the unlock stays at 5.
        PrefManager.SetPref(PrefManager.UnlockLevel, 5);
        s.Win.Win();
        Assert.Equal(xp + xp / 3, PrefManager.GetFloatPref(PrefManager.MagazineExpirience), 2);
        Assert.Equal(coins + coins / 3, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.UnlockLevel));

        // A saved best score of 1 is beaten, so the replay adds 0.8 of the first XP reward instead
        // of a third and replaces the score.
        PrefManager.SetPref(PrefManager.LevelStageScore, 1, 1, 1);
        s.Win.Win();
        Assert.Equal(xp + xp / 3 + xp * 0.8f, PrefManager.GetFloatPref(PrefManager.MagazineExpirience), 2);
        Assert.NotEqual(1, PrefManager.GetIntPref(PrefManager.LevelStageScore, 1, 1));
    }

    [Fact]
    public void BonusRoundAndArenaWinsGiveTheirRewards()
    {
        GameParametrs.DIFFICULT = 1;
        // Stage -1 of level 0 is the bonus round: the win pays a flat 250 coins, shows +250 with
        // its parent visible and saves the 10 lives.
        LevelScene s = Level(0, -1).Scene;
        interface_controller.life = 10;
        s.Win.Win();
        Assert.Equal(250, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal("+250", s.Win.text_money.text);
        Assert.True(s.Win.text_money.transform.parent.gameObject.activeSelf);
        Assert.Equal(10, PrefManager.GetIntPref(PrefManager.LevelStageLifes, 0, -1));

        NextScene();
        // The arena win raises the XP level from 2 to 3, sets XP to 300.01, shows +1 and starts
        // DaysPlay at 1; a second win makes it 2 and grants one of the listed rewards.
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, 2);
        s = Level(-1, 0, true).Scene;
        s.Win.Win();
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel));
        Assert.Equal(300.01f, PrefManager.GetFloatPref(PrefManager.MagazineExpirience), 2);
        Assert.Equal("+1", s.Win.text_xp.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.DaysPlay));
        s.Win.Win();
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.DaysPlay));
        // day 1: one of damage +4, speed +4, coins +350, one XP level
        Assert.Equal(1, new[] { PrefManager.GetIntPref(PrefManager.BonusDamage) == 4, PrefManager.GetIntPref(PrefManager.BonusAS) == 4,
            PrefManager.GetIntPref(PrefManager.MagazineMoney) == 250 + 350, PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel) == 4 }.Count(b => b));
    }

    // ---- lose, autosave --------------------------------------------------------------

    [Fact]
    public void LosingOffersASecondLifeByAdOnceThenRestartGoesToTheShop()
    {
        // With two lives the level is lost in the first wave; GreatEqualizer drops from 0 to -2 on
        // this loss and time stops.
        Advertisement.Initialize("game");
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        PrefManager.SetPref(PrefManager.GreatEqualizer, 0f);
        GameParametrs.DIFFICULT = 1;
        Play p = Level(0, 0);
        LevelScene s = p.Scene;
        interface_controller.life = 2;
        p.Controls.startLines();
        Assert.True(RunUntil(() => s.LoseMenu.activeSelf, 60f));
        Assert.Equal("0", s.Live.text);
        Assert.True(s.Lose.promoGameObject.activeSelf);
        Assert.False(s.Lose.noPromoGameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(-2f, PrefManager.GetFloatPref(PrefManager.GreatEqualizer));

        // The second-life ad gives 5 lives, closes the lose menu, shows play and saves
        // AutoSaveIsShowAddLifeLose as 1; on the next loss only the no-promo panel shows.
        s.Lose.GetSecondLive();
        Frames();
        Assert.Equal("5", s.Live.text);
        Assert.False(s.LoseMenu.activeSelf);
        Assert.True(s.Play.gameObject.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.AutoSaveIsShowAddLifeLose));
        p.Controls.playGame();
        Assert.True(RunUntil(() => s.LoseMenu.activeSelf, 60f));
        Assert.False(s.Lose.promoGameObject.activeSelf);
        Assert.True(s.Lose.noPromoGameObject.activeSelf);

        // Restart with UnlockLevel 1 goes to the magazine scene and keeps the second-life flag.
        s.Lose.Restart();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "magazine", 3f));
        Assert.True(PrefManager.HasPref(PrefManager.AutoSaveIsShowAddLifeLose));
    }

    [Fact]
    public void LoseWithoutAdOrUnlockRestartsThroughPreloadAndTheArenaAllowsOneRestartADay()
    {
        // Without Advertisement.Initialize or UnlockLevel, the lose menu has no promo and restart
        // goes to pre_load_game, deleting the autosave key.
        LevelScene s = Level(0, 0).Scene;
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        s.LoseMenu.SetActive(true);
        Assert.False(s.Lose.promoGameObject.activeSelf);
        Assert.True(s.Lose.noPromoGameObject.activeSelf);
        s.Lose.Restart();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "pre_load_game", 3f));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));

        // The arena lose menu shows the 4 days and a restart button the first time; reopening it
        // resets DaysPlay to 0 and offers only exit, and ArenaExit loads choose_level_menu.
        PrefManager.SetPref(PrefManager.DaysPlay, 4);
        s = Level(-1, 0, true).Scene;
        s.LoseMenu.SetActive(true);
        Assert.Equal("4", s.Lose.daysText.text);
        Assert.True(s.Lose.restartButton.activeSelf);
        Assert.False(s.Lose.exitButton.activeSelf);
        s.LoseMenu.SetActive(false);
        s.LoseMenu.SetActive(true);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.DaysPlay));
        Assert.False(s.Lose.restartButton.activeSelf);
        Assert.True(s.Lose.exitButton.activeSelf);
        s.Lose.ArenaExit();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "choose_level_menu", 3f));
    }

    [Fact]
    public void AutosaveAtWave5BringsBackWaveMoneyLivesAndTowersThroughLoadAutoSave()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        GameParametrs.DIFFICULT = 1;
        Play p = Level(0, 0);
        LevelScene s = p.Scene;
        // The resume button sits under the pause menu and is expected to be active after Escape
        // opens that menu.
        AutoSaveButtonController resume = Off<AutoSaveButtonController>("Autosave", p.Menu.transform);
        resume.fade = s.Fade;
        // One tower costs 100 of the 250, leaving 150.
        PlaceTower(s, new Vector3(0, 100));
        Assert.Equal("150", s.Money.text);
        p.Controls.startLines();
        // The autosave key appears at wave 5 of 8; money and lives at that point are kept to
        // compare after loading.
        Assert.True(RunUntil(() => PrefManager.HasPref(PrefManager.AutoSaveIdLevel), 120f));
        Assert.Equal("5/8", s.Wave.text);
        string money = s.Money.text, lives = s.Live.text;

        Input.PressKey(KeyCode.Escape);
        Frames();
        Assert.True(resume.gameObject.activeSelf);
        resume.LoadAutoSave();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "pre_load_game", 3f));
        // The start statics are zeroed so the values seen after loading can only come from the
        // save.
        interface_controller.spendMoney = interface_controller.startLife = interface_controller.startMoney = 0;
        p = Level(0, 0);
        s = p.Scene;
        Assert.Equal("5/8", s.Wave.text);
        Assert.Equal(money, s.Money.text);
        Assert.Equal(lives, s.Live.text);
        // spendMoney of 100 matches the one tower, which is rebuilt at y 100 as the only active
        // child under the first child of the first tower group.
        Assert.Equal(100, interface_controller.spendMoney);
        Transform tower = level_factory.towers.GetChild(0).GetChild(0).Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Assert.Equal(100f, tower.position.y, 2);
        p.Controls.startLines();
        Assert.True(RunUntil(() => s.Wave.text == "6/8", 60f));

        // Winning with 2 lives fills the silver stars to 0.1, two of twenty, and the XP and coin
        // labels differ from the values checked here.
        interface_controller.life = 2;
        s.Win.Win();
        RunFor(2f);
        Assert.Equal(0.1f, s.Win.silverStars.fillAmount, 3);
        Assert.NotEqual("100", s.Win.xpText.text);
        Assert.NotEqual(((int)(level_loader.coefMoney * 575 + 0.5f)).ToString(), s.Win.moneyText.text);
    }

    // ---- tutorial ----------------------------------------------------------------------------

    [Fact]
    public void FirstRunShowsTheLessonAndHandAndMarksHintsAsATowerIsPlacedOpenedAndUpgraded()
    {
        GameParametrs.DIFFICULT = 1;
        // UnlockTowerID 1 is the only unlock set for this first run.
        PrefManager.SetPref(PrefManager.UnlockTowerID, 1);
        LessonInstallController lesson = null;
        Transform hints = null;
        // The setup adds the inactive lesson panel with its hand and its links to camera, road and
        // loader, and gives the road a reference to it; 14 hidden hints under Panel_Lesson make
        // indexes 10, 11 and 13 exist.
        Play p = Level(0, 0, false, q =>
        {
            GameObject panel = new GameObject("Panel_lesson_install");
            panel.SetActive(false);
            panel.AddComponent<RectTransform>();
            panel.transform.SetParent(q.Scene.UiCanvas.transform);
            lesson = panel.AddComponent<LessonInstallController>();
            lesson.interfaceCamera = q.Scene.InterfaceCamera.GetComponent<Camera>();
            lesson.hand = Node("hand", panel.transform).gameObject.AddComponent<RectTransform>();
            lesson.road = q.Scene.Road;
            lesson.loader = q.Scene.Loader;
            q.Scene.Road.lesson = panel;
            hints = Node("Panel_Lesson", q.Scene.PanelUp.transform);
            for (int i = 0; i < 14; i++) Node("hint" + i, hints).gameObject.SetActive(false);
            // Reflection fills each public tower_menu field that is still null and typed as
            // Graphic or Button with a new component on a child of the tower menu object; a Button
            // child also gets an Image.
            foreach (System.Reflection.FieldInfo f in typeof(tower_menu).GetFields())
                if (f.GetValue(q.Scene.TowerMenu) == null && (typeof(Graphic).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(Button)))
                {
                    GameObject go = Node("menu " + f.Name, q.Scene.TowerMenuObject.transform).gameObject;
                    if (f.FieldType == typeof(Button)) go.AddComponent<Image>();
                    f.SetValue(q.Scene.TowerMenu, go.AddComponent(f.FieldType));
                }
        });
        LevelScene s = p.Scene;
        Frames();
        // On first run the lesson and its hand show, the static lesson flag is set, tower 0's icon
        // shows and tower 1 is closed; no tank spawns in 3 seconds.
        Assert.True(lesson.gameObject.activeSelf);
        Assert.True(lesson.hand.gameObject.activeSelf);
        Assert.True(LessonInstallController.ISLESSONSHOWNOW);
        Assert.True(s.TowerButtons[0].ico.activeSelf);
        Assert.True(s.TowerButtons[1].close.activeSelf);
        RunFor(3f);
        Assert.Equal(0, Tanks());

        // Placing the tower saves the open-menu hint flag, shows hint 10, hides the lesson, clears
        // its flag and closes tower button 0.
        PlaceTower(s, new Vector3(0, 100));
        Frames();
        Assert.True(PrefManager.HasPref(PrefManager.IsShowAdviceOpenMenuTowerGameScene));
        Assert.True(hints.GetChild(10).gameObject.activeSelf);
        Assert.False(lesson.gameObject.activeSelf);
        Assert.False(LessonInstallController.ISLESSONSHOWNOW);
        Assert.True(s.TowerButtons[0].close.activeSelf);

        // Clicking the placed tower swaps hint 10 for hint 11 and sets the tower menu animator's
        // show bool.
        Input.MouseDown(Screen(s, new Vector3(0, 100)));
        Frames();
        Assert.True(hints.GetChild(11).gameObject.activeSelf);
        Assert.False(hints.GetChild(10).gameObject.activeSelf);
        Assert.True(s.TowerMenuObject.GetComponent<Animator>().GetBool("show"));

        // Upgrading saves two more hint flags, shows hint 13, closes the menu, sets ISPLAY and
        // shows both tower icons.
        s.TowerMenu.updateTower();
        Assert.True(PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene));
        Assert.True(PrefManager.HasPref(PrefManager.IsShowAdviceStartWarGameScene));
        Assert.True(hints.GetChild(13).gameObject.activeSelf);
        Assert.False(s.TowerMenuObject.GetComponent<Animator>().GetBool("show"));
        Assert.True(GameParametrs.ISPLAY);
        Assert.True(s.TowerButtons[0].ico.activeSelf && s.TowerButtons[1].ico.activeSelf);
    }
}
