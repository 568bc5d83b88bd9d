/*
 * Builds the shop scene out of plain objects in the EngineTest harness and drives it the way a
 * player would, checking both the visible labels and the preferences that other scenes read. Build
 * wires eight tower pages, the plane and rocket skill trees, the charge, player and donate pages,
 * a Purchaser and the MagazineController. It then hands them to SubMagazineXMLLoader and runs one
 * frame, so prices and node states are filled from the shipped XML. Tests seed preferences before
 * Build because the controllers read them during that frame. Press repeats a node tap followed by
 * the Buy button.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop scene ("magazine"): the objects its scripts need, wired as the scene would, filled from
/// the shipped magazine.xml, donate.xml and towers_info.xml.
/// </summary>
public class ShopTests : EngineTest
{
    /// <summary>
    /// References kept from Build so tests can press nodes and read labels. Each Build call
    /// replaces them, which the scene-reload test relies on.
    /// </summary>
    GameObject firstLoad;
    Transform lesson;
    Text title;
    BuyButtonController buy;
    BuyEnoughMoneyController enough;
    MagazineController mc;
    List<SubMagazineController> towers;
    List<MagazineChooseButtonController> tabs;
    SubMagazineController plane;
    SubMagazineAbilityBonuses bonuses;
    SubMagazinePlayerAbilityController player;
    SubMagazineDonate donatePage;
    MagazineDonateController donate;

    /// <summary>
    /// Creates a named object, optionally parented, with the given active state. Components on an
    /// inactive object do not run their enable logic until it is activated.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds T to an inactive object, so a page computes nothing until a test or a tab shows it.
    /// </summary>
    static T Off<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent, false).AddComponent<T>();
    }

    /// <summary>
    /// Creates a Text under parent. A key adds a Localization component holding the key in its name
    /// field, so the first frame fills in the text.
    /// </summary>
    static Text Label(string name, Transform parent, string key = null)
    {
        Text t = Add<Text>(name, parent);
        if (key != null) t.gameObject.AddComponent<Localization>().name = key;
        return t;
    }

    /// <summary>
    /// Marks the first shop visit as done and sets coins and XP level, so Build takes the
    /// later-visit path and the first-load canvas stays hidden.
    /// </summary>
    static void Prefs(int money, int xpLevel)
    {
        PrefManager.SetPref(PrefManager.IsMagazineFirstLoadingComplite, 1);
        PrefManager.SetPref(PrefManager.MagazineMoney, money);
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, xpLevel);
    }

    /// <summary>
    /// Creates an inactive page with its type and id, the shared title label, its own name label,
    /// and an empty element list that Node fills.
    /// </summary>
    SubMagazineController Page(string name, TypeMagazine type, int id, Transform parent, Text pageName)
    {
        SubMagazineController p = Off<SubMagazineController>(name, parent);
        p.type = type;
        p.idMagazine = id;
        p.magazineName = title;
        p.thisMagazineName = pageName;
        p.magazineElement = new List<TreeElement>();
        return p;
    }

    // A tree node appended to its page, so the page's element order is the XML order.
    TreeElement Node(SubMagazineController page, tower_controller.Bonuses ability, bool first)
    {
        // The node name carries its index in the page, which is also its position in
        // magazineElement.
        TreeElement e = Add<TreeElement>(page.name + " node " + page.magazineElement.Count, page.transform);
        e.magazine = page;
        e.ability = ability;
        e.isFirst = first;
        // Only Addition nodes are stepped.
        e.isHasSteps = ability == tower_controller.Bonuses.Addition;
        // Every node shares the single Buy button and its price label, so calling a node writes
        // its price there.
        e.buyButton = buy;
        e.priceText = buy.priceText;
        // Each node starts locked, neither active nor chosen.
        e.activeState = Obj("active", e.transform, false);
        e.deActiveState = Obj("locked", e.transform);
        e.chooseState = Obj("choose", e.transform, false);
        e.bonusCountText = Label("count", e.transform);
        e.equal = new List<TreeElement>();
        e.next = new List<TreeElement>();
        e.lines = new List<LineConnectController>();
        page.magazineElement.Add(e);
        return e;
    }

    static LineConnectController Line(TreeElement to)
    {
        // A connection line into to, parented under it; it starts dark, and the tests read its
        // state through isActivated.
        LineConnectController l = Add<LineConnectController>("line", to.transform);
        l.active = Obj("lit", l.transform, false);
        l.deActive = Obj("dark", l.transform);
        l.toTreeElement = to;
        return l;
    }

    // Plane or rocket page: per tier an unlock node (tier 0 free and bought at start), then the
    // extra-count and damage nodes it opens; a damage node opens the next tier.
    SubMagazineController Skill(string name, TypeMagazine type, Transform parent, Text pageName)
    {
        SubMagazineController p = Page(name, type, 0, parent, pageName);
        TreeElement previous = null;
        // Each tier adds three elements in the order unlock, extra count, damage. Elements 0 to 2
        // are tier 0 and 3 to 5 are tier 1, so element 2 is tier 0's damage node and element 3 is
        // tier 1's unlock.
        for (int k = 0; k < 4; k++)
        {
            TreeElement unlock = Node(p, tower_controller.Bonuses.Level, k == 0);
            unlock.isBuyAtStartGame = k == 0;
            unlock.next.Add(Node(p, tower_controller.Bonuses.Addition, false));
            unlock.next.Add(Node(p, tower_controller.Bonuses.Damage, false));
            if (previous != null) previous.next.Add(unlock);
            // next[1] is this tier's damage node, which the next tier's unlock is attached to.
            previous = unlock.next[1];
        }
        return p;
    }

    void Build()
    {
        // A single fade controller is shared by the interface and the MagazineController.
        FadeWithClip(out FadeController fade);
        Transform canvas = Obj("Canvas", null).transform;
        lesson = Obj("Panel_Lesson", canvas).transform;
        // Seventeen hidden lesson children. The tests read child 14 as the advice lesson, 15 as
        // the XP hint and 16 as the no-money lesson.
        for (int i = 0; i < 17; i++) Obj("lesson " + i, lesson, false);
        firstLoad = Obj("First Load", canvas, false);
        MagazineInterfaceController ui = Add<MagazineInterfaceController>("Interface");
        ui.fade = fade;
        ui.firstLoadCanvas = firstLoad;
        title = Label("Magazine Name", canvas);
        // Every tower page shares this name label.
        Text towersName = Label("Towers Name", canvas, "tower_0_name");

        buy = Add<BuyButtonController>("Buy Button", canvas);
        buy.activeState = Obj("active", buy.transform, false);
        buy.deActiveState = Obj("inactive", buy.transform);
        buy.priceText = Label("price", buy.transform);
        buy.setTextChild = Label("set", buy.transform);
        // The not-enough-money panel and its four pack buttons start hidden; the Buy button's
        // NotEnoughtMoney opens them.
        enough = Off<BuyEnoughMoneyController>("Not Enough Money", canvas);
        enough.button = new List<GameObject>();
        for (int i = 0; i < 4; i++) enough.button.Add(Obj("pack " + i, enough.transform, false));
        buy.buyEnoughMoney = enough;

        // Tower pages in type order: unlock (level 3), then speed and damage, one of which is chosen.
        // Type 2 loads every level anyway, so its page starts at speed and damage.
        Transform pages = Obj("Pages", canvas).transform;
        Transform tabBar = Obj("Tabs", canvas).transform;
        towers = new List<SubMagazineController>();
        tabs = new List<MagazineChooseButtonController>();
        for (int t = 0; t < 8; t++)
        {
            SubMagazineController page = Page("Tower " + t, TypeMagazine.Tower, t, pages, towersName);
            // For t == 2 unlock is null, so speed and damage become first nodes and that page has
            // two elements instead of three.
            TreeElement unlock = t == 2 ? null : Node(page, tower_controller.Bonuses.Level, true);
            TreeElement speed = Node(page, tower_controller.Bonuses.Speed, unlock == null);
            TreeElement damage = Node(page, tower_controller.Bonuses.Damage, unlock == null);
            // Speed and damage are linked as equal alternatives, and each gets a line into itself
            // that the tests read to see whether it is lit.
            speed.equal.Add(damage);
            damage.equal.Add(speed);
            speed.lines.Add(Line(speed));
            damage.lines.Add(Line(damage));
            if (unlock != null) unlock.next.AddRange(new[] { speed, damage });
            towers.Add(page);

            MagazineChooseButtonController tab = Add<MagazineChooseButtonController>("Tab " + t, tabBar);
            // Only tab 0 starts on. Every tab shares the towers list and knows its own page, which
            // OpenMagazine needs in order to switch pages.
            tab.onGameObject = Obj("on", tab.transform, t == 0);
            tab.offGameObject = Obj("off", tab.transform, t != 0);
            tab.deactiveGameObject = Obj("locked", tab.transform, false);
            tab.imageGameObject = Obj("image", tab.transform);
            tab.towerMagazines = towers;
            tab.magazineOffThisButton = page;
            tabs.Add(tab);
        }
        plane = Skill("Planes", TypeMagazine.Plane, pages, Label("Planes Name", canvas, "tower_1_name"));
        SubMagazineController rocket = Skill("Rockets", TypeMagazine.Rocket, pages, Label("Rockets Name", canvas, "tower_2_name"));

        bonuses = Off<SubMagazineAbilityBonuses>("Bonuses", pages);
        bonuses.magazineName = title;
        bonuses.myName = Label("name", bonuses.transform, "tower_3_name");
        bonuses.bonusButton = new List<SubMagazineBonusButton>();
        // Two charge buttons: damage with idAbility 0 and speed with 1, each starting at 3
        // charges, which the charge test reads as X3.
        foreach (tower_controller.Bonuses b in new[] { tower_controller.Bonuses.Damage, tower_controller.Bonuses.Speed })
        {
            SubMagazineBonusButton c = Add<SubMagazineBonusButton>(b + " charges", bonuses.transform);
            c.bonus = b;
            c.idAbility = bonuses.bonusButton.Count;
            c.startNumBonus = 3;
            c.numText = Label("num", c.transform);
            c.priceText = Label("price", c.transform);
            c.buyButton = buy;
            c.priceBuyButtonText = buy.priceText;
            bonuses.bonusButton.Add(c);
        }

        player = Off<SubMagazinePlayerAbilityController>("Player", pages);
        player.magazineName = title;
        player.thisMagazineName = Label("name", player.transform, "tower_4_name");
        player.bonusText = new List<Text>();
        player.pricesText = new List<Text>();
        // Three player upgrades, each with one bonus label and one price label, which
        // IncreaseBonus rewrites.
        for (int i = 0; i < 3; i++)
        {
            player.bonusText.Add(Label("bonus " + i, player.transform));
            player.pricesText.Add(Label("price " + i, player.transform));
        }

        donatePage = Off<SubMagazineDonate>("Donate", pages);
        donatePage.magazineName = title;
        donatePage.myName = Label("name", donatePage.transform, "tower_5_name");
        donatePage.noAdButton = Obj("No Ads", donatePage.transform);
        donatePage.unrealButton = Obj("Unreal", donatePage.transform);
        donate = donatePage.gameObject.AddComponent<MagazineDonateController>();
        donate.itemDonate = new List<GameBonusMagazineItem>();
        donate.xpItemDonate = new List<GameObject>();
        // Seven donate items in the same order as the pack ids, plus three XP offers that stay
        // hidden until SetXpItems shows the one for the XP level.
        for (int i = 0; i < 7; i++)
        {
            GameBonusMagazineItem item = Add<GameBonusMagazineItem>("pack " + i, donatePage.transform);
            item.moneyText = Label("price", item.transform);
            donate.itemDonate.Add(item);
        }
        for (int i = 0; i < 3; i++) donate.xpItemDonate.Add(Obj("xp offer " + i, donatePage.transform, false));

        Purchaser purchaser = Add<Purchaser>("Purchaser");
        purchaser.magazineItems = new List<string>();
        // The purchaser's pack ids pack_0 to pack_6 line up with the donate items by index.
        for (int i = 0; i < 7; i++) purchaser.magazineItems.Add("pack_" + i);
        purchaser.magazineDonate = donate;
        purchaser.buyButton = buy;

        mc = Add<MagazineController>("Magazine");
        // The first visit seeds 3000 coins and XP level 1. Coins also return to 3000 when an
        // impossible saved XP level is reset.
        mc.startMoney = 3000;
        mc.startXP = 1;
        mc.moneyTextUnStatic = Label("Money", canvas);
        mc.expirienceTexUnStatic = Label("XP", canvas);
        mc.fade = fade;
        mc.purchaser = purchaser;

        SubMagazineXMLLoader loader = Add<SubMagazineXMLLoader>("Loader");
        loader.magazine = mc;
        loader.subMagazineAbilityBonus = bonuses;
        loader.subMagazinePlayer = player;
        loader.subMagazinesTower = towers;
        loader.subMagazinesPlane = plane;
        loader.subMagazinesRocket = rocket;
        loader.chooseButton = tabs;
        loader.magazineDonate = donate;
        loader.maxIdBonus = 4;
        // The purchaser gets the loader only once it is wired. The single frame then runs every
        // start method, so the XML has been loaded before the test goes on.
        purchaser.magazine = loader;
        Frames(1);
    }

    // A node pressed, then the Buy button, as the player does it.
    void Press(TreeElement node)
    {
        node.Call();
        buy.Buy();
    }

    /// <summary>
    /// Creates a stat label with a child Text for its value; Value reads that child, where the info
    /// panel writes the number.
    /// </summary>
    static Text Stat(Transform parent)
    {
        Text t = Label("stat", parent);
        Label("value", t.transform);
        return t;
    }

    static string Value(Text stat) { return stat.transform.GetChild(0).GetComponent<Text>().text; }

    [Fact]
    public void FirstVisitSeedsTheShopFromItsDataAndPassesToPreLoad()
    {
        // ERROR in every cached store-price slot counts as not cached.
        for (int i = 0; i < 7; i++) PrefManager.SetPref(PrefManager.stringItemDonate, i, "ERROR");
        // The first visit removes a saved autosave level.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 3);
        Build();

        Assert.True(firstLoad.activeSelf);
        Assert.True(PrefManager.HasPref(PrefManager.IsMagazineFirstLoadingComplite));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        Assert.Equal("3000", mc.moneyTextUnStatic.text);
        Assert.Equal("1", mc.expirienceTexUnStatic.text);
        Assert.Equal(3000, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        // XP level 1 is stored as 100 points; the reset test shows 100 points per level, with
        // level 12 stored as 1200.
        Assert.Equal(100f, PrefManager.GetFloatPref(PrefManager.MagazineExpirience));
        // Tabs: types 0 and 1 are open at XP level 1, which makes them available in the levels.
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.UnlockTowerID));
        // UnlockTowerID 1 matches tabs 0 and 1 being open and tabs 2 to 7 locked.
        Assert.False(tabs[1].deactiveGameObject.activeSelf);
        Assert.True(tabs[2].deactiveGameObject.activeSelf);
        Assert.True(tabs[7].deactiveGameObject.activeSelf);
        // Pages and their prices from magazine.xml; the free first plane and rocket tiers are taken.
        towers[1].magazineElement[0].Call();
        Assert.Equal("1000", buy.priceText.text);
        towers[1].magazineElement[1].Call();
        Assert.Equal("500", buy.priceText.text);
        Assert.True(PrefManager.HasPref(PrefManager.PlaneBonus, 0, 0));
        Assert.True(PrefManager.HasPref(PrefManager.RocketBonus, 0, 0));
        // Tier 0's damage node has been opened by the free tier, but tier 1's unlock, element 3,
        // is still closed.
        Assert.True(plane.magazineElement[2].activeState.activeSelf);
        Assert.False(plane.magazineElement[3].activeState.activeSelf);
        Assert.Equal("200", bonuses.bonusButton[0].priceText.text);
        // Upgrade 2's labels show its first step and its starting price.
        Assert.Equal("+ 5%", player.bonusText[2].text);
        Assert.Equal("200", player.pricesText[2].text);
        // Donate labels from donate.xml while the store prices are not cached.
        Assert.Equal("0.99$", donate.itemDonate[0].moneyText.text);
        Assert.Equal("9.99$", donate.itemDonate[3].moneyText.text);
        Assert.Equal("2.99$", donate.itemDonate[6].moneyText.text);
        Assert.True(donate.xpItemDonate[0].activeSelf);

        // With no input, the first visit moves on to pre_load_game by itself within five seconds.
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "pre_load_game", 5f));
    }

    [Fact]
    public void LaterVisitShowsTheAdviceOnceAndEscapeGoesBackToTheMap()
    {
        Prefs(500, 2);
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        Build();

        Assert.False(firstLoad.activeSelf);
        // Child 14 is shown and its flag saved so it appears only once; RunFor then confirms that
        // no scene loads without input.
        Assert.True(lesson.GetChild(14).gameObject.activeSelf);
        Assert.True(PrefManager.HasPref(PrefManager.IsShowAdviceDescMagazineScene));
        RunFor(1f);
        Assert.Equal("", EngineHost.ActiveScene);

        // Escape leads back to the level map.
        Input.PressKey(KeyCode.Escape);
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "choose_level_menu", 5f));
    }

    [Fact]
    public void ImpossibleXpLevelIsResetOnLoad()
    {
        // XP level 150 is rejected on load. The level is set to 12 with 1200 points, and coins go
        // back to 3000 as well.
        Prefs(99999, 150);
        Build();

        Assert.Equal("3000", mc.moneyTextUnStatic.text);
        Assert.Equal("12", mc.expirienceTexUnStatic.text);
        Assert.Equal(3000, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.Equal(12, PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel));
        Assert.Equal(1200f, PrefManager.GetFloatPref(PrefManager.MagazineExpirience));
    }

    [Fact]
    public void TreeNodesAreBoughtWithCoinsAndXpLevelAndSaveWhatTheLevelsRead()
    {
        Prefs(2000, 2);
        PrefManager.SetPref(PrefManager.UnlockLevel, 2);
        Build();

        // XP level too low: nothing is bought (and the one-time no-money lesson shows).
        Press(towers[3].magazineElement[0]);
        Assert.False(PrefManager.HasPref(PrefManager.TowerBonus, 3, 0));
        Assert.Equal(2000, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.True(lesson.GetChild(16).gameObject.activeSelf);

        // On tower page 1, element 0 is the unlock node and element 1 is the speed node it opens.
        TreeElement unlock = towers[1].magazineElement[0], speed = towers[1].magazineElement[1];
        Assert.False(speed.activeState.activeSelf);
        // A charge picked before the node is not bought by a second press on the reset button.
        bonuses.bonusButton[0].Call();
        Press(unlock);
        // This extra press must not buy the charge picked earlier: 2000 − 1000 leaves 1000, so
        // only the unlock was paid.
        buy.Buy();
        Assert.Equal("1000", mc.moneyTextUnStatic.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.TowerBonus, 1, 0));
        Assert.True(speed.activeState.activeSelf);

        // Speed costs 500, leaving 500 coins. Choosing it lights its line and saves an attack
        // speed bonus of 10 for type 1, while the damage bonus stays 0.
        Press(speed);
        Assert.Equal("500", mc.moneyTextUnStatic.text);
        Assert.Equal(500, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.True(speed.isChoose);
        Assert.True(speed.lines[0].isActivated());
        Assert.Equal(10f, PrefManager.GetFloatPref(PrefManager.TowerAttackSpeedBonus, 1));
        Assert.Equal(0f, PrefManager.GetFloatPref(PrefManager.TowerDamageBonus, 1));

        // Too few coins: the not-enough-money panel offers the smallest pack; nothing changes.
        TreeElement unlock0 = towers[0].magazineElement[0];
        // Tower 0's unlock costs more than the 500 coins left, so the Buy button stays inactive.
        unlock0.Call();
        Assert.False(buy.activeState.activeSelf);
        buy.NotEnoughtMoney();
        Assert.True(enough.gameObject.activeSelf);
        Assert.True(enough.button[0].activeSelf);
        buy.Buy();
        Assert.Equal(500, PrefManager.GetIntPref(PrefManager.MagazineMoney));
        Assert.False(PrefManager.HasPref(PrefManager.TowerBonus, 0, 0));
        Assert.False(unlock0.GetInfoBuy());

        // The levels' loader now gives tower type 1 its fourth level, and no other type one.
        EngineHost.SendMessage(Make("Level Loader", typeof(level_loader)), "loadGunsInfo");
        Assert.Equal(4, level_loader.towerParametrs[1].Count);
        Assert.Equal(3, level_loader.towerParametrs[0].Count);
        Assert.Equal(3, level_loader.towerParametrs[2].Count);
    }

    [Fact]
    public void BuyingAPlaneNodeKeepsTowerPageZerosChoiceForTheNextVisit()
    {
        // Starting from 5000 coins at XP level 1, buying the tower 0 unlock, its speed node and
        // plane damage node 2 leaves 2500.
        Prefs(5000, 1);
        Build();
        Press(towers[0].magazineElement[0]);
        Press(towers[0].magazineElement[1]);
        Press(plane.magazineElement[2]);
        Assert.Equal(10f, PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, 0));
        Assert.Equal(10f, PrefManager.GetFloatPref(PrefManager.TowerAttackSpeedBonus, 0));
        Assert.Equal(2500, PrefManager.GetIntPref(PrefManager.MagazineMoney));

        // Reloading the scene and building again creates fresh objects. The choice on tower 0's
        // speed node comes back from saved preferences, and both bonuses are unchanged.
        SceneManager.LoadScene("magazine");
        Frames(1);
        Build();
        Assert.True(towers[0].magazineElement[1].isChoose);
        Assert.Equal(10f, PrefManager.GetFloatPref(PrefManager.TowerAttackSpeedBonus, 0));
        Assert.Equal(10f, PrefManager.GetFloatPref(PrefManager.PlaneDamageBonus, 0));
    }

    [Fact]
    public void InfoPanelShowsTowerAndSkillStatsFromTowersInfo()
    {
        // Preferences the info panel reads: damage and speed bonuses for tower type 3, player
        // bonus 1 of 10, plane tiers 0 and 1 bought, and rocket tier 0.
        PrefManager.SetPref(PrefManager.TowerDamageBonus, 3, 15f);
        PrefManager.SetPref(PrefManager.TowerAttackSpeedBonus, 3, 50f);
        PrefManager.SetPref(PrefManager.PlayerBonus, 1, 10);
        PrefManager.SetPref(PrefManager.PlaneBonus, 0, 0, 0);
        PrefManager.SetPref(PrefManager.PlaneBonus, 0, 1, 1);
        PrefManager.SetPref(PrefManager.PlaneDamageBonus, 0, 15f);
        PrefManager.SetPref(PrefManager.RocketBonus, 0, 0, 0);
        PrefManager.SetPref(PrefManager.RocketDamageBonus, 0, 15f);
        // The panel's children in order are title, close, then 14 kind objects. Child 2 is
        // therefore kind 0 and child 5 is kind 3, and each description shows only its own kind.
        Transform panel = Add<MagazineInfoPanelController>("Panel Info").transform;
        Text shared = Label("title", panel, "tower_6_name");
        Obj("close", panel);
        for (int i = 0; i < 14; i++) Obj("kind " + i, panel, false);
        // The descriptions copy their text from this shared box, keyed tower_7_name.
        Text local = Label("text", Obj("TextBox", null).transform, "tower_7_name");

        MagazineItemDescription[] d = new MagazineItemDescription[3];
        // Description kinds 0 (tower), 3 (plane) and 7 (rocket).
        int[] kinds = { 0, 3, 7 };
        for (int i = 0; i < 3; i++)
        {
            // Descriptions start inactive, so each one computes its stats only when it is
            // activated below.
            d[i] = Off<MagazineItemDescription>("Description " + kinds[i], null);
            d[i].typeDescription = kinds[i];
            d[i].panelInfoTransform = panel;
            d[i].descriptionLocalText = local;
            d[i].descriptionText = Label("shown text", d[i].transform);
            d[i].needXpText = Stat(d[i].transform);
            d[i].towerParametrs = d[i].gameObject.AddComponent<LoadTowerParametrs>();
            d[i].skillParametrs = d[i].gameObject.AddComponent<LoadSkillsParametrs>();
        }
        d[0].towerId = 3;
        d[0].type_0_damageText = Stat(d[0].transform);
        d[0].type_0_asText = Stat(d[0].transform);
        d[1].type_3_damageText = Stat(d[1].transform);
        d[1].type_3_radiusText = Stat(d[1].transform);
        d[1].type_3_timeReactionText = Stat(d[1].transform);
        d[2].type_7_damageText = Stat(d[2].transform);
        d[2].type_7_radiusText = Stat(d[2].transform);
        d[2].type_7_timeReactionText = Stat(d[2].transform);

        // Tower type 3, level 0: damage 60 * (1 + (15 + 10)/100), fire rate 3 * (1 + 50/100).
        d[0].gameObject.SetActive(true);
        Assert.Equal("75", Value(d[0].type_0_damageText));
        Assert.Equal("4.5", Value(d[0].type_0_asText));
        Assert.Equal("Gun tower V", d[0].descriptionText.text);
        Assert.Equal("Gun tower IV", shared.text);
        Assert.True(panel.GetChild(2).gameObject.activeSelf);
        Assert.False(d[0].needXpText.gameObject.activeSelf);

        // Plane tier 1 (3 planes + 1 bought) of 50 damage * 1.25; rocket tier 0, 3 rockets of 30.
        d[1].gameObject.SetActive(true);
        // 4 planes × 50 damage × 1.25 gives 250.
        Assert.Equal("250", Value(d[1].type_3_damageText));
        Assert.Equal("170", Value(d[1].type_3_radiusText));
        Assert.Equal("1.5", Value(d[1].type_3_timeReactionText));
        Assert.False(panel.GetChild(2).gameObject.activeSelf);
        Assert.True(panel.GetChild(5).gameObject.activeSelf);
        d[2].gameObject.SetActive(true);
        // 3 rockets × 30 damage × 1.25 gives 112.5.
        Assert.Equal("112.5", Value(d[2].type_7_damageText));
        Assert.Equal("120", Value(d[2].type_7_radiusText));
        Assert.Equal("1.2", Value(d[2].type_7_timeReactionText));

        // The dot decimals of towers_info read the same where the comma is the decimal mark.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        d[0].towerId = 0;
        // Disabling and then enabling reruns each description's enable logic, picking up tower 0
        // and the new culture.
        foreach (MagazineItemDescription item in d) { item.gameObject.SetActive(false); item.gameObject.SetActive(true); }
        Assert.Equal("1,5", Value(d[0].type_0_asText));
        Assert.Equal("1,5", Value(d[1].type_3_timeReactionText));
        Assert.Equal("1,2", Value(d[2].type_7_timeReactionText));
    }

    [Fact]
    public void DamageChargeIsBoughtWithCoinsOrForAnAd()
    {
        Prefs(1000, 1);
        Build();
        // Showing the charges page refreshes its buttons; damage starts from the 3 given in Build.
        bonuses.gameObject.SetActive(true);
        SubMagazineBonusButton damage = bonuses.bonusButton[0];
        Assert.Equal("X3", damage.numText.text);

        // Call puts the 200 price on the shared Buy button, which is active because 1000 coins
        // cover it. Buying leaves 800 coins and 4 charges.
        damage.Call();
        Assert.Equal("200", buy.priceText.text);
        Assert.True(buy.activeState.activeSelf);
        buy.Buy();
        Assert.Equal(4, PrefManager.GetIntPref(PrefManager.BonusDamage));
        Assert.Equal("X4", damage.numText.text);
        Assert.Equal("800", mc.moneyTextUnStatic.text);

        // With the ad service initialized, a watched ad grants one charge without charging coins
        // and raises NumWatchAD to 1.
        Advertisement.Initialize("shop");
        damage.PromoForAbilityBonus();
        Frames(1);
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.BonusDamage));
        Assert.Equal("X5", damage.numText.text);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumWatchAD));
        Assert.Equal(800, PrefManager.GetIntPref(PrefManager.MagazineMoney));

        // A skipped ad grants nothing, and the speed charges stay at their starting 3.
        Advertisement.TestShowResult = ShowResult.Skipped;
        damage.PromoForAbilityBonus();
        Frames(1);
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.BonusDamage));
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.BonusAS));
    }

    [Fact]
    public void PlayerUpgradeRisesByItsStepDoublesItsPriceAndStopsAtItsCap()
    {
        Prefs(6300, 1);
        Build();
        player.gameObject.SetActive(true);
        // Showing the page writes its own name into the shared title.
        Assert.Equal("Lightning tower", title.text);

        // Each step adds 5 to upgrade 1 and doubles its price, from 200 to 400.
        player.IncreaseBonus(1);
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.PlayerBonus, 1));
        Assert.Equal("+ 10%", player.bonusText[1].text);
        Assert.Equal("400", player.pricesText[1].text);
        Assert.Equal("6100", mc.moneyTextUnStatic.text);

        // Four more steps cost 400 + 800 + 1600 + 3200 and bring the bonus to 25 with 5 steps, the
        // cap, so the fifth call buys nothing. 6300 − 6200 leaves 100.
        for (int i = 0; i < 5; i++) player.IncreaseBonus(1);
        Assert.Equal(25, PrefManager.GetIntPref(PrefManager.PlayerBonus, 1));
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.PlayerSteps, 1));
        Assert.Equal("- MAX", player.bonusText[1].text);
        Assert.Equal("-", player.pricesText[1].text);
        Assert.Equal(100, PrefManager.GetIntPref(PrefManager.MagazineMoney));

        // 100 coins left, speed costs 200: nothing happens.
        player.IncreaseBonus(0);
        Assert.False(PrefManager.HasPref(PrefManager.PlayerBonus, 0));
        Assert.Equal("200", player.pricesText[0].text);
    }

    [Fact]
    public void DonatePageHidesOwnedItemsAndOffersTheXpPackForTheLevel()
    {
        // XP level 7, cached store prices EUR 0 to EUR 6, and no-ads already owned.
        Prefs(100, 7);
        for (int i = 0; i < 7; i++) PrefManager.SetPref(PrefManager.stringItemDonate, i, "EUR " + i);
        PrefManager.SetPref(PrefManager.NoAD, 1);
        Build();

        Assert.Equal("EUR 0", donate.itemDonate[0].moneyText.text);
        Assert.Equal("EUR 6", donate.itemDonate[6].moneyText.text);
        // At level 7 the second XP offer is shown instead of the first; at level 12 it moves to
        // the third.
        Assert.False(donate.xpItemDonate[0].activeSelf);
        Assert.True(donate.xpItemDonate[1].activeSelf);

        donatePage.gameObject.SetActive(true);
        Assert.Equal("Gun tower III", title.text);
        Assert.False(donatePage.noAdButton.activeSelf);
        Assert.True(donatePage.unrealButton.activeSelf);
        // Setting the unreal flag and showing the page again hides its button.
        PrefManager.SetPref(PrefManager.IsUnrealUnlock, 1);
        donatePage.gameObject.SetActive(false);
        donatePage.gameObject.SetActive(true);
        Assert.False(donatePage.unrealButton.activeSelf);

        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, 12);
        donate.SetXpItems();
        Assert.False(donate.xpItemDonate[1].activeSelf);
        Assert.True(donate.xpItemDonate[2].activeSelf);

        // Without store prices the dot price of donate.xml is shown, in the player's decimal mark.
        PrefManager.SetPref(PrefManager.stringItemDonate, 6, "ERROR");
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        donate.LoadXMLdonateInfo();
        Assert.Equal("0,99$", donate.itemDonate[0].moneyText.text);
    }

    [Fact]
    public void TabsShowOnePageAndTheXpHintShowsOnce()
    {
        Prefs(100, 1);
        Build();

        // Opening tab 1 shows only its page and sets the title. It redraws every tab: on for tab
        // 1, off for the other open tab, and locked with no off state for type 2 and up.
        tabs[1].OpenMagazine();
        Assert.True(towers[1].gameObject.activeSelf);
        Assert.False(towers[0].gameObject.activeSelf);
        Assert.Equal("Gun tower", title.text);
        Assert.True(tabs[1].onGameObject.activeSelf);
        Assert.False(tabs[0].onGameObject.activeSelf);
        Assert.True(tabs[0].offGameObject.activeSelf);
        Assert.False(tabs[2].offGameObject.activeSelf);
        Assert.True(tabs[2].deactiveGameObject.activeSelf);

        ChooseSubMagazine choose = Add<ChooseSubMagazine>("Choose");
        // ChooseSubMagazine works on the children of Pages, the parent of the tower pages, so
        // opening the charges page hides tower page 1.
        choose.subMagazines = towers[0].transform.parent;
        choose.OpenSubMagazine(bonuses.gameObject);
        Assert.True(bonuses.gameObject.activeSelf);
        Assert.False(towers[1].gameObject.activeSelf);
        MagazinePanelController panels = Add<MagazinePanelController>("Panels");
        panels.magazines = new List<GameObject> { bonuses.gameObject, player.gameObject, donatePage.gameObject };
        // Switch leaves only the passed page active among the panel's own list.
        panels.Switch(player.gameObject);
        Assert.True(player.gameObject.activeSelf);
        Assert.False(bonuses.gameObject.activeSelf);
        Assert.False(donatePage.gameObject.activeSelf);

        NeedXPcontroller needXp = Off<NeedXPcontroller>("Need XP", null);
        needXp.xpAnimator = needXp.gameObject.AddComponent<Animator>();
        needXp.xpSpriteText = Label("xp", needXp.transform);
        needXp.activeColor = Color.red;
        needXp.normalColor = Color.white;
        // The first activation shows lesson 15 and colours the text red; deactivating restores
        // white and disables the animator.
        needXp.gameObject.SetActive(true);
        Assert.True(lesson.GetChild(15).gameObject.activeSelf);
        Assert.Equal(Color.red, needXp.xpSpriteText.color);
        needXp.gameObject.SetActive(false);
        Assert.Equal(Color.white, needXp.xpSpriteText.color);
        Assert.False(needXp.xpAnimator.enabled);
        lesson.GetChild(15).gameObject.SetActive(false);
        // Once the lesson has been closed, showing the hint again does not reopen it.
        needXp.gameObject.SetActive(true);
        Assert.False(lesson.GetChild(15).gameObject.activeSelf);
    }

    [Fact]
    public void PlayGoesToPreLoadAndTheArenaKeepsTheVisitDate()
    {
        Prefs(1234, 6);
        PreLoadSceneController.idLevel = -1;
        Build();
        Assert.Equal("1234", mc.moneyTextUnStatic.text);
        Assert.Equal("6", mc.expirienceTexUnStatic.text);

        // LoadGame saves the visit date and then leads to pre_load_game.
        mc.LoadGame();
        Assert.True(PrefManager.HasPref(PrefManager.LastDateVisit));
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "pre_load_game", 5f));
    }
}
