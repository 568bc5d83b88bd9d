using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : EngineTest
{
    LevelScene s;

    /// <summary>Stage 3_0 (towers, bomb, air strike, rocket help) past the first run; the gun
    /// buttons are laid out along the bottom of the view.</summary>
    void Level(int unlockTower = 4)
    {
        PrefManager.SetPref(PrefManager.UnlockLevel, 3);
        PrefManager.SetPref(PrefManager.UnlockTowerID, unlockTower);
        s = new LevelScene(3, 0);
        button_gun_script[] all = s.TowerButtons.Concat(new[] { s.BombButton, s.PlaneButton, s.RocketButton }).ToArray();
        for (int i = 0; i < all.Length; i++) all[i].transform.position = new Vector3(-600 + 90 * i, -320);
        Frames(1);
    }

    static Vector3 Scr(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    /// <summary>Presses a gun button and drags to a world point, holding past the 0.1 s lock.</summary>
    static void Drag(button_gun_script button, Vector3 to)
    {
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

    static GunIcoController2_0 ActiveIcon(GameObject container)
    {
        foreach (Transform t in container.transform.Cast<Transform>())
            if (t.gameObject.activeSelf) return t.GetComponent<GunIcoController2_0>();
        return null;
    }

    static bool Red(GunIcoController2_0 icon) { return icon.radiusSr.color == icon.wrongPosColor; }

    static Transform[] Active(Transform pool)
    {
        return pool.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    }

    static Transform[] Towers(int type, int level = 0) { return Active(level_factory.towers.GetChild(type).GetChild(level)); }

    [Fact]
    public void J32_DraggingATowerButtonToAFreePointBuildsItThereForItsPrice()
    {
        Level();
        Assert.Equal("325", s.Money.text);

        Drag(s.TowerButtons[1], new Vector3(-200, 100));
        Assert.False(Red(ActiveIcon(s.GunIco)));
        Release(new Vector3(-200, 100));

        Transform tower = Assert.Single(Towers(1));
        Assert.True(Vector3.Distance(new Vector3(-200, 100, 0), tower.position) < 0.01f);
        Assert.Equal("175", s.Money.text);
        Assert.Null(ActiveIcon(s.GunIco));
    }

    [Fact]
    public void J32_OverALevelColliderAnotherTowerOrWithoutMoneyTheIconIsRedAndATapBuildsNothing()
    {
        Level();
        GameObject wall = new GameObject("wall") { tag = "level" };
        wall.AddComponent<BoxCollider2D>().size = new Vector2(200, 200);
        wall.GetComponent<BoxCollider2D>().isTrigger = true;
        wall.transform.position = new Vector3(300, 150);
        Drag(s.TowerButtons[0], new Vector3(-200, 100));
        Release(new Vector3(-200, 100));
        Assert.Equal("225", s.Money.text);

        Vector3 nearTower = new Vector3(-150, 120);
        foreach (Vector3 blocked in new[] { new Vector3(300, 150), nearTower })
        {
            Drag(s.TowerButtons[0], blocked);
            Assert.True(Red(ActiveIcon(s.GunIco)));
            Release(blocked);
        }
        interface_controller.setMoney(99);
        Drag(s.TowerButtons[0], new Vector3(200, -100));
        Assert.True(Red(ActiveIcon(s.GunIco)));
        Release(new Vector3(200, -100));
        interface_controller.setMoney(225);

        Input.MouseDown(Scr(s.TowerButtons[0].transform.position));
        Frames(1);
        Assert.NotNull(ActiveIcon(s.GunIco));
        Release(s.TowerButtons[0].transform.position);
        Assert.Null(ActiveIcon(s.GunIco));

        Assert.Single(Towers(0));
        Assert.Equal("225", s.Money.text);
    }

    [Fact]
    public void J32_BombAirStrikeAndRocketHelpArePlacedByDragAndTheStrikesReload()
    {
        Level();
        interface_controller.setMoney(1000);
        Vector3 at = new Vector3(100, 50);

        Drag(s.BombButton, at);
        Release(at);
        Transform bomb = Assert.Single(Active(level_factory.bombs.GetChild(0)));
        Assert.True(Vector2.Distance(at, bomb.position) < 0.01f);
        Assert.Equal("950", s.Money.text);

        Drag(s.PlaneButton, at);
        Release(at);
        Transform aim = Assert.Single(Active(level_factory.aimAttackPlanes.GetChild(0)));
        Assert.True(Vector2.Distance(at, aim.position) < 0.01f);
        Assert.Equal("850", s.Money.text);

        Drag(s.RocketButton, at);
        Release(at);
        Assert.Single(Active(level_factory.aimBombHelp.GetChild(0)));
        Assert.Equal("770", s.Money.text);

        Assert.True(s.PlaneButton.reloadImage.fillAmount < 0.1f);
        Assert.True(s.RocketButton.reloadImage.fillAmount < 0.1f);
        Input.MouseDown(Scr(s.PlaneButton.transform.position));
        Frames(1);
        Assert.Null(ActiveIcon(s.AimAirIco));
        RunFor(10f);
        Assert.Equal(1f, s.PlaneButton.reloadImage.fillAmount);
        Input.MouseDown(Scr(s.PlaneButton.transform.position));
        Frames(1);
        Assert.NotNull(ActiveIcon(s.AimAirIco));
    }
}
