/*
 * Checks tower, bomb, air-strike and rocket-help placement, firing, the tower menu and bonus
 * buttons through the player's real input paths. Each test calls Level first to unlock the stage,
 * build the scene and spread the gun buttons along the bottom row. It then drives the mouse
 * through Drag/Release, or spawns enemies and towers straight from the level factory. Results are
 * read back from the factory's pooled objects, the money text and each enemy's health bar. The
 * helpers step frames in a fixed order: press, one frame, move, hold, release.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : EngineTest
{
    /// <summary>
    /// Scene from the latest Level call; each test calls Level before using it.
    /// </summary>
    LevelScene s;

    /// <summary>Stage 3_0 (all eight towers, bomb, air strike, rocket help) past the first run; the
    /// gun buttons are laid out along the bottom of the view.</summary>
    void Level()
    {
        // Both prefs are written before the scene is created, so the new LevelScene sees the
        // unlocked stage and towers.
        PrefManager.SetPref(PrefManager.UnlockLevel, 3);
        PrefManager.SetPref(PrefManager.UnlockTowerID, 7);
        s = new LevelScene(3, 0);
        button_gun_script[] all = s.TowerButtons.Concat(new[] { s.BombButton, s.PlaneButton, s.RocketButton }).ToArray();
        // Buttons sit 90 units apart from x = -600 at y = -320: button 0 at (-600, -320), button 1
        // at (-510, -320). That keeps them clear of the drop points the tests use.
        for (int i = 0; i < all.Length; i++) all[i].transform.position = new Vector3(-600 + 90 * i, -320);
        Frames(1);
    }

    /// <summary>
    /// Input takes screen coordinates, so every world point passes through the main camera first.
    /// </summary>
    static Vector3 Scr(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    /// <summary>Presses a gun button and drags to a world point, holding past the 0.1 s lock.</summary>
    static void Drag(button_gun_script button, Vector3 to)
    {
        // The frame between press and move lets the button register the press before the pointer
        // leaves it.
        Input.MouseDown(Scr(button.transform.position));
        Frames(1);
        Input.MouseMove(Scr(to));
        RunFor(0.2f);
    }

    static void Release(Vector3 at)
    {
        Input.MouseUp(Scr(at));
        Frames(1);
    }

    /// <summary>
    /// Returns the first active child's icon controller, or null when every child is hidden; tests
    /// use null to mean no icon is showing.
    /// </summary>
    static GunIcoController2_0 ActiveIcon(GameObject container)
    {
        foreach (Transform t in container.transform.Cast<Transform>())
            if (t.gameObject.activeSelf) return t.GetComponent<GunIcoController2_0>();
        return null;
    }

    /// <summary>
    /// Exact colour match: the icon counts as red only while its radius sprite holds the
    /// wrong-position colour.
    /// </summary>
    static bool Red(GunIcoController2_0 icon) { return icon.radiusSr.color == icon.wrongPosColor; }

    static Transform[] Active(Transform pool)
    {
        return pool.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    /// <summary>
    /// The tower pool is grouped by type and then by upgrade level, and only active children count
    /// as built towers.
    /// </summary>
    static Transform[] Towers(int type, int level = 0) { return Active(level_factory.towers.GetChild(type).GetChild(level)); }

    /// <summary>A tower built as a drop or a restore builds it (table stats, saved stars).</summary>
    static tower_controller Build(int type, Vector3 pos, float angle = 0, int stars = 0, int level = 0)
    {
        // Stats come from the loaded table for that type and level, so the built tower matches one
        // placed by dragging.
        gun_parametrs p = level_loader.towerParametrs[type][level];
        return level_factory.createTower(type, level, Quaternion.Euler(0, 0, angle), pos, p.radius, p.damage, p.vFire,
            p.vBullet, p.price, stars, 0, 0, 0).GetComponent<tower_controller>();
    }

    /// <summary>A tank (kind 0) or ship (kind 2) put at a point; speed 0 keeps it there.</summary>
    static Transform Enemy(int kind, Vector3 pos, float lives = 1000, float speed = 0)
    {
        Transform e = level_factory.createEnemy(kind, 0, lives, speed, 10, 0);
        e.position = pos;
        return e;
    }

    /// <summary>The enemy's health bar: the share of life left (1 until the first hit).</summary>
    static float Hp(Transform e)
    {
        // Reads the x scale of the "live_cur" bar. With the default 1000 lives, a hit of d damage
        // lowers it by d / 1000.
        return e.GetComponent<enemies_controller>().lifeLine_controller.transform.Find("live_cur").localScale.x;
    }

    /// <summary>A bonus charge button in the HUD (collider, reload fill, "X{n}" text, x2 label).</summary>
    static SpecialBonusButton BonusButton(tower_controller.Bonuses kind, Vector3 at)
    {
        // The 80×80 collider centred on the given point lets a mouse press at that point reach the
        // button.
        GameObject go = new GameObject("bonus");
        go.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
        go.transform.position = at;
        SpecialBonusButton b = go.AddComponent<SpecialBonusButton>();
        b.bonus = kind;
        // The button reloads in 5 s, and the bonus tests wait at least that long before checking
        // for a full fill.
        b.timeReloading = 5;
        b.reloadImage = Add<Image>("reload", go.transform);
        b.numBonusText = Add<Text>("num", go.transform);
        b.textBonusObject = new GameObject("x2");
        // The x2 label starts hidden so a test can see it switch on when the bonus is used.
        b.textBonusObject.SetActive(false);
        return b;
    }

    /// <summary>Runs frames until the enemy's health bar drops, and gives the share it lost.</summary>
    static float NextHit(Transform e)
    {
        float hp = Hp(e);
        // Fails the test if no hit lands within 2 s, so a caller never gets a zero loss from a
        // timeout.
        Assert.True(RunUntil(() => Hp(e) < hp, 2f));
        return hp - Hp(e);
    }

    /// <summary>How many hits the enemy takes in the next seconds.</summary>
    static int Hits(Transform e, float seconds)
    {
        int n = 0;
        // Each pass is one frame and counts at most one drop, with seconds turned into frames at
        // 30 per second: 2 s gives about 60 checks.
        for (float t = 0; t < seconds; t += 1f / 30)
        {
            float hp = Hp(e);
            Frames(1);
            if (Hp(e) < hp) n++;
        }
        return n;
    }

    [Fact]
    public void DraggingATowerButtonToAFreePointBuildsItThereForItsPrice()
    {
        Level();
        // The start balance of 325 drops to 175 below, so type 1 costs 150.
        Assert.Equal("325", s.Money.text);

        Drag(s.TowerButtons[1], new Vector3(-200, 100));
        // The icon is checked while the drag is still held, since a release hides it.
        Assert.False(Red(ActiveIcon(s.GunIco)));
        Release(new Vector3(-200, 100));

        Transform tower = Assert.Single(Towers(1));
        // The tower lands on the release point itself, within 0.01 units.
        Assert.True(Vector3.Distance(new Vector3(-200, 100, 0), tower.position) < 0.01f);
        Assert.Equal("175", s.Money.text);
        Assert.Null(ActiveIcon(s.GunIco));
    }

    [Fact]
    public void OverALevelColliderAnotherTowerOrWithoutMoneyTheIconIsRedAndATapBuildsNothing()
    {
        Level();
        // A trigger collider tagged "level" stands in for scenery that blocks building.
        GameObject wall = new GameObject("wall") { tag = "level" };
        wall.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
        wall.GetComponent<BoxCollider2D>().isTrigger = true;
        wall.transform.position = new Vector3(300, 150);
        Drag(s.TowerButtons[0], new Vector3(-200, 100));
        Release(new Vector3(-200, 100));
        // This first type-0 tower costs 100 (325 → 225). It is what makes nearTower blocked, since
        // (-150, 120) is about 54 units from it.
        Assert.Equal("225", s.Money.text);

        Vector3 nearTower = new Vector3(-150, 120);
        foreach (Vector3 blocked in new[] { new Vector3(300, 150), nearTower })
        {
            Drag(s.TowerButtons[0], blocked);
            Assert.True(Red(ActiveIcon(s.GunIco)));
            Release(blocked);
        }
        // 99 is one short of the 100 price, so even a free point shows red.
        interface_controller.setMoney(99);
        Drag(s.TowerButtons[0], new Vector3(200, -100));
        Assert.True(Red(ActiveIcon(s.GunIco)));
        Release(new Vector3(200, -100));
        interface_controller.setMoney(225);

        // A press with no drag shows the icon, but releasing on the button builds nothing.
        Input.MouseDown(Scr(s.TowerButtons[0].transform.position));
        Frames(1);
        Assert.NotNull(ActiveIcon(s.GunIco));
        Release(s.TowerButtons[0].transform.position);
        Assert.Null(ActiveIcon(s.GunIco));

        // Only the first tower exists and money is still 225, so no blocked drop or tap was
        // charged.
        Assert.Single(Towers(0));
        Assert.Equal("225", s.Money.text);
    }

    [Fact]
    public void BombAirStrikeAndRocketHelpArePlacedByDragAndTheStrikesReload()
    {
        Level();
        interface_controller.setMoney(1000);
        Vector3 at = new Vector3(100, 50);

        Drag(s.BombButton, at);
        Release(at);
        Transform bomb = Assert.Single(Active(level_factory.bombs.GetChild(0)));
        Assert.True(Vector2.Distance(at, bomb.position) < 0.01f);
        // The bomb costs 50 (1000 → 950).
        Assert.Equal("950", s.Money.text);

        Vector3 edge = new Vector3(630, 0);
        Drag(s.PlaneButton, edge);
        Assert.True(Red(ActiveIcon(s.AimAirIco)));
        Release(edge);
        // A red drop creates no aim and leaves the reload fill at 1, so a failed placement does
        // not start the reload.
        Assert.Empty(Active(level_factory.aimAttackPlanes.GetChild(0)));
        Assert.Equal(1f, s.PlaneButton.reloadImage.fillAmount);

        Drag(s.PlaneButton, at);
        Release(at);
        Transform aim = Assert.Single(Active(level_factory.aimAttackPlanes.GetChild(0)));
        Assert.True(Vector2.Distance(at, aim.position) < 0.01f);
        // The air strike costs 100 (950 → 850), and the rocket help below costs 80 (850 → 770).
        Assert.Equal("850", s.Money.text);

        Drag(s.RocketButton, at);
        Release(at);
        Assert.Single(Active(level_factory.aimBombHelp.GetChild(0)));
        Assert.Equal("770", s.Money.text);

        // Both strike buttons start reloading right after a placement.
        Assert.True(s.PlaneButton.reloadImage.fillAmount < 0.1f);
        Assert.True(s.RocketButton.reloadImage.fillAmount < 0.1f);
        // While reloading, a press on the button shows no aim icon.
        Input.MouseDown(Scr(s.PlaneButton.transform.position));
        Frames(1);
        Assert.Null(ActiveIcon(s.AimAirIco));
        RunFor(4.5f);
        // After 4.5 s the fill lies between 0.45 and 0.6. It is full after 10 s in all, and only
        // then does a press show the icon again.
        Assert.InRange(s.PlaneButton.reloadImage.fillAmount, 0.45f, 0.6f);
        Input.MouseDown(Scr(s.PlaneButton.transform.position));
        Frames(1);
        Assert.Null(ActiveIcon(s.AimAirIco));
        RunFor(5.5f);
        Assert.Equal(1f, s.PlaneButton.reloadImage.fillAmount);
        Input.MouseDown(Scr(s.PlaneButton.transform.position));
        Frames(1);
        Assert.NotNull(ActiveIcon(s.AimAirIco));
    }

    [Fact]
    public void RocketTowerHitsOnlyTheEnemyInItsRadiusAndEarnsAStar()
    {
        Level();
        // At 250 units this enemy stays out of range. The empty rocket pool after one second shows
        // it draws no fire.
        Transform far = Enemy(0, new Vector3(-250, 0));
        tower_controller tower = Build(0, Vector3.zero);
        RunFor(1f);
        Assert.Empty(Active(level_factory.rockets.GetChild(1)));

        Transform near = Enemy(0, new Vector3(150, 0));
        // Pool child 1 holds this tower's rockets, and a shot appears within a second once the
        // enemy at 150 units arrives.
        Assert.True(RunUntil(() => Active(level_factory.rockets.GetChild(1)).Length > 0, 1f));
        Transform rocket = Active(level_factory.rockets.GetChild(1))[0];
        Assert.Equal(1f, Hp(near));
        // The health bar stays full until the rocket reaches the enemy, not when it is fired.
        Assert.True(RunUntil(() => Hp(near) < 1f, 1f));
        Assert.True(tower.towerInterface.expirienceImage.fillAmount > 0);
        Assert.True(Vector2.Distance(rocket.position, near.position) < 30);
        // The bar's loss equals the hit damage over the enemy's 1000 lives.
        Assert.Equal(1f - 40 / 2.3f / 1000, Hp(near), 4);
        Assert.False(tower.towerInterface.starsBronzeImage.gameObject.activeSelf);

        // After 5 s more of hits, the bronze star shows a quarter fill and the level-up area
        // effect is active.
        RunFor(5f);
        Assert.True(tower.towerInterface.starsBronzeImage.gameObject.activeSelf);
        Assert.Equal(0.25f, tower.towerInterface.starsBronzeImage.fillAmount);
        Assert.True(tower.transform.Find("Area XP Level Up(Clone)").gameObject.activeSelf);
        // The far enemy is still untouched after all the firing.
        Assert.Equal(1f, Hp(far));
    }

    [Fact]
    public void FrostTowerSlowsTheEnemyInItsRadiusOnly()
    {
        Level();
        Transform slowed = Enemy(0, new Vector3(-60, 0), speed: 1);
        Transform free = Enemy(0, new Vector3(-450, 0), speed: 1);
        // The frost tower sits at (0, -100) turned 121°, about 117 units from the slowed enemy and
        // far from the free one.
        Build(2, new Vector3(0, -100), 121);
        RunFor(1.5f);
        // The free enemy moves 150 units in 1.5 s. The slowed one must stay under 145 units, which
        // shows it was slowed.
        Assert.Equal(150, free.position.x + 450, 0);
        Assert.True(slowed.position.x + 60 < 145, "moved " + (slowed.position.x + 60));
    }

    [Fact]
    public void FlameTowerBurnsEveryEnemyInItsConeAndNothingElse()
    {
        Level();
        // Both a tank and a ship stand in front of the flame tower at angle 0, so the cone covers
        // both kinds.
        Transform[] cone = { Enemy(0, new Vector3(80, 0)), Enemy(2, new Vector3(130, 10)) };
        // One enemy is beside the tower and one is behind it, so neither is in the cone.
        Transform[] spared = { Enemy(0, new Vector3(0, -120)), Enemy(0, new Vector3(-300, 0)) };
        Build(3, Vector3.zero);
        RunFor(1f);
        Assert.All(cone, e => Assert.True(Hp(e) < 0.9f));
        Assert.All(spared, e => Assert.Equal(1f, Hp(e)));
    }

    [Fact]
    public void LightningBeamChainsFromItsTargetToASecondEnemy()
    {
        Level();
        Transform target = Enemy(0, new Vector3(150, 0));
        // The second enemy is 120 units past the target and is damaged only through the chain. The
        // enemy at -400 shows the beam does not reach everything.
        Transform chained = Enemy(2, new Vector3(270, 0));
        Transform far = Enemy(0, new Vector3(-400, 0));
        Build(4, Vector3.zero);
        RunFor(2f);
        Assert.True(Hp(target) < 1f);
        Assert.True(Hp(chained) < 1f);
        Assert.Equal(1f, Hp(far));
    }

    [Fact]
    public void ClickingATowerOpensItsMenuToSpendAStarUpgradeAndSell()
    {
        Level();
        // Built with one star so the XP upgrade button is live when the menu opens.
        tower_controller tower = Build(0, new Vector3(-200, 100), stars: 1);
        interface_controller.setMoney(300);
        tower_menu m = s.TowerMenu;
        Input.MouseDown(Scr(tower.transform.position));
        Frames(1);
        Assert.True(s.TowerMenuObject.GetComponent<Animator>().GetBool("show"));
        // The menu shows an 80 upgrade price and a 50 sell price for a level-0 type-0 tower.
        Assert.Equal("80", m.updatePrice.text);
        Assert.Equal("50", m.deletePrice.text);
        Assert.Equal("Gun tower", m.towerName.text);
        Assert.Equal("I", m.levelXpDamageText.text);
        Assert.True(m.levelXpDamageButton.enabled);

        float bar = m.damageXp.fillAmount;
        // Spending the only star raises the damage level to II, scales the bar by √1.05 and
        // disables the button because no stars remain.
        m.UpdateLevelXP(0);
        Assert.Equal("II", m.levelXpDamageText.text);
        Assert.Equal(bar * Mathf.Sqrt(1.05f), m.damageXp.fillAmount, 4);
        Assert.False(m.levelXpDamageButton.enabled);

        // The upgrade swaps the level-0 tower for a level-1 tower at the same point: 300 − 80 =
        // 220. It keeps the XP level and shows new prices of 100 and 80.
        m.updateTower();
        Assert.Empty(Towers(0));
        Transform upgraded = Assert.Single(Towers(0, 1));
        Assert.True(Vector2.Distance(upgraded.position, new Vector3(-200, 100)) < 0.01f);
        Assert.Equal("220", s.Money.text);
        Assert.Equal("100", m.updatePrice.text);
        Assert.Equal("80", m.deletePrice.text);
        Assert.Equal("II", m.levelXpDamageText.text);

        // Selling refunds 80 (220 → 300) and returns the tower to its pool.
        m.deleteTower();
        Assert.Empty(Towers(0, 1));
        Assert.Equal("300", s.Money.text);
    }

    [Fact]
    public void UpgradeNeedsTheMoneyAndANextLevelAndDamageOnlyTowersKeepSpeedOff()
    {
        Level();
        tower_menu m = s.TowerMenu;
        tower_controller tower = Build(0, new Vector3(-200, 100));
        // 79 is one short of the 80 upgrade price, so the price turns red and updateTower neither
        // builds nor charges.
        interface_controller.setMoney(79);
        m.setTower(tower, false);
        Frames(1);
        Assert.Equal(Color.red, m.updatePrice.color);
        m.updateTower();
        Assert.Single(Towers(0));
        Assert.Equal("79", s.Money.text);

        // A level-2 tower shows "MAX", and updateTower then leaves both the tower and the 1000
        // balance as they were.
        tower_controller top = Build(0, new Vector3(200, 100), level: 2);
        interface_controller.setMoney(1000);
        m.setTower(top, false);
        Assert.Equal("MAX", m.updatePrice.text);
        m.updateTower();
        Assert.Single(Towers(0, 2));
        Assert.Equal("1000", s.Money.text);

        tower_controller flame = Build(3, new Vector3(0, 200), stars: 1);
        // Opening the menu by clicking picks the flame tower. It has damage XP but no speed XP, so
        // the speed-off marker shows.
        Input.MouseDown(Scr(flame.transform.position));
        Frames(1);
        Assert.Same(flame, m.tower);
        Assert.True(m.levelXpDamageButton.enabled);
        Assert.False(m.levelXpSpeedButton.enabled);
        Assert.True(m.levelXpSpeedOffButton.gameObject.activeSelf);
    }

    [Fact]
    public void BombDamagesEveryTankAndShipInItsRadiusWhenItsClipEnds()
    {
        Level();
        Transform[] hit = { Enemy(0, new Vector3(60, 0)), Enemy(2, new Vector3(-50, 50)) };
        Transform outside = Enemy(0, new Vector3(200, 0));
        gun_parametrs bomb = level_loader.bombParametrs[0];
        // Spawned straight from the factory with the table's radius and damage, bypassing the drag
        // and its price.
        level_factory.createBomb(0, Vector3.zero, 0, 0, bomb.radius, bomb.damage);
        // Damage lands between 0.9 s and 1.1 s, when the clip ends, not on placement.
        RunFor(0.9f);
        Assert.All(hit, e => Assert.Equal(1f, Hp(e)));
        RunFor(0.2f);
        // Both enemies in the radius, about 60 and 71 units away, lose damage / 1000. The one at
        // 200 does not, and the bomb returns to its pool.
        Assert.All(hit, e => Assert.Equal(1f - bomb.damage / 1000, Hp(e), 4));
        Assert.Equal(1f, Hp(outside));
        Assert.Empty(Active(level_factory.bombs.GetChild(0)));
    }

    [Fact]
    public void AirStrikeAndRocketHelpDamageWhatIsInRangeWhenTheirTimersEndWithPercentBonuses()
    {
        // The bonus prefs are set before Level so the new scene reads them.
        PrefManager.SetPref(PrefManager.PlayerBonus, 1, 10);
        PrefManager.SetPref(PrefManager.PlaneDamageBonus, 0, 20f);
        PrefManager.SetPref(PrefManager.RocketDamageBonus, 0, 30f);
        Level();
        Vector3 air = new Vector3(-300, 0), help = new Vector3(300, 0);
        Transform[] underPlanes = { Enemy(0, air + new Vector3(50, 0)), Enemy(2, air + new Vector3(0, -100)) };
        Transform[] underRockets = { Enemy(0, help + new Vector3(0, 80)), Enemy(2, help + new Vector3(-60, -60)) };
        Transform outside = Enemy(0, help + new Vector3(0, 300));
        Transform airAim = level_factory.createAirAim(air);
        level_factory.createBombHelpAim(help);

        // The rocket help lands between 1.1 s and 1.3 s. Both enemies in range then lose the same
        // amount, and the enemy 300 units away is spared.
        RunFor(1.1f);
        Assert.All(underRockets, e => Assert.Equal(1f, Hp(e)));
        RunFor(0.2f);
        Assert.All(underRockets, e => Assert.Equal(1f - 30 * 1.4f * 3 / 1000, Hp(e), 4));

        // The planes' bombs hit first; the aim's own strike lands on the frame its timer ends.
        float[] before = new float[2];
        // Each pass saves health before stepping a frame, for up to 150 frames, until the aim
        // turns inactive. "before" then holds the health from the frame before the strike. That
        // separates the strike's own hit from earlier plane bombs.
        for (int f = 0; f < 150 && airAim.gameObject.activeSelf; f++)
        {
            before = underPlanes.Select(Hp).ToArray();
            Frames(1);
        }
        Assert.False(airAim.gameObject.activeSelf);
        for (int i = 0; i < 2; i++) Assert.Equal(before[i] - 40 * 1.3f * 2 / 1000, Hp(underPlanes[i]), 4);
        Assert.Equal(1f, Hp(outside));
    }

    [Fact]
    public void DamageBonusDoublesTheTowersDamageForItsTimeThenRestoresItAndCountsDown()
    {
        Level();
        SpecialBonusButton bonus = BonusButton(tower_controller.Bonuses.Damage, new Vector3(-550, 300));
        Transform tank = Enemy(0, new Vector3(150, 0), lives: 10000);
        Build(0, Vector3.zero);
        Frames(1);
        // The button's count comes from the scene once a frame has run.
        Assert.Equal("X3", bonus.numBonusText.text);
        float normal = NextHit(tank);

        Input.MouseDown(Scr(bonus.transform.position));
        Frames(1);
        // One press uses a charge: the text and the BonusDamage pref both drop to 2, and the x2
        // label shows.
        Assert.Equal("X2", bonus.numBonusText.text);
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.BonusDamage));
        Assert.True(bonus.textBonusObject.activeSelf);
        // Hits right after the press, and 2.5 s later, are exactly double the normal hit.
        Assert.Equal(2 * normal, NextHit(tank), 5);
        RunFor(2.5f);
        Assert.Equal(2 * normal, NextHit(tank), 5);

        RunFor(3f);
        // After 5.5 s in all the button has reloaded, and hits are back to normal.
        Assert.Equal(1f, bonus.reloadImage.fillAmount);
        Assert.Equal(normal, NextHit(tank), 5);
    }

    [Fact]
    public void SpeedBonusDoublesTheFireRateAndAnEmptyButtonDoesNothing()
    {
        // Only one speed charge, so the second press below tests an empty button.
        PrefManager.SetPref(PrefManager.BonusAS, 1);
        Level();
        SpecialBonusButton bonus = BonusButton(tower_controller.Bonuses.Speed, new Vector3(-550, 300));
        Transform tank = Enemy(0, new Vector3(150, 0), lives: 10000);
        Build(0, Vector3.zero);
        // The first hit is skipped so the 2 s count starts with the tower already firing.
        NextHit(tank);
        int normal = Hits(tank, 2f);

        Input.MouseDown(Scr(bonus.transform.position));
        Frames(1);
        Assert.Equal("X0", bonus.numBonusText.text);
        // Two hits pass before counting so the doubled rate has settled; the count may differ from
        // double by one frame either way.
        NextHit(tank);
        NextHit(tank);
        Assert.InRange(Hits(tank, 2f), 2 * normal - 1, 2 * normal + 1);

        RunFor(3f);
        Assert.Equal(1f, bonus.reloadImage.fillAmount);
        // With no charges left, a press keeps "X0" and the fire rate stays exactly normal.
        Input.MouseDown(Scr(bonus.transform.position));
        Frames(1);
        Assert.Equal("X0", bonus.numBonusText.text);
        NextHit(tank);
        Assert.Equal(normal, Hits(tank, 2f));
    }
}
