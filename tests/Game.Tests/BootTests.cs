/*
 * Checks the boot object: LoadGame reads the saved prefs and applies them within two frames, then
 * fades into main_menu. The prefs are seeded before any frame runs, so they act as saved data from
 * an earlier session.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BootTests : EngineTest
{
    [Fact]
    public void LoadGameAppliesSavedSettingsAndFadesIntoMainMenu()
    {
        PrefManager.SetPref(PrefManager.SoundMusic, 0);
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, 2);
        PrefManager.SetPref(PrefManager.MagazineExpirience, 350f);
        // LoadGame needs the fade with its Close clip and the Image Fade overlay; the test later
        // expects the overlay to be disabled.
        FadeWithClip(out FadeController fade);
        LoadGame load = Add<LoadGame>("LoadGame");
        load.fade = fade;
        load.imageFade = Add<Image>("Image Fade");

        // After two frames the settings are already applied, but the scene has not changed yet;
        // ActiveScene starts empty after EngineHost.Reset.
        Frames(2);
        Assert.False(GameParametrs.ISSOUND);
        Assert.True(GameParametrs.ISEFFECT);
        // A saved 350 at experience level 2 is expected to read back as 250.
        Assert.Equal(250f, PrefManager.GetFloatPref(PrefManager.MagazineExpirience));
        for (int i = 0; i < 7; i++) Assert.Equal("ERROR", PrefManager.GetStringPref(PrefManager.stringItemDonate, i));
        Assert.Equal(0f, PrefManager.GetFloatPref(PrefManager.GreatEqualizer));
        Assert.Equal("", EngineHost.ActiveScene);

        // The scene switch comes later, after the fade, so it is polled for up to five simulated
        // seconds.
        Assert.True(RunUntil(() => EngineHost.ActiveScene == "main_menu", 5f));
        Assert.False(load.imageFade.enabled);
        Assert.True(FadeController.isClose);
    }
}
