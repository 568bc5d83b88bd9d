/*
 * Builds in memory the object tree that a level's scripts find by name: HUD canvas, wave timer,
 * fade, win and lose menus, level art, road and trail waypoints, main camera and tower menu. It
 * then wires the level components' fields to those objects. Tests use the public fields to reach
 * any part of the tree without searching for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level scene for tests.
/// <c>new LevelScene(idLevel, idStage)</c> sets PreLoadSceneController.idLevel/idStage, builds the
/// objects the level scripts look up and adds, in the start order: level_factory,
/// level_loader (tower/bomb/plane/rocket buttons wired), road_controller (on path/road, with
/// trail_make on path), camera_controller (on the Main Camera). Nothing has started yet: set prefs
/// and GameParametrs.DIFFICULT first, then run a frame (Frames(1)) and the Starts run in that order.
/// Components a test adds afterwards (interface_controller, game_interface, ...) start after them.
/// Roads: land, air and ship line 0, one variant each, through the given waypoints (world pixels;
/// default: straight lines 1000 px long across the view); path/trail holds the same points as
/// track lines. Win_menu and Lose_menu (inactive) are wired with the HUD buttons they switch off.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Shared defaults, 1000 px long at y 0, 150 and -150. They are only read: each point is copied
    /// into a transform position as a Vector3 value.
    /// </summary>
    public static readonly Vector3[] LandLine = { new Vector3(-500, 0), new Vector3(500, 0) };
    public static readonly Vector3[] AirLine = { new Vector3(-500, 150), new Vector3(500, 150) };
    public static readonly Vector3[] ShipLine = { new Vector3(-500, -150), new Vector3(500, -150) };

    /// <summary>
    /// The root Canvas and the HUD canvas under Interface Camera are two distinct objects, both
    /// named "Canvas".
    /// </summary>
    public GameObject Canvas, InterfaceCamera, UiCanvas, PanelUp, Autosave, TimerStartWave, WinMenu, LoseMenu;
    public GameObject Level, Bg, Roads, Path, MainCamera, GunIco, AimAirIco, AimBombHelpIco, TowerMenuObject;
    public Text Money, Wave, Live, Countdown;
    public level_factory Factory;
    public level_loader Loader;
    public road_controller Road;
    public trail_make Tracks;
    public camera_controller CameraControl;
    public tower_menu TowerMenu;
    public WinGameMenu Win;
    public LoseGameMenu Lose;
    public FadeController Fade;
    /// <summary>Tower buttons 0..7 (level_loader.towers), then the bomb, air strike and rocket help buttons.</summary>
    public List<button_gun_script> TowerButtons = new List<button_gun_script>();
    public button_gun_script BombButton, PlaneButton, RocketButton;
    /// <summary>The HUD buttons (game_interface's objects) that the win/lose menus switch off.</summary>
    public Button GameMenu, Play, Stop, AcselOn, AcselOff, StartWaves;

    public LevelScene(int idLevel, int idStage, bool arena = false,
        Vector3[] land = null, Vector3[] air = null, Vector3[] ship = null)
    {
        // The level scripts read these when they start; the constructor itself runs no frame.
        PreLoadSceneController.idLevel = idLevel;
        PreLoadSceneController.idStage = idStage;

        Canvas = new GameObject("Canvas");
        InterfaceCamera = new GameObject("Interface Camera");
        InterfaceCamera.AddComponent<Camera>();
        // Everything in the HUD hangs below this second Canvas, child of the interface camera.
        UiCanvas = Child("Canvas", InterfaceCamera);
        PanelUp = Child("Panel_up", UiCanvas);
        Money = Label("money", PanelUp);
        Wave = Label("wave", PanelUp);
        Live = Label("live", PanelUp);
        // The autosave object starts inactive, with SaveSemiStageProgress already on it.
        Autosave = Child("Autosave", PanelUp, false);
        Autosave.AddComponent<SaveSemiStageProgress>();
        GameObject panelDown = Child("Panel_down", UiCanvas);
        GameMenu = Ui<Button>("menu", panelDown); Play = Ui<Button>("play", panelDown);
        Stop = Ui<Button>("stop", panelDown); AcselOn = Ui<Button>("acceleration_on", panelDown);
        AcselOff = Ui<Button>("acceleration_off", panelDown); StartWaves = Ui<Button>("start", panelDown);

        // Its children, in this order: bg, label, time (the countdown Text) and go.
        TimerStartWave = Child("timerStartWave", UiCanvas);
        TimerStartWave.AddComponent<Animator>();
        Child("bg", TimerStartWave); Child("label", TimerStartWave);
        Countdown = Ui<Text>("time", TimerStartWave); Child("go", TimerStartWave);

        // The fade is built before BuildMenus, because both menus take it.
        GameObject fade = Child("Fade", UiCanvas);
        fade.AddComponent<Animator>().AddClip("Close", 0.5f, "Ok");
        Fade = fade.AddComponent<FadeController>();
        // Called after the HUD buttons and the fade exist, because the menus are wired to them.
        // Stage -1 marks a bonus round.
        BuildMenus(arena, idStage == -1);

        Level = new GameObject("level");
        Bg = Child("bg", Level);
        // Background and sObj each get a 2000 by 1200 sprite.
        Bg.AddComponent<SpriteRenderer>().sprite = new Sprite(2000, 1200);
        GameObject sObj = Child("sObj", Level);
        sObj.AddComponent<SpriteRenderer>().sprite = new Sprite(2000, 1200);
        sObj.AddComponent<Animator>();
        Roads = Child("roads", Level);
        GunIco = new GameObject("gun_ico");
        AimAirIco = new GameObject("aim_air_ico");
        AimBombHelpIco = new GameObject("aim_bomb_help_ico");

        Path = new GameObject("path");
        GameObject road = Child("road", Path);
        GameObject trail = Child("trail", Path);
        // Order matters: index t pairs each name with lines[t], that is land, air and ship.
        string[] kinds = { "checkpoints", "aircheckpoints", "shipcheckpoints" };
        // A null argument falls back to the default line of that kind.
        Vector3[][] lines = { land ?? LandLine, air ?? AirLine, ship ?? ShipLine };
        for (int t = 0; t < 3; t++)
        {
            GameObject variant = Child("0", Child("0", Child(kinds[t], road)));
            GameObject track = Child("0", Child(kinds[t], trail));
            for (int w = 0; w < lines[t].Length; w++)
            {
                Child("w" + w, variant).transform.position = lines[t][w];
                Child("p" + w, track).transform.position = lines[t][w];
            }
        }

        // The main camera is separate from the interface camera, tagged MainCamera and placed at z
        // -10.
        MainCamera = new GameObject("Main Camera");
        MainCamera.tag = "MainCamera";
        MainCamera.AddComponent<Camera>();
        MainCamera.transform.position = new Vector3(0, 0, -10);

        TowerMenuObject = Child("Tower_menu", UiCanvas);
        TowerMenuObject.AddComponent<Animator>();
        TowerMenu = TowerMenuObject.AddComponent<tower_menu>();
        TowerMenu.cam = MainCamera.GetComponent<Camera>();
        // The tower menu is wired before the loader exists; the loader is set on it further down.
        WireTowerMenu();

        // Start order: factory, loader, road, camera.
        Factory = new GameObject("level_factory").AddComponent<level_factory>();
        // The parent of all gun buttons, under the HUD canvas.
        GameObject buttons = Child("buttons", UiCanvas);
        Loader = new GameObject("level_loader").AddComponent<level_loader>();
        Loader.IsArena = arena;
        Loader.towers = new List<button_gun_script>();
        // gun_0 to gun_7 fill level_loader.towers in index order.
        for (int i = 0; i < 8; i++) TowerButtons.Add(GunButton("gun_" + i, buttons));
        Loader.towers.AddRange(TowerButtons);
        // The three help buttons are built the same way as the tower buttons, but are kept outside
        // the towers list.
        Loader.bomb = BombButton = GunButton("bomb", buttons);
        Loader.planes = PlaneButton = GunButton("planes", buttons);
        Loader.rockets = RocketButton = GunButton("rockets", buttons);
        TowerMenu.loader = Loader;

        // trail_make goes on the path root; the road below reads it through Road.roads.
        Tracks = Path.AddComponent<trail_make>();
        // Spacing: 20 between segments and 16 between ground, air and water trail marks.
        Tracks.distToNextSegmentRelise = 20; Tracks.distGroundTrailRelise = 16;
        Tracks.distAirTrailRelise = 16; Tracks.distWaterTrailRelise = 16;
        // road_controller goes on path/road and draws into level/roads.
        Road = road.AddComponent<road_controller>();
        Road.roads = Tracks;
        Road.roadTrails = Roads;
        // road_controller is given the wave timer.
        Road.timerStartWave = TimerStartWave;

        CameraControl = MainCamera.AddComponent<camera_controller>();
        // Orthographic size starts at 360, with a minimum of 200.
        CameraControl.ortoCurrent = 360;
        CameraControl.ortoSizeMin = 200;
    }

    void BuildMenus(bool arena, bool bonusRound)
    {
        // Both menus start inactive and are expected to be shown by the game.
        WinMenu = Child("Win_menu", UiCanvas, false);
        Win = WinMenu.AddComponent<WinGameMenu>();
        // Bonus-round mode is set only for stage -1.
        Win.isArena = arena; Win.isBonusRound = bonusRound; Win.timeToAnimation = 1;
        Win.fade = Fade;
        Win.gameMenu = GameMenu; Win.play = Play; Win.stop = Stop; Win.acsel_on = AcselOn; Win.acsel_off = AcselOff; Win.start = StartWaves;
        Win.scoreText = Ui<Text>("score", WinMenu); Win.moneyText = Ui<Text>("money", WinMenu);
        Win.bonusMoneyText = Ui<Text>("bonusMoney", WinMenu); Win.xpText = Ui<Text>("xp", WinMenu);
        Win.levelNowText = Ui<Text>("levelNow", WinMenu); Win.levelNextText = Ui<Text>("levelNext", WinMenu);
        Win.progressBarImage = Ui<Image>("progressBar", WinMenu);
        Win.championStars = Ui<Image>("champion", WinMenu); Win.platinumStars = Ui<Image>("platinum", WinMenu);
        Win.goldStars = Ui<Image>("gold", WinMenu); Win.silverStars = Ui<Image>("silver", WinMenu);
        Win.bronzeStars = Ui<Image>("bronze", WinMenu);
        // The button group is active; the bonuses group and its four entries start hidden.
        Win.buttons = Child("buttons", WinMenu);
        // Each bonus entry holds a Text child named "Text".
        Win.bonuses = Child("bonuses", WinMenu, false);
        Win.text_dmg = Ui<Text>("Text", Child("dmg", Win.bonuses, false));
        Win.text_speed = Ui<Text>("Text", Child("speed", Win.bonuses, false));
        Win.text_xp = Ui<Text>("Text", Child("xp", Win.bonuses, false));
        Win.text_money = Ui<Text>("Text", Child("money", Win.bonuses, false));

        // Lose gets the same HUD buttons as Win.
        LoseMenu = Child("Lose_menu", UiCanvas, false);
        Lose = LoseMenu.AddComponent<LoseGameMenu>();
        Lose.isArena = arena;
        Lose.fade = Fade;
        Lose.gameMenu = GameMenu; Lose.play = Play; Lose.stop = Stop; Lose.acsel_on = AcselOn; Lose.acsel_off = AcselOff; Lose.start = StartWaves;
        // Promo, noPromo and exit start hidden; restart starts shown.
        Lose.promoGameObject = Child("promo", LoseMenu, false);
        Lose.noPromoGameObject = Child("noPromo", LoseMenu, false);
        Lose.daysText = Ui<Text>("days", LoseMenu);
        Lose.exitButton = Child("exit", LoseMenu, false);
        Lose.restartButton = Child("restart", LoseMenu);
    }

    /// <summary>tower_menu's texts, bars and XP buttons (Button with its Image), and its collider on
    /// the right of the view (a click elsewhere closes the menu).</summary>
    void WireTowerMenu()
    {
        tower_menu m = TowerMenu;
        // A 300 by 700 box centred at x 480 covers x 330 to 630 and y -350 to 350. A click at (0,
        // 0), for example, falls outside it.
        TowerMenuObject.AddComponent<BoxCollider2D>().size = new Vector2(300, 700);
        TowerMenuObject.transform.position = new Vector3(480, 0);
        m.updatePrice = Ui<Text>("updatePrice", TowerMenuObject); m.deletePrice = Ui<Text>("deletePrice", TowerMenuObject);
        m.towerName = Ui<Text>("name", TowerMenuObject);
        m.levelXpDamageText = Ui<Text>("xpDamageText", TowerMenuObject); m.levelXpSpeedText = Ui<Text>("xpSpeedText", TowerMenuObject);
        m.level = Ui<Image>("levelBar", TowerMenuObject); m.damage = Ui<Image>("damage", TowerMenuObject);
        m.speed = Ui<Image>("speed", TowerMenuObject); m.levelUpdate = Ui<Image>("levelUpdate", TowerMenuObject);
        m.damageUpdate = Ui<Image>("damageUpdate", TowerMenuObject); m.speedUpdate = Ui<Image>("speedUpdate", TowerMenuObject);
        m.damageXp = Ui<Image>("damageXp", TowerMenuObject); m.speedXp = Ui<Image>("speedXp", TowerMenuObject);
        m.callDamage = Ui<Image>("callDamage", TowerMenuObject); m.callSpeed = Ui<Image>("callSpeed", TowerMenuObject);
        m.levelXpDamageOffButton = Ui<Image>("xpDamageOff", TowerMenuObject); m.levelXpSpeedOffButton = Ui<Image>("xpSpeedOff", TowerMenuObject);
        // Selectable.image returns GetComponent<Image>(), so each XP button needs its own Image,
        // or that property would return null.
        m.levelXpDamageButton = Ui<Button>("xpDamage", TowerMenuObject); m.levelXpDamageButton.gameObject.AddComponent<Image>();
        m.levelXpSpeedButton = Ui<Button>("xpSpeed", TowerMenuObject); m.levelXpSpeedButton.gameObject.AddComponent<Image>();
    }

    /// <summary>A gun button as button_gun_script expects it: collider, price Text, icon, close, reload
    /// image. It starts locked (price and icon hidden, close shown) until level_loader inits it.</summary>
    static button_gun_script GunButton(string name, GameObject parent)
    {
        // Each button is an 80 by 80 box collider.
        GameObject go = Child(name, parent);
        go.AddComponent<BoxCollider2D>().size = new Vector2(80, 80);
        button_gun_script b = go.AddComponent<button_gun_script>();
        b.priceText = Ui<Text>("price", go).gameObject;
        b.ico = Ui<Image>("ico", go).gameObject;
        b.ico.GetComponent<Image>().sprite = new Sprite(64, 64);
        // Starts locked: the price and the icon are hidden.
        b.priceText.SetActive(false);
        b.ico.SetActive(false);
        // The close mark is shown until the loader sets up the button.
        b.close = Child("close", go);
        b.reloadImage = Ui<Image>("reload", go);
        // The sprite placed for the tower, separate from the icon's own sprite.
        b.gun_ico_sprite = new Sprite(64, 64);
        return b;
    }

    /// <summary>
    /// The object is parented before it is switched off, so inactive children still have their
    /// place in the tree.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, GameObject parent) where T : Component
    {
        return Child(name, parent).AddComponent<T>();
    }

    /// <summary>A HUD entry "name" whose child 0 is "Text" (Panel_up/money/Text ...).</summary>
    static Text Label(string name, GameObject parent)
    {
        // The Text sits on child "Text", not on the entry itself, for example Panel_up/money/Text.
        return Ui<Text>("Text", Child(name, parent));
    }
}
