/*
 * Builds level scenes in the headless engine host and checks stage loading, enemy waves, enemy
 * movement and death, pooled effects, life scaling, saved towers, autosave and enemy types, using
 * the scene's text fields and the engine's static state as evidence. Each fact sets prefs and
 * GameParametrs first, constructs a LevelScene, runs at least one frame so the scene's setup runs,
 * and then advances time with Frames, RunFor or RunUntil. Enemy state is read from the static
 * tank, plane and ship lists, and level data from level_loader and level_factory. FirstEnemyLives
 * and the shipped-stage loop call EngineHost.Reset before each scene so that one scene's state
 * does not carry into the next.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class LevelWorldTests : EngineTest
{
    /// <summary>Kills every enemy on the field as a tower would: life_line.setDamage.</summary>
    static void KillAll()
    {
        // ToArray takes a snapshot of the three lists before any damage is dealt, so killing
        // enemies inside the loop does not change the sequence being enumerated.
        foreach (Transform t in tank_controller.currentTanks.Concat(plane_controller.currentPlanes).Concat(ship_controller.currentShips).ToArray())
            t.GetComponent<enemies_controller>().lifeLine_controller.setDamage(1e6f);
    }

    [Fact]
    public void StageLoadsLivesMoneyButtonsAndScaledEnemies()
    {
        // With tower 2 unlocked, buttons 0 to 2 show their icons and button 3 does not, as the
        // asserts below check.
        PrefManager.SetPref(PrefManager.UnlockTowerID, 2);
        // The value 20 for bonus index 0 appears below as the factor 1.2 on tower 0's first-level
        // fire speed, which turns 1.5 into 1.8.
        PrefManager.SetPref(PrefManager.PlayerBonus, 0, 20f);
        GameParametrs.DIFFICULT = 1;
        // With a culture that writes decimals with a comma, the texts and numbers asserted below
        // must still come out as shown.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        LevelScene s = new LevelScene(0, 0);
        Frames(1);

        Assert.Equal("20", s.Live.text);
        // 250 is the starting money that the next fact's kill reward is added to.
        Assert.Equal("250", s.Money.text);
        // The denominator counts the stage's enemy lines marked last, as the shipped-stage fact
        // checks for every file.
        Assert.Equal("1/8", s.Wave.text);
        // normal: lives * (0/100 + 1.2 - 0.1*1)
        Assert.Equal(60 * 1.1f, level_loader.enemyLines[0].lives, 3);
        Assert.Equal("100", s.TowerButtons[0].priceText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(s.TowerButtons[2].ico.activeSelf);
        Assert.False(s.TowerButtons[3].ico.activeSelf);
        // The fire speed bonus reaches every tower type but 2 and 4.
        Assert.Equal(1.5f * 1.2f, level_loader.towerParametrs[0][0].vFire, 3);
        // Tower types 2 and 4 keep a fire speed of 2, so the 20 percent bonus from the prefs does
        // not reach them.
        Assert.Equal(2f, level_loader.towerParametrs[2][0].vFire, 3);
        Assert.Equal(2f, level_loader.towerParametrs[4][0].vFire, 3);
    }

    [Fact]
    public void WavesSpawnAdvanceAutosaveAndWin()
    {
        LevelScene s = new LevelScene(0, 0);
        // Three seconds pass before the start is pressed, and no tank may appear during that time.
        RunFor(3);
        Assert.Empty(tank_controller.currentTanks);
        // the first wave's road track is shown until the start
        Transform track = s.Roads.transform.Find("ground road/road_0");
        Assert.True(track.gameObject.activeSelf);
        // The number of children of this track is fixed by this level's road.
        Assert.Equal(62, track.childCount);
        // StartLine starts the waves and hides the preview track.
        s.Road.StartLine();
        Assert.False(track.gameObject.activeSelf);
        Assert.True(RunUntil(() => tank_controller.currentTanks.Count > 0, 3));
        // Zero decimal places of precision, so the spawn x only has to round to the land line's
        // first point.
        Assert.Equal(LevelScene.LandLine[0].x, tank_controller.currentTanks[0].position.x, 0);
        Assert.Equal("1/8", s.Wave.text);
        // KillAll runs on every step, so each wave is cleared as soon as it spawns until the
        // counter moves to the second wave, within five seconds.
        Assert.True(RunUntil(() => { KillAll(); return s.Wave.text == "2/8"; }, 5));
        // Right after a wave ends, the countdown shows 3.
        Assert.Equal("3", s.Countdown.text);
        RunFor(0.3f);
        // During the countdown the track is shown again.
        Assert.True(track.gameObject.activeSelf);
        // No autosave is written when only the second wave has been reached.
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        Assert.True(RunUntil(() => { KillAll(); return s.Wave.text == "5/8"; }, 30));
        // These two values are the same ones the autosave fact stores to resume at wave 5.
        Assert.Equal(5, PrefManager.GetIntPref(PrefManager.AutoSaveStageNumWave));
        Assert.Equal(4, PrefManager.GetIntPref(PrefManager.AutoSaveStageNumWaveTotal));
        Assert.Equal(20, PrefManager.GetIntPref(PrefManager.AutoSaveStageLife));
        Assert.False(s.WinMenu.activeSelf);
        // Clearing the remaining waves ends on the win menu with the counter at 8/8.
        Assert.True(RunUntil(() => { KillAll(); return s.WinMenu.activeSelf; }, 30));
        Assert.Equal("8/8", s.Wave.text);
    }

    [Fact]
    public void EnemyFollowsRoadCostsLifeDiesForMoneyAndLoses()
    {
        // The stored kill count starts at 9, so one kill must raise both the pref and the static
        // counter to 10.
        PrefManager.SetPref(PrefManager.NumEnemiseDestroy, 9);
        // The road turns at the origin, and its second leg rises 75 over 300, a slope of one
        // quarter, which is why the loop below checks y against x / 4.
        Vector3[] bend = { new Vector3(-300, 0), new Vector3(0, 0), new Vector3(300, 75) };
        LevelScene s = new LevelScene(0, 0, land: bend);
        Frames(1);
        s.Road.StartLine();
        Assert.True(RunUntil(() => tank_controller.currentTanks.Count > 0, 3));
        Transform first = tank_controller.currentTanks[0];
        life_line bar = first.GetComponent<enemies_controller>().lifeLine_controller;
        Assert.False(bar.gameObject.activeSelf);
        // setDamage returns true while the enemy survives the hit; the bar becomes visible and its
        // live_cur scale falls to 0.75, so 18 removes a quarter of the full bar.
        Assert.True(bar.setDamage(18));
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(0.75f, bar.transform.Find("live_cur").localScale.x, 3);
        // A damaged tank turns on its first smoke child.
        Assert.True(first.Find("smoke").GetChild(0).gameObject.activeSelf);
        // The health bar hides again within 2.2 seconds, while the tank itself stays active.
        Assert.True(RunUntil(() => !bar.gameObject.activeSelf, 2.2f));
        Assert.True(first.gameObject.activeSelf);

        bool passedBend = false, onSecondLeg = false;
        // The position is sampled on every step until the first tank leaks, which drops the lives
        // from 20 to 19, so both legs of the bent road must have been crossed on the way.
        Assert.True(RunUntil(() =>
        {
            Vector3 p = first.position;
            passedBend |= Mathf.Abs(p.x) < 10 && Mathf.Abs(p.y) < 10;
            onSecondLeg |= passedBend && p.x > 150 && Mathf.Abs(p.y - p.x / 4) < 10;
            return s.Live.text == "19";
        }, 6));
        Assert.True(passedBend && onSecondLeg);
        Assert.False(first.gameObject.activeSelf);

        // Single requires that exactly one other tank is on the field at this point.
        Transform second = tank_controller.currentTanks.Single();
        // A killing hit returns false and deactivates the enemy at once.
        Assert.False(second.GetComponent<enemies_controller>().lifeLine_controller.setDamage(1000));
        Assert.False(second.gameObject.activeSelf);
        // a second hit in the same frame pays and counts nothing more
        Assert.False(second.GetComponent<enemies_controller>().lifeLine_controller.setDamage(1000));
        // One kill pays 8: 250 + 8 = 258, and the duplicate hit on the line above adds nothing.
        Assert.Equal("258", s.Money.text);
        Assert.Equal(10, PrefManager.GetIntPref(PrefManager.NumEnemiseDestroy));
        Assert.Equal(10, life_line.numEnemiesDestroy);

        // With one life left, the next leak loses the stage within 12 seconds, shows 0 lives and
        // clears ISPLAY.
        interface_controller.life = 1;
        Assert.True(RunUntil(() => s.LoseMenu.activeSelf, 12));
        Assert.Equal("0", s.Live.text);
        Assert.False(GameParametrs.ISPLAY);
    }

    [Fact]
    public void DeathBangEndsWithItsClipAndTrailPiecesFadeAndAreReused()
    {
        LevelScene s = new LevelScene(0, 0);
        Frames(1);
        s.Road.StartLine();
        // Child 0 of the trails root is the pool of trail pieces; the loop waits until a moving
        // tank has activated one of them.
        Assert.True(RunUntil(() => level_factory.trails.GetChild(0).Cast<Transform>().Any(t => t.gameObject.activeSelf), 4));
        Transform tank = tank_controller.currentTanks[0];
        Transform piece = level_factory.trails.GetChild(0).Cast<Transform>().First(t => t.gameObject.activeSelf);
        Vector3 at = piece.position;
        // The pool size is recorded so that reuse can be told apart from growth of the pool.
        int pool = level_factory.trails.GetChild(0).childCount;
        RunFor(1);
        // One second later the piece is partway through its fade, with alpha between 0.3 and 0.7.
        Assert.InRange(piece.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f);
        Assert.True(RunUntil(() => !piece.gameObject.activeSelf, 1.5f));
        // The piece goes inactive, then comes back at a different place while the pool keeps its
        // size, so pieces are recycled and not created.
        Assert.True(RunUntil(() => piece.gameObject.activeSelf, 6));
        Assert.NotEqual(at, piece.position);
        Assert.Equal(pool, level_factory.trails.GetChild(0).childCount);

        Vector3 death = tank.position;
        tank.GetComponent<enemies_controller>().lifeLine_controller.setDamage(1e6f);
        // The five bang pools from idBigStart onward are searched, and exactly one bang must be
        // active after the kill.
        Transform bang = Enumerable.Range(BangController.idBigStart, 5).SelectMany(k => level_factory.bangs.GetChild(k).Cast<Transform>()).Single(b => b.gameObject.activeSelf);
        Assert.Equal((Vector2)death, (Vector2)bang.position);
        // The bang is still shown at 0.6 seconds and must be gone by 1.1 seconds.
        RunFor(0.6f);
        Assert.True(bang.gameObject.activeSelf);
        Assert.True(RunUntil(() => !bang.gameObject.activeSelf, 0.5f));
    }

    /// <summary>
    /// Resets the engine, sets an equalizer of 5 (a 5/100 term), writes the arena days only when
    /// days is zero or more, and returns the first enemy line's lives once the scene has loaded.
    /// The third constructor argument is true only for level -1.
    /// </summary>
    static float FirstEnemyLives(int idLevel, int idStage, int difficult, int days = -1)
    {
        EngineHost.Reset();
        PrefManager.SetPref(PrefManager.GreatEqualizer, 5f);
        if (days >= 0) PrefManager.SetPref(PrefManager.DaysPlay, days);
        GameParametrs.DIFFICULT = difficult;
        new LevelScene(idLevel, idStage, idLevel == -1);
        Frames(1);
        return level_loader.enemyLines[0].lives;
    }

    [Fact]
    public void EnemyLivesScaleByDifficultyEqualizerBonusStageAndArenaDays()
    {
        // level_0_0 / level_0_-1: lives 60, max 1.2, percent 0.1, unreal 1.6, champion 2
        Assert.Equal(60 * (0.05f + 1.2f - 0.1f), FirstEnemyLives(0, 0, 1), 3);
        // Difficulty 2 subtracts 0.2: 60 × 1.05 = 63.
        Assert.Equal(60 * (0.05f + 1.2f - 0.2f), FirstEnemyLives(0, 0, 2), 3);
        // Difficulty -1 uses the fixed unreal factor 1.6 (96 lives) and -2 uses the champion
        // factor 2 (120 lives), with no equalizer term in either.
        Assert.Equal(60 * 1.6f, FirstEnemyLives(0, 0, -1), 3);
        Assert.Equal(60 * 2f, FirstEnemyLives(0, 0, -2), 3);
        // Stage -1 leaves out the equalizer term: 60 × (1.2 − 0.1) = 66.
        Assert.Equal(60 * (1.2f - 0.1f), FirstEnemyLives(0, -1, 1), 3);
        // arena level_-1_0: lives 72, max 1, percent 0.05; the difficulty plays no part
        Assert.Equal(72 * (1 + 0.05f * 4), FirstEnemyLives(-1, 0, -2, 4), 3);
        // Without the days pref the arena factor stays at its max of 1, even at difficulty 1; with
        // four days above it was 72 × 1.2 = 86.4.
        Assert.Equal(72f, FirstEnemyLives(-1, 0, 1), 3);
    }

    [Fact]
    public void TowersSavedAfterThePreviousStageComeBackInTheirPlaces()
    {
        // Level 3, stage 0 recorded two towers, and stage 1 of the same level brings them back.
        PrefManager.SetPref(PrefManager.TowerNumAfterStage, 3, 0, 2);
        // Each row holds a tower type, tower level, x and y.
        int[,] saved = { { 1, 2, 120, -80 }, { 5, 0, -200, 100 } };
        for (int i = 0; i < 2; i++)
        {
            PrefManager.SetPref(PrefManager.TowerTypeAfterStage, 3, 0, i, saved[i, 0]);
            PrefManager.SetPref(PrefManager.TowerLevelAfterStage, 3, 0, i, saved[i, 1]);
            PrefManager.SetPref(PrefManager.TowerXAfterStage, 3, 0, i, (float)saved[i, 2]);
            PrefManager.SetPref(PrefManager.TowerYAfterStage, 3, 0, i, (float)saved[i, 3]);
        }
        new LevelScene(3, 1);
        Frames(1);
        for (int i = 0; i < 2; i++)
        {
            // The tower pools are indexed first by type and then by level, and exactly one tower
            // in that slot must be active.
            Transform slot = level_factory.towers.GetChild(saved[i, 0]).GetChild(saved[i, 1]);
            Transform tower = slot.Cast<Transform>().Single(t => t.gameObject.activeSelf);
            Assert.Equal(new Vector2(saved[i, 2], saved[i, 3]), (Vector2)tower.position);
        }
        // Counting every active tower in every type and level confirms that nothing besides the
        // two saved towers was placed.
        Assert.Equal(2, level_factory.towers.Cast<Transform>().SelectMany(t => t.Cast<Transform>()).SelectMany(l => l.Cast<Transform>()).Count(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void EveryShippedStageLoadsAndFollowsTheWaveRules()
    {
        // The directory holds 32 stage files (11 × 2 + 7 + 3).
        string[] files = Directory.GetFiles(Path.Combine(Resources.Root, "level_info"), "level_*.xml");
        Assert.Equal(11 * 2 + 7 + 3, files.Length);
        foreach (string file in files)
        {
            // File names read level_<level>_<stage>, so id[1] is the level and id[2] the stage,
            // and level -1 gets the arena flag.
            string[] id = Path.GetFileNameWithoutExtension(file).Split('_');
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement[] lines = doc.SelectNodes("level/enemy").Cast<XmlElement>().ToArray();
            // Any enemy line that follows a line marked last must wait for the previous one, so
            // every wave starts only after the one before it is over.
            for (int i = 1; i < lines.Length; i++)
                Assert.True(lines[i - 1].GetAttribute("last") != "true" || lines[i].GetAttribute("waitPrevious") == "true", file);
            Assert.Equal("true", lines.Last().GetAttribute("last"));

            EngineHost.Reset();
            LevelScene s = new LevelScene(int.Parse(id[1]), int.Parse(id[2]), id[1] == "-1");
            Frames(1);
            // The starting lives in the scene must equal the life attribute of the file's start
            // element.
            Assert.Equal(((XmlElement)doc.SelectSingleNode("level/start")).GetAttribute("life"), s.Live.text);
            Assert.Equal("1/" + lines.Count(l => l.GetAttribute("last") == "true"), s.Wave.text);
        }
    }

    [Fact]
    public void AutosaveResumesAtItsWaveWithItsLivesMoneyDifficultyAndTowers()
    {
        // The autosave stores level, stage, lives, money, wave, difficulty and a single tower of
        // type 0 and level 1 at (50, 60); constructing level 0, stage 0 must resume from all of
        // it.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        PrefManager.SetPref(PrefManager.AutoSaveIdStage, 0);
        PrefManager.SetPref(PrefManager.AutoSaveStageLife, 12);
        PrefManager.SetPref(PrefManager.AutoSaveStageMoney, 345);
        PrefManager.SetPref(PrefManager.AutoSaveStageNumWave, 5);
        PrefManager.SetPref(PrefManager.AutoSaveStageNumWaveTotal, 4);
        PrefManager.SetPref(PrefManager.AutoSaveStageDifficult, 2);
        PrefManager.SetPref(PrefManager.AutoSaveTowerNumInStage, 1);
        PrefManager.SetPref(PrefManager.AutoSaveTowerTypeInStage, 0, 0);
        PrefManager.SetPref(PrefManager.AutoSaveTowerLevelInStage, 0, 1);
        PrefManager.SetPref(PrefManager.AutoSaveTowerXInStage, 0, 50f);
        PrefManager.SetPref(PrefManager.AutoSaveTowerYInStage, 0, 60f);
        LevelScene s = new LevelScene(0, 0);
        Frames(1);

        Assert.Equal("12", s.Live.text);
        Assert.Equal("345", s.Money.text);
        Assert.Equal("5/8", s.Wave.text);
        // The saved difficulty replaces the global value while the scene loads.
        Assert.Equal(2, GameParametrs.DIFFICULT);
        // wave 5 of level_0_0: 3 tanks of 60 lives, easy: x (1.2 - 0.1*2)
        Assert.Equal(4, level_loader.enemyLines.Count);
        Assert.Equal(60f, level_loader.enemyLines[0].lives, 3);
        Transform tower = level_factory.towers.GetChild(0).GetChild(1).Cast<Transform>().Single(t => t.gameObject.activeSelf);
        Assert.Equal(new Vector2(50, 60), (Vector2)tower.position);

        // Two frames after the start, exactly one tank of the resumed wave is on the field.
        s.Road.StartLine();
        Frames(2);
        Assert.Single(tank_controller.currentTanks);
    }

    [Fact]
    public void PlanesAndShipsTakeTheirLinesAndTanksAlternateRoadVariants()
    {
        LevelScene s = new LevelScene(0, 0);
        // Adds a second route named 1 under checkpoint 0, with waypoints at x = −400 and 400, both
        // at y = 300.
        GameObject variant = new GameObject("1");
        variant.transform.SetParent(s.Road.transform.Find("checkpoints/0"));
        foreach (float x in new[] { -400f, 400f })
        {
            Transform w = new GameObject("w").transform;
            w.SetParent(variant.transform);
            w.position = new Vector3(x, 300);
        }
        Frames(1);

        // Four tanks of the same kind are created in a row, and their start positions alternate
        // between two values, −500 and −400.
        float[] starts = Enumerable.Range(0, 4).Select(i => level_factory.createEnemy(0, 0, 50, 1.5f, 5, 0).position.x).ToArray();
        Assert.Equal(new[] { starts[0], starts[1], starts[0], starts[1] }, starts);
        Assert.Equal(new[] { -500f, -400f }, starts.Take(2).OrderBy(x => x));
        // Clears the tanks so that only the plane and the ship remain.
        KillAll();

        Transform plane = level_factory.createEnemy(1, 0, 50, 4, 10, 0);
        Transform ship = level_factory.createEnemy(2, 0, 50, 4, 10, 0);
        Assert.Equal((Vector2)LevelScene.AirLine[0], (Vector2)plane.position);
        Assert.Equal((Vector2)LevelScene.ShipLine[0], (Vector2)ship.position);
        // The plane's shadow sits 15 to the right of it and 15 below it.
        Assert.Equal(new Vector2(15, -15), (Vector2)(plane.Find("shadow").position - plane.position));
        Assert.True(RunUntil(() => !plane.gameObject.activeSelf && !ship.gameObject.activeSelf, 3));
        // Both craft reach the end within three seconds and each costs one life, so the count
        // drops from 20 to 18.
        Assert.Equal("18", s.Live.text);
    }
}
