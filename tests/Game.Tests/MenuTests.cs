/*
 * Builds main-menu panels, choose-scene parts, the preload screen, the audio, frame-rate, share
 * and screenshot components from bare game objects, and checks what each does to prefs,
 * GameParametrs, Animator bools, opened pages, loaded scenes and reported scores. Panel, Escape,
 * Reenter and SignIn are shared helpers: a panel lives on a child of an Animator canvas, Escape
 * and Reenter each run one frame so Update and Start react, and SignIn creates the sign-in manager
 * and waits two frames before sign-in dependent calls are made. The local builder functions are
 * called again after Reenter to check what is read back from prefs on a new visit. AssertPng
 * checks that the screenshot files are well-formed PNG data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu and its panels, the choose scene's small parts, pre-load, sound, frame
/// rate, share and screenshots.</summary>
public class MenuTests : EngineTest
{
    /// <summary>A main-menu panel: the script on a child of the canvas whose Animator holds the panel bools.</summary>
    static T Panel<T>(out Animator canvas) where T : Component
    {
        // The canvas Animator holds the ShowSettings, ShowCloud and ShowAuthors bools that the
        // panels set and clear.
        canvas = Make("Canvas", typeof(Animator)).GetComponent<Animator>();
        return Add<T>(typeof(T).Name, canvas.transform);
    }

    static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        Frames(1);
    }

    static void Reenter(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(1);
    }

    static void SignIn()
    {
        // Two frames are needed before the sign-in manager's sign-in has taken effect.
        Make("GPS", typeof(GPSManager));
        Frames(2);
    }

    [Fact]
    public void MainMenuPanelsLinkEscapeQuitAndContinue()
    {
        // The fade is created with its own clip, and its Animator's Close bool shows whether a
        // scene change started.
        Animator fadeAnimator = FadeWithClip(out FadeController fade);
        main_menu_controller menu = Panel<main_menu_controller>(out Animator canvas);
        menu.fade = fade;
        menu.reward = Add<Image>("Reward").gameObject;
        // The first frame creates the TotalMoney pref with a value of 0.
        Frames(1);
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.TotalMoney));
        Assert.True(PrefManager.HasPref(PrefManager.TotalMoney));

        // While a fade runs, continue does nothing.
        FadeController.isClose = false;
        menu.continueGame();
        RunFor(1f);
        Assert.False(fadeAnimator.GetBool("Close"));
        Assert.Equal("", EngineHost.ActiveScene);
        // With the fade closed again, continue may start a scene change.
        FadeController.isClose = true;

        // OtherGames opens the developer's store page and nothing else.
        menu.OtherGames();
        Assert.Equal(new[] { "https://play.google.com/store/apps/developer?id=Example+Studio" }, Application.OpenedUrls);

        // Escape quits only with the reward hidden and no panel shown.
        Escape();
        // Escape is pressed once more below, but with the reward hidden and the settings, cloud
        // and authors panels open, it must not quit until all three bools are cleared.
        menu.reward.SetActive(false);
        menu.callSettingsMenu();
        menu.callCloudMenu();
        menu.callAuthorsMenu();
        Assert.True(canvas.GetBool("ShowSettings") && canvas.GetBool("ShowCloud") && canvas.GetBool("ShowAuthors"));
        foreach (string panel in new[] { "ShowSettings", "ShowCloud", "ShowAuthors" })
        {
            Escape();
            Assert.False(EngineHost.QuitRequested);
            canvas.SetBool(panel, false);
        }
        Escape();
        Assert.True(EngineHost.QuitRequested);

        EngineHost.QuitRequested = false;
        menu.continueGame();
        // Continue now closes the fade and reaches the choose scene within three seconds.
        Assert.True(RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.chooseSceneName, 3f));
    }

    [Fact]
    public void SettingsSaveMusicAndEffectsAndSwitchTheSoundTrack()
    {
        AudioSource track = Add<AudioSource>("Sound Track");
        // The track starts disabled, so enabling it on the first frame shows that the settings
        // apply the default music-on state.
        track.enabled = false;
        settings_menu_controller settings = Panel<settings_menu_controller>(out Animator canvas);
        settings.canvas = canvas;
        settings.sound = Add<Image>("sound", settings.transform);
        settings.effect = Add<Image>("effect", settings.transform);
        settings.sound_off = Add<Image>("sound off", settings.transform);
        settings.effect_off = Add<Image>("effect off", settings.transform);
        settings.sound_off.gameObject.SetActive(false);
        settings.effect_off.gameObject.SetActive(false);
        main_menu_controller menu = Add<main_menu_controller>("Main", canvas.transform);
        menu.reward = new GameObject("Reward");
        menu.reward.SetActive(false);
        FadeController.isClose = true;
        canvas.SetBool("ShowSettings", true);
        Frames(1);
        Assert.True(track.enabled);

        // Each call toggles music: it writes 0 or 1 to the pref, sets ISSOUND, enables or disables
        // the track, and swaps the on and off images.
        settings.muteMusic();
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.False(GameParametrs.ISSOUND);
        Assert.False(track.enabled);
        Assert.True(settings.sound_off.gameObject.activeSelf);
        Assert.False(settings.sound.gameObject.activeSelf);
        settings.muteMusic();
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.SoundMusic));
        Assert.True(GameParametrs.ISSOUND);
        Assert.True(track.enabled);
        Assert.True(settings.sound.gameObject.activeSelf);

        // Effects toggle the same way through the SoundEffect pref and ISEFFECT.
        settings.muteEffect();
        Assert.Equal(0, PrefManager.GetIntPref(PrefManager.SoundEffect));
        Assert.False(GameParametrs.ISEFFECT);
        Assert.True(settings.effect_off.gameObject.activeSelf);
        settings.muteEffect();
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.SoundEffect));
        Assert.True(GameParametrs.ISEFFECT);

        // Escape closes the panel when the key comes up, and that press does not quit the game.
        Input.HoldKey(KeyCode.Escape);
        // While the key is held the panel stays open, so it closes on release and not on press.
        Frames(1);
        Assert.True(canvas.GetBool("ShowSettings"));
        Input.ReleaseKey(KeyCode.Escape);
        Frames(1);
        Assert.False(canvas.GetBool("ShowSettings"));
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void AboutLinksOpenTheirPagesAndBackClosesThePanel()
    {
        AboutMenuController about = Panel<AboutMenuController>(out Animator canvas);
        about.canvas = canvas;
        // The four buttons each open one page, in the order pressed.
        about.HeadButton();
        about.DesignerButton();
        about.AudioButton();
        about.CallPromoBB();
        Assert.Equal(new[] { "https://play.google.com/store/apps/developer?id=Example+Studio", "https://designer.example/",
            "https://promodj.com/ExampleComposer", "http://www.promo-partner.example/" }, Application.OpenedUrls);
        canvas.SetBool("ShowAuthors", true);
        about.backToMainMenu();
        Assert.False(canvas.GetBool("ShowAuthors"));
        // Escape closes the authors panel just as the back button does.
        canvas.SetBool("ShowAuthors", true);
        Escape();
        Assert.False(canvas.GetBool("ShowAuthors"));
    }

    [Fact]
    public void CloudLoadShowsTheWaitPanelOnlyWhenSignedIn()
    {
        cloud_menu_controller cloud = Panel<cloud_menu_controller>(out Animator canvas);
        cloud.canvas = canvas;
        cloud.wait = Make("Wait", typeof(Animator)).GetComponent<Animator>();
        cloud.wait.gameObject.SetActive(false);
        canvas.SetBool("ShowCloud", true);
        Frames(1);
        // Without sign-in, loading does not show the wait panel.
        cloud.Load();
        Assert.False(cloud.wait.gameObject.activeSelf);

        SignIn();
        cloud.Load();
        Assert.True(cloud.wait.gameObject.activeSelf);
        Assert.True(cloud.wait.GetBool("Show"));
        // While the wait panel is shown, Escape leaves the cloud panel open.
        Escape();
        Assert.True(canvas.GetBool("ShowCloud"));
        // Closing the wait panel clears Show by 1.2 seconds but keeps the object active until its
        // close animation ends, by 1.7 seconds.
        cloud.CloseWaitStart();
        RunFor(1.2f);
        Assert.False(cloud.wait.GetBool("Show"));
        Assert.True(cloud.wait.gameObject.activeSelf);
        RunFor(0.5f);
        Assert.False(cloud.wait.gameObject.activeSelf);
        Escape();
        Assert.False(canvas.GetBool("ShowCloud"));
    }

    [Fact]
    public void ChooseSceneCountsVisitsShowsItsHintOnceAndEscapeLeaves()
    {
        // Builds a lesson panel with 15 hints under a canvas, a popup whose Animator has a Show
        // bool, and the choose-scene interface with its fade, then runs one frame so the interface
        // starts.
        InterfaceChooseScene Scene(out Transform lesson, out Animator popup)
        {
            lesson = new GameObject("Panel_Lesson").transform;
            lesson.SetParent(new GameObject("Canvas").transform);
            for (int i = 0; i < 15; i++) new GameObject("hint " + i).transform.SetParent(lesson);
            popup = Make("Popup", typeof(Animator)).GetComponent<Animator>();
            InterfaceChooseScene scene = Add<InterfaceChooseScene>("Interface");
            scene.chooseMenu = popup.gameObject;
            FadeWithClip(out scene.fade);
            Frames(1);
            return scene;
        }
        Scene(out Transform hints, out Animator menu);
        // The first visit sets NumVisits to 1, creates the kill-count pref and shows only hint 13.
        Assert.Equal(1, PrefManager.GetIntPref(PrefManager.NumVisits));
        Assert.True(PrefManager.HasPref(PrefManager.NumEnemiseDestroy));
        for (int i = 0; i < 15; i++) Assert.Equal(i == 13, hints.GetChild(i).gameObject.activeSelf);

        Reenter(SceneSwitcher.chooseSceneName);
        Scene(out hints, out menu);
        // The second visit raises the count to 2 and shows hint 0.
        Assert.Equal(2, PrefManager.GetIntPref(PrefManager.NumVisits));
        Assert.True(hints.GetChild(0).gameObject.activeSelf);

        menu.SetBool("Show", true);
        // While the popup is shown, Escape keeps the scene for at least a second; once it is
        // hidden, Escape goes back to the main menu.
        Escape();
        RunFor(1f);
        Assert.Equal(SceneSwitcher.chooseSceneName, EngineHost.ActiveScene);
        menu.SetBool("Show", false);
        Escape();
        Assert.True(RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.mainMenuSceneName, 3f));
    }

    [Fact]
    public void DifficultyButtonsSetAndSave_SwitcherShowsTheUnlockedSet()
    {
        Image[] plain = new Image[5], check = new Image[5];
        // Builds the difficulty menu with a plain and a checked image for each of the five levels,
        // starting with only the plain images shown, and runs its first frame.
        DifficultMenu Menu()
        {
            DifficultMenu m = Add<DifficultMenu>("Difficult");
            for (int i = 0; i < 5; i++)
            {
                plain[i] = Add<Image>("plain " + i, m.transform);
                check[i] = Add<Image>("checked " + i, m.transform);
                check[i].gameObject.SetActive(false);
            }
            m.easy = plain[0]; m.norm = plain[1]; m.hard = plain[2]; m.unreal = plain[3]; m.champion = plain[4];
            m.easy_ch = check[0]; m.norm_ch = check[1]; m.hard_ch = check[2]; m.unreal_ch = check[3]; m.champion_ch = check[4];
            Frames(1);
            return m;
        }
        DifficultMenu menu = Menu();
        // With no saved pref, the menu starts at difficulty 1 with the normal button checked and
        // does not write the pref.
        Assert.Equal(1, GameParametrs.DIFFICULT);
        Assert.True(check[1].gameObject.activeSelf && !plain[1].gameObject.activeSelf);
        Assert.False(PrefManager.HasPref(PrefManager.Difficult));

        // The buttons map easy, normal, hard, unreal and champion to 2, 1, 0, −1 and −2 (2 − i),
        // and each press saves the value and checks only its own button.
        Action[] presses = { menu.onEasyPress, menu.onNormPress, menu.onHardPress, menu.onUnrealPress, menu.onChampionPress };
        for (int i = 0; i < 5; i++)
        {
            presses[i]();
            Assert.Equal(2 - i, GameParametrs.DIFFICULT);
            Assert.Equal(2 - i, PrefManager.GetIntPref(PrefManager.Difficult));
            for (int k = 0; k < 5; k++) Assert.Equal(k == i, check[k].gameObject.activeSelf && !plain[k].gameObject.activeSelf);
        }

        // The global is cleared before the menu is built again, so −2 can only come from the saved
        // pref left by the champion press.
        GameParametrs.DIFFICULT = 0;
        Reenter(SceneSwitcher.chooseSceneName);
        Menu();
        Assert.Equal(-2, GameParametrs.DIFFICULT);
        Assert.True(check[4].gameObject.activeSelf && !plain[4].gameObject.activeSelf);
        DifficultSwitcher Switcher()
        {
            DifficultSwitcher s = Add<DifficultSwitcher>("Switcher");
            s.undo = new GameObject("undo");
            s.after = new GameObject("after");
            s.champion = new GameObject("champion");
            s.after.SetActive(false);
            s.champion.SetActive(false);
            Frames(1);
            return s;
        }
        // Which of the three sets is shown follows the unlock prefs: undo with none, after once
        // unreal is unlocked, champion once champion is unlocked, with champion taking priority.
        DifficultSwitcher plainSet = Switcher();
        Assert.True(plainSet.undo.activeSelf && !plainSet.after.activeSelf && !plainSet.champion.activeSelf);
        PrefManager.SetPref(PrefManager.IsUnrealUnlock, 1);
        DifficultSwitcher unrealSet = Switcher();
        Assert.True(!unrealSet.undo.activeSelf && unrealSet.after.activeSelf && !unrealSet.champion.activeSelf);
        PrefManager.SetPref(PrefManager.IsChampionUnlock, 1);
        DifficultSwitcher championSet = Switcher();
        Assert.True(!championSet.undo.activeSelf && !championSet.after.activeSelf && championSet.champion.activeSelf);
    }

    [Fact]
    public void ChampionButtonHidesBelowLevel4ElseReportsTheSummedScores()
    {
        SignIn();
        GameObject none = Make("Champion", typeof(ChampionButtonController));
        Frames(1);
        // The button stays hidden both with no unlock pref and with UnlockLevel 3, and in neither
        // case is a score reported.
        PrefManager.SetPref(PrefManager.UnlockLevel, 3);
        GameObject low = Make("Champion", typeof(ChampionButtonController));
        Frames(1);
        Assert.False(none.activeSelf || low.activeSelf);
        Assert.Empty(PlayGamesPlatform.ReportedScores);

        // At level 4 the button shows and reports 1000 + 500 + 250 = 1750 to the leaderboard; the
        // 7 stored for level 5 is not part of the sum.
        PrefManager.SetPref(PrefManager.UnlockLevel, 4);
        PrefManager.SetPref(PrefManager.LevelStageScore, 0, 0, 1000);
        PrefManager.SetPref(PrefManager.LevelStageScore, 0, 1, 500);
        PrefManager.SetPref(PrefManager.LevelStageScore, 4, 1, 250);
        PrefManager.SetPref(PrefManager.LevelStageScore, 5, 0, 7);
        GameObject shown = Make("Champion", typeof(ChampionButtonController));
        Frames(1);
        Assert.True(shown.activeSelf);
        Assert.Equal(new long[] { 1750 }, PlayGamesPlatform.ReportedScores["YOUR_LEADERBOARD_BESTSCORES_ID"]);
    }

    [Fact]
    public void PreloadShowsAnAdEverySecondLoadThenActivatesTheChosenScene()
    {
        Make("Ads", typeof(AD_Controller));
        Frames(1);
        PrefManager.SetPref(PrefManager.UnlockLevel, 1);
        // Sets the static ids, adds the preload controller, records each new non-empty progress
        // text until a scene load is counted, and returns the active scene.
        string Preload(int level, int stage, List<string> texts)
        {
            PreLoadSceneController.idLevel = level;
            PreLoadSceneController.idStage = stage;
            PreLoadSceneController preload = Add<PreLoadSceneController>("PreLoad");
            preload.text = Add<Text>("Text");
            int loads = EngineHost.ScenesLoaded.Count;
            Assert.True(RunUntil(() =>
            {
                if (preload.text.text != "" && texts.LastOrDefault() != preload.text.text) texts.Add(preload.text.text);
                return EngineHost.ScenesLoaded.Count > loads;
            }, 5f));
            return EngineHost.ActiveScene;
        }
        List<string> shown = new List<string>();
        // The first load shows no ad, and its progress text runs from 0% to 99% through at least
        // three distinct values.
        Assert.Equal("3_level", Preload(3, 0, shown));
        Assert.Empty(Advertisement.TestShown);
        Assert.Equal("0%", shown.First());
        Assert.Equal("99%", shown.Last());
        Assert.True(shown.Count > 2);

        // The second load shows one video ad and opens the bonus scene for stage −1.
        Assert.Equal("3_level_bonus", Preload(3, -1, new List<string>()));
        Assert.Equal(new[] { "video" }, Advertisement.TestShown);
        // The arena opens one of its two scenes, resets the static stage id to 0 and shows no ad.
        Assert.Matches("^arena_level_[01]$", Preload(-1, 1, new List<string>()));
        Assert.Equal(0, PreLoadSceneController.idStage);
        Assert.Single(Advertisement.TestShown);
        // With NoAD set, the fourth load shows no ad either.
        PrefManager.SetPref(PrefManager.NoAD, 1);
        Assert.Equal("5_level", Preload(5, 1, new List<string>()));
        Assert.Single(Advertisement.TestShown);
    }

    [Fact]
    public void EffectsPlayARandomClipOfTheirContainerOrStayMuted()
    {
        GameObject go = new GameObject("Bang");
        go.SetActive(false);
        AudioContainer container = go.AddComponent<AudioContainer>();
        container.audio = new List<AudioClip> { new AudioClip(), new AudioClip() };
        AudioEffectManager effect = go.AddComponent<AudioEffectManager>();
        effect.container = container;
        effect.source = go.AddComponent<AudioSource>();
        // Activating the object picks a clip from the container and plays it once, unmuted.
        go.SetActive(true);
        Assert.Contains(effect.source.clip, container.audio);
        Assert.Equal(1, effect.source.playCount);
        Assert.False(effect.source.mute);

        go.SetActive(false);
        // Under a time scale of 2, the clip still plays but muted.
        Time.timeScale = 2f;
        go.SetActive(true);
        Assert.Equal(2, effect.source.playCount);
        Assert.True(effect.source.mute);

        go.SetActive(false);
        Time.timeScale = 1f;
        // With effects turned off, activation does not play at all and the source stays muted.
        GameParametrs.ISEFFECT = false;
        go.SetActive(true);
        Assert.Equal(2, effect.source.playCount);
        Assert.True(effect.source.mute);
    }

    [Fact]
    public void ActivateHoldsTheNormalRateThenUpdateDropsToTheScenesSavingRate()
    {
        Make("fps", typeof(fps_Controller));
        FadeController fade = Make("Fade", typeof(Animator), typeof(FadeController)).GetComponent<FadeController>();
        // The fade's saving rate is 15 and its animation time is 1 second; the rate stays at 60
        // through the first second and has dropped to 15 by 1.5 seconds.
        fade.saveFps = 15;
        fade.timeAnimate = 1f;
        Frames(1);
        Assert.Equal(60, Application.targetFrameRate);
        RunFor(1f);
        Assert.Equal(60, Application.targetFrameRate);
        RunFor(0.5f);
        Assert.Equal(15, Application.targetFrameRate);

        // Activate raises the rate to 60 again; it holds at least 0.6 seconds and has dropped to
        // 15 by one second.
        fps_Controller.Activate(0.5f);
        Assert.Equal(60, Application.targetFrameRate);
        RunFor(0.6f);
        Assert.Equal(60, Application.targetFrameRate);
        RunFor(0.4f);
        Assert.Equal(15, Application.targetFrameRate);
    }

    [Fact]
    public void ShareButtonHidesOnceIsShareExists()
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 3);
        GameObject shown = Make("Share", typeof(ShareButton));
        Frames(1);
        // After EarnMoney, a share button made later hides itself, and UnlockLevel stays at 3.
        shown.GetComponent<ShareButton>().EarnMoney();
        GameObject hidden = Make("Share", typeof(ShareButton));
        Frames(1);
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.Equal(3, PrefManager.GetIntPref(PrefManager.UnlockLevel));
    }

    [Fact]
    public void ScreenshootWritesOneValidPngOfTheCameraSizeAFrame()
    {
        // A fresh temporary folder with a Render subfolder is used so the files the screenshot
        // component writes can be counted.
        string dir = Path.Combine(Path.GetTempPath(), "shots-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Render"));
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            // The component writes relative to the current directory, so the directory is switched
            // for the two frames and restored in finally before anything is asserted.
            Directory.SetCurrentDirectory(dir);
            Make("Camera", typeof(Camera), typeof(Screenshoot));
            Frames(2);
        }
        finally { Directory.SetCurrentDirectory(cwd); }
        try
        {
            // Two frames give exactly r_0.png and r_1.png, each 1280 × 720; the folder is deleted
            // even when an assert fails.
            Assert.Equal(new[] { "r_0.png", "r_1.png" }, Directory.GetFiles(Path.Combine(dir, "Render")).Select(Path.GetFileName).OrderBy(n => n));
            foreach (string file in Directory.GetFiles(Path.Combine(dir, "Render"))) AssertPng(File.ReadAllBytes(file), 1280, 720);
        }
        finally { Directory.Delete(dir, true); }
    }

    /// <summary>Signature, chunk CRCs, IHDR size (8-bit RGBA), IDAT inflating to every row, IEND last.</summary>
    static void AssertPng(byte[] png, int width, int height)
    {
        // The first eight bytes must match the PNG signature before any chunk is read.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
        // Reads a big-endian 32-bit integer, the byte order PNG uses for lengths, sizes and CRCs.
        int Int(int at) { return png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3]; }
        List<string> types = new List<string>();
        MemoryStream idat = new MemoryStream();
        // Each chunk takes 12 + length bytes: length, type, data and CRC, so at lands exactly on
        // the end of the file after the last chunk.
        for (int at = 8; at < png.Length;)
        {
            int length = Int(at);
            // Bitwise CRC-32, as defined for PNG, over the chunk type and data, that is from at +
            // 4 up to the CRC field.
            uint crc = 0xFFFFFFFF;
            for (int i = at + 4; i < at + 8 + length; i++)
            {
                crc ^= png[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Assert.Equal(~crc, (uint)Int(at + 8 + length));
            string type = System.Text.Encoding.ASCII.GetString(png, at + 4, 4);
            types.Add(type);
            if (type == "IHDR")
            {
                // The IHDR data starts with the width and height, and the two bytes at offset 8 of
                // that data are the bit depth and colour type.
                Assert.Equal(new[] { width, height }, new[] { Int(at + 8), Int(at + 12) });
                Assert.Equal(new byte[] { 8, 6 }, png.Skip(at + 16).Take(2));
            }
            // IDAT data may be split over several chunks, so all of it is joined before it is
            // inflated.
            if (type == "IDAT") idat.Write(png, at + 8, length);
            at += 12 + length;
        }
        Assert.Equal("IHDR", types.First());
        Assert.Equal("IEND", types.Last());
        idat.Position = 0;
        MemoryStream raw = new MemoryStream();
        using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
        // Every row is one filter byte plus four bytes per pixel, so 1280 × 720 gives 720 × 5121 =
        // 3,687,120 bytes.
        Assert.Equal(height * (1 + width * 4), raw.Length);
    }
}
