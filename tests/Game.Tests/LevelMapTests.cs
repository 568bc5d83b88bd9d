/*
 * Tests the level-choice scene by wiring its components by hand: a camera, the fade, the level
 * popup, the records panel, the scroll content, a difficulty switcher with unreal and champion
 * unlock popups, and eleven level nodes. Prefs written before a build stand for saved progress.
 * Tests advance frames, click by mouse presses at the screen point of a world position, and check
 * node locks, stage marks, stars, scroll focus, animator Show flags and scene loads. The chosen
 * level and stage are read from PreLoadSceneController's static fields. Reenter loads the scene
 * again, so that a second BuildScene in one test starts from an empty scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The choose_level_menu scene: level map, stage choice, records and the level popup.</summary>
public class LevelMapTests : EngineTest
{
    /// <summary>
    /// Set by BuildPopup; BuildScene and the click helper use the same camera.
    /// </summary>
    Camera cam;
    choose_level_menu popup;
    RecordsMenuController records;
    ScrollController scroll;
    GameObject unrealUI, championUI, after, undo;
    /// <summary>
    /// Cleared on every BuildScene, so after a rebuild the list holds only the new nodes.
    /// </summary>
    readonly List<ChooseLevelMainButton> nodes = new List<ChooseLevelMainButton>();

    /// <summary>
    /// The object is parented before it is switched off. Marks that the code turns on later are
    /// created inactive.
    /// </summary>
    static GameObject Child(Component parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Writes a saved record for one stage; stage -1 is the bonus stage. The test's own comments
    /// treat difficulty 2 as easy and 0 as hard.
    /// </summary>
    static void Best(int level, int stage, int score, int diff, int lives)
    {
        PrefManager.SetPref(PrefManager.LevelStageScore, level, stage, score);
        PrefManager.SetPref(PrefManager.LevelStageDiff, level, stage, diff);
        PrefManager.SetPref(PrefManager.LevelStageLifes, level, stage, lives);
    }

    /// <summary>The camera, fade and level popup with its resume button.</summary>
    void BuildPopup()
    {
        // Clicks are turned into screen points through this camera, and the tag lets main-camera
        // lookups find it.
        cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        FadeWithClip(out FadeController fade);
        // The popup's Animator carries the Show flag that the tests read.
        popup = Make("Popup", typeof(Animator), typeof(choose_level_menu)).GetComponent<choose_level_menu>();
        popup.cam = cam;
        popup.fade = fade;
        popup.nameLevel = Add<Text>("Name", popup.transform);
        // The resume button. The last test expects it to show only when the autosaved level and
        // stage match the chosen ones.
        popup.loadButton = Child(popup, "Load");
    }

    /// <summary>The whole scene: popup, records, 11 level nodes (node i at x = 1.6 i - 8, bonus
    /// stages on levels 0-6) under the map, the scroll content and the difficulty unlock popups.</summary>
    void BuildScene()
    {
        BuildPopup();
        records = Add<RecordsMenuController>("Records");
        records.points = Add<Text>("Points", records.transform);
        records.lifes = Add<Text>("Lifes", records.transform);
        GameObject content = new GameObject("Content");
        content.AddComponent<RectTransform>();
        scroll = content.AddComponent<ScrollController>();
        GameObject switcherGo = new GameObject("Difficult");
        DifficultSwitcher switcher = switcherGo.AddComponent<DifficultSwitcher>();
        // The after mark starts hidden and undo starts shown; unlocking unreal is expected to swap
        // them.
        switcher.after = after = Child(switcher, "after", false);
        switcher.undo = undo = Child(switcher, "undo");
        switcher.champion = Child(switcher, "champion", false);
        unrealUI = new GameObject("Unreal");
        championUI = new GameObject("Champion");
        unrealUI.SetActive(false);
        championUI.SetActive(false);
        // Both unlock popups point at the same switcher object.
        unrealUI.AddComponent<UnrealUnlockUIController>().difficult = switcherGo;
        championUI.AddComponent<UnrealUnlockUIController>().difficult = switcherGo;

        GameObject mapGo = new GameObject("Levels");
        mapGo.transform.SetParent(content.transform);
        nodes.Clear();
        // Node i sits at anchored x = 100 i, y = 20. The map's focus moves the content to the
        // negative of the node's anchor: with level 1 open the focus is expected at (-100, -20),
        // and with no progress at (0, -20).
        for (int i = 0; i < 11; i++)
        {
            GameObject go = Child(mapGo.transform, "Level " + i);
            // Node i's world x is 1.6 i - 8: node 0 at -8, node 1 at -6.4, node 10 at 8. All nodes
            // are at y 2, so their colliders do not overlap.
            go.AddComponent<RectTransform>().anchoredPosition = new Vector2(100 * i, 20);
            go.transform.position = new Vector3(1.6f * i - 8, 2, 0);
            go.AddComponent<Animator>();
            go.AddComponent<CircleCollider2D>();
            ChooseLevelMainButton node = go.AddComponent<ChooseLevelMainButton>();
            node.idLevel = i;
            node.cam = cam;
            node.menu = popup;
            node.lockImage = Child(node, "lock");
            node.stage = new List<choose_level_button>();
            // Every node has regular stages 0 and 1. Only levels 0 to 6 get a bonus stage, with id
            // -1.
            for (int s = 0; s < 2; s++) node.stage.Add((choose_level_button)Stage(node, s));
            if (i < 7) node.stageBonus = (choose_level_bonus_button)Stage(node, -1);
            nodes.Add(node);
        }
        // The map loader sits on the nodes' common parent and gets the scroll content and both
        // unlock popups.
        LevelsSignLoader map = mapGo.AddComponent<LevelsSignLoader>();
        map.scroll = scroll;
        map.unrealUI = unrealUI;
        map.championUI = championUI;
    }

    MonoBehaviour Stage(ChooseLevelMainButton node, int id)
    {
        GameObject go = Child(node, "Stage " + id);
        // Stage ids place the stages: stage 0 is under the node, stage 1 is 0.5 to the right, and
        // the bonus (-1) is 0.5 to the left, all 1.5 below, at world y 0.5.
        go.transform.localPosition = new Vector3(0.5f * id, -1.5f, 0);
        // The stage collider starts disabled. The tests only click a stage after its node has been
        // opened.
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        go.GetComponent<CircleCollider2D>().enabled = false;
        // The bonus and regular stage types share these member names, so dynamic binds them at run
        // time for both.
        dynamic b = go.AddComponent(id < 0 ? typeof(choose_level_bonus_button) : typeof(choose_level_button));
        b.idStage = id;
        b.numMaxStars = 5;
        // The lock, call and choose marks hang under the node, not under the stage. Call and
        // choose start hidden.
        b.lockImage = Child(node, "lock " + id);
        b.callImage = Child(node, "call " + id, false);
        b.isChoose = Child(node, "choose " + id, false);
        GameObject stars = Child(go.transform, "stars");
        // Five hidden stars, each with an Image, so tests can check which star is shown and its
        // fill.
        for (int k = 0; k < 5; k++) Child(stars.transform, "star " + k, false).AddComponent<Image>();
        b.stars = stars;
        b.infoLevelMenu = popup.gameObject;
        b.nameLevel = popup.nameLevel;
        b.myName = Add<Text>("Name", go.transform);
        // The tests check this name in the popup, for example "Level 1 stage 0".
        b.myName.text = "Level " + node.idLevel + " stage " + id;
        b.recordsMenu = records;
        return b;
    }

    static choose_level_button S(ChooseLevelMainButton node, int s) { return node.stage[s]; }
    static GameObject Star(dynamic stage, int k) { return ((GameObject)stage.stars).transform.GetChild(k).gameObject; }
    /// <summary>
    /// A node counts as open when its lock image is hidden.
    /// </summary>
    static bool Open(ChooseLevelMainButton node) { return !node.lockImage.activeSelf; }

    void AssertFocus(float x)
    {
        // The cast works only because the content object was given a RectTransform before its
        // ScrollController.
        Vector2 at = ((RectTransform)scroll.transform).anchoredPosition;
        Assert.Equal(x, at.x);
        Assert.Equal(-20f, at.y);
    }

    void Click(Vector3 world)
    {
        // The press is queued at the camera's screen point for the world position; the following
        // frame lets the scripts read it.
        Input.MouseDown(cam.WorldToScreenPoint(world));
        Frames(1);
    }

    static void Reenter()
    {
        // The load runs at the end of the frame and destroys the scene roots, so the next
        // BuildScene does not find the old objects.
        SceneManager.LoadScene(SceneSwitcher.chooseSceneName);
        Frames(1);
    }

    [Fact]
    public void MapUnlocksSavedProgressMarksNextStageAndShowsStars()
    {
        // Level 1 and stage 0 reached, with records for level 0 stage 0 (difficulty 1, 3 lives)
        // and level 0 bonus (difficulty 0, 5 lives).
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        PrefManager.SetPref(PrefManager.UnlockStage, 0);
        Best(0, 0, 1500, 1, 3);
        Best(0, -1, 900, 0, 5);
        BuildScene();
        Frames(1);

        Assert.True(Open(nodes[0]) && Open(nodes[1]));
        Assert.False(Open(nodes[2]));
        // Both stages of level 1 are expected open, with stage 1 marked by the call image as the
        // next one.
        Assert.True(S(nodes[0], 1).isUnlock && S(nodes[1], 0).isUnlock && S(nodes[1], 1).isUnlock);
        Assert.False(S(nodes[1], 1).lockImage.activeSelf);
        Assert.True(S(nodes[1], 1).callImage.activeSelf);
        Assert.False(S(nodes[1], 0).callImage.activeSelf || S(nodes[0], 1).callImage.activeSelf);
        Assert.False(S(nodes[2], 0).isUnlock);
        // Focus on node 1, at anchored x 100.
        AssertFocus(-100);

        // Star 2 - difficulty, filled by lives out of 5; unplayed stages show none.
        Assert.True(Star(S(nodes[0], 0), 1).activeSelf);
        // Difficulty 1 lights star 1 and the bonus at difficulty 0 lights star 2, which fits star
        // index 2 - difficulty. The fill is lives over 5: 3 / 5 = 0.6.
        Assert.Equal(0.6f, Star(S(nodes[0], 0), 1).GetComponent<Image>().fillAmount, 3);
        Assert.False(Star(S(nodes[0], 0), 0).activeSelf || Star(S(nodes[0], 0), 2).activeSelf);
        Assert.False(Star(S(nodes[0], 1), 1).activeSelf);
        // The bonus of a passed level is open with its stars; the current level's is not yet.
        Assert.True(nodes[0].stageBonus.isUnlock);
        // Star 2 of the bonus: the bonus record has difficulty 0.
        Assert.True(Star(nodes[0].stageBonus, 2).activeSelf);
        Assert.False(nodes[1].stageBonus.isUnlock);
        Assert.True(nodes[1].stageBonus.lockImage.activeSelf);
        Assert.False(unrealUI.activeSelf || championUI.activeSelf);
    }

    [Fact]
    public void NoProgressOpensOnlyTheFirstStage_UnrealNeedsLevels0To4ClearedOnNormalOrHard()
    {
        BuildScene();
        Frames(1);
        Assert.True(Open(nodes[0]) && S(nodes[0], 0).isUnlock && S(nodes[0], 0).callImage.activeSelf);
        // With no progress, only stage 0 of level 0 is open.
        Assert.False(S(nodes[0], 1).isUnlock || nodes[0].stageBonus.isUnlock || Open(nodes[1]));
        AssertFocus(0);

        // Levels 0-4 all cleared, one stage of them on easy: no unreal.
        PrefManager.SetPref(PrefManager.UnlockLevel, 5);
        PrefManager.SetPref(PrefManager.UnlockStage, 0);
        // Every stage of levels 0 to 4 gets a record at difficulty i % 2: 0 for levels 0, 2 and 4,
        // and 1 for levels 1 and 3.
        for (int i = 0; i < 5; i++) for (int s = 0; s < 2; s++) Best(i, s, 100, i % 2, 4);
        // Overwrites level 2 stage 1 with difficulty 2 (easy), which alone keeps unreal closed.
        Best(2, 1, 100, 2, 4);
        Reenter();
        BuildScene();
        Frames(1);
        Assert.False(unrealUI.activeSelf || championUI.activeSelf);
        // The unreal flag is not even written while the condition fails.
        Assert.False(PrefManager.HasPref(PrefManager.IsUnrealUnlock));

        // That stage cleared again on hard: unreal opens and the switcher shows the new set.
        Best(2, 1, 100, 0, 4);
        Reenter();
        BuildScene();
        Frames(1);
        Assert.True(unrealUI.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsUnrealUnlock));
        // Unlocking swaps the switcher marks: after is shown and undo hidden.
        Assert.True(after.activeSelf);
        Assert.False(undo.activeSelf);
        Assert.False(championUI.activeSelf);

        // Level 8 reached: champion opens; the unreal popup is not shown again.
        PrefManager.SetPref(PrefManager.UnlockLevel, 8);
        Reenter();
        BuildScene();
        Frames(1);
        Assert.False(unrealUI.activeSelf);
        Assert.True(championUI.activeSelf);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsChampionUnlock));
    }

    [Fact]
    public void ClicksOpenUnlockedNodesPickStagesAndShowRecords()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        PrefManager.SetPref(PrefManager.UnlockStage, 0);
        Best(1, 0, 1500, 1, 3);
        BuildScene();
        // Two frames before the first click.
        Frames(2);

        // Node 1 is at world (-6.4, 2).
        Click(nodes[1].transform.position);
        Assert.True(nodes[1].GetComponent<Animator>().GetBool("Show"));
        // Opening node 1 picks its stage 1, the one with the call mark.
        Assert.Equal(1, PreLoadSceneController.idLevel);
        Assert.Equal(1, PreLoadSceneController.idStage);
        Assert.True(S(nodes[1], 1).isChoose.activeSelf);
        Assert.False(S(nodes[1], 0).isChoose.activeSelf);

        // A locked node does nothing; the open node stays open.
        Click(nodes[2].transform.position);
        // Node 2 stays closed, and the chosen level is still 1.
        Assert.False(nodes[2].GetComponent<Animator>().GetBool("Show"));
        Assert.Equal(1, PreLoadSceneController.idLevel);
        Assert.True(nodes[1].GetComponent<Animator>().GetBool("Show"));

        // Stage 0 of node 1 is at world (-6.4, 0.5).
        Click(S(nodes[1], 0).transform.position);
        Assert.Equal(0, PreLoadSceneController.idStage);
        Assert.True(popup.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal("Level 1 stage 0", popup.nameLevel.text);
        // Taken from Best(1, 0, 1500, 1, 3): points 1500 and lives 3.
        Assert.Equal("1500", records.points.text);
        Assert.Equal("3", records.lifes.text);
        Assert.True(S(nodes[1], 0).isChoose.activeSelf);
        Assert.False(S(nodes[1], 1).isChoose.activeSelf);
        Click(S(nodes[1], 1).transform.position);
        Assert.Equal(1, PreLoadSceneController.idStage);
        // Stage 1 has no saved record, so both records show a dash.
        Assert.Equal("-", records.points.text);
        Assert.Equal("-", records.lifes.text);

        // Another node closes this one and the popup, and preselects its open bonus stage.
        Click(nodes[0].transform.position);
        Assert.False(nodes[1].GetComponent<Animator>().GetBool("Show"));
        Assert.False(popup.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal(0, PreLoadSceneController.idLevel);
        // Level 0 has been passed, so its open bonus (-1) is picked instead of a regular stage.
        Assert.Equal(-1, PreLoadSceneController.idStage);
        Assert.True(nodes[0].stageBonus.isChoose.activeSelf);
        Assert.False(S(nodes[1], 1).isChoose.activeSelf);
        Click(nodes[0].stageBonus.transform.position);
        Assert.True(popup.GetComponent<Animator>().GetBool("Show"));
        Assert.Equal("Level 0 stage -1", popup.nameLevel.text);

        // A tap on empty space closes the node and the popup.
        Click(new Vector3(0, -4, 0));
        Assert.False(nodes[0].GetComponent<Animator>().GetBool("Show"));
        Assert.False(popup.GetComponent<Animator>().GetBool("Show"));
    }

    [Fact]
    public void PlayGoesToShopOrPreload_ResumeShowsForItsAutosave_BackLeavesToMainMenu()
    {
        // First run: the shop; once it was visited: the autosave goes and preload follows.
        BuildPopup();
        // With empty prefs, PlayGame is expected to open the shop scene.
        Frames(1);
        popup.PlayGame();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.magazineSceneName, 3f));
        // Once the shop was visited and an autosave exists, play goes to preload and the autosave
        // is deleted.
        PrefManager.SetPref(PrefManager.IsMagazineFirstLoadingComplite, 1);
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 0);
        BuildPopup();
        Frames(1);
        popup.PlayGame();
        // No Reenter is needed between builds: the scene load started by PlayGame already removed
        // the old objects.
        Assert.True(RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.preloadSceneName, 3f));
        Assert.False(PrefManager.HasPref(PrefManager.AutoSaveIdLevel));
        // With progress every play goes through the shop.
        PrefManager.SetPref(PrefManager.UnlockLevel, 0);
        BuildPopup();
        Frames(1);
        popup.PlayGame();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.magazineSceneName, 3f));

        // An autosave for level 2 stage 1, matching the chosen level and stage.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, 2);
        PrefManager.SetPref(PrefManager.AutoSaveIdStage, 1);
        PreLoadSceneController.idLevel = 2;
        PreLoadSceneController.idStage = 1;
        BuildPopup();
        Frames(1);
        // The check runs every frame: after idStage changes, one more frame hides the button.
        Assert.True(popup.loadButton.activeSelf);
        PreLoadSceneController.idStage = 0;
        Frames(1);
        Assert.False(popup.loadButton.activeSelf);

        // The first Back only closes the popup. The scene stays on the shop, which was the last
        // scene loaded.
        popup.Show();
        popup.BackButton();
        Assert.False(popup.GetComponent<Animator>().GetBool("Show"));
        RunFor(1f);
        Assert.Equal(SceneSwitcher.magazineSceneName, EngineHost.ActiveScene);
        // The second Back leaves to the main menu.
        popup.BackButton();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.mainMenuSceneName, 3f));
    }

    [Fact]
    public void RatePanelShowsOnceToASignedInPlayerAndRateOpensTheStore()
    {
        // A GPS manager object for the sign-in that the rate panel needs.
        Make("GPS", typeof(GPSManager));
        // Two frames leave room for a sign-in request and its answer, which Social's local user
        // delivers one frame later.
        Frames(2);
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        // Builds an inactive rate panel and a new popup that refers to it. The popup decides in
        // its first frame whether to show the panel.
        PanelRateController RatePanel()
        {
            GameObject go = new GameObject("Rate");
            go.SetActive(false);
            PanelRateController rate = go.AddComponent<PanelRateController>();
            rate.animator = go.AddComponent<Animator>();
            // The 0.5-second Close clip with its DisableObject event hides the panel; RunFor(0.6)
            // below runs past its end.
            rate.animator.AddClip("Close", 0.5f, "DisableObject");
            BuildPopup();
            popup.ratePanel = rate;
            Frames(1);
            return rate;
        }
        PanelRateController panel = RatePanel();
        Assert.True(panel.gameObject.activeSelf);
        Assert.True(PanelRateController.RATEOPEN);
        // Rate is expected to open exactly one store page and to set IsShowRate to 1.
        panel.Rate();
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=com.MainActivity.tdNext" }, Application.OpenedUrls);
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.IsShowRate));
        // Past the 0.5-second Close clip, so the panel is inactive again and RATEOPEN is cleared.
        RunFor(0.6f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(PanelRateController.RATEOPEN);

        // IsShowRate is now set, so a panel built after reentering stays hidden.
        Reenter();
        Assert.False(RatePanel().gameObject.activeSelf);
    }
}
