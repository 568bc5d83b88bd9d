using System.Linq;
using UnityEngine;
using Xunit;

public class LevelWorldTests : EngineTest
{
    [Fact]
    public void J29_StageLoadsLivesMoneyButtonsAndScaledEnemies()
    {
        PrefManager.SetPref(PrefManager.UnlockTowerID, 2);
        GameParametrs.DIFFICULT = 1;
        LevelScene s = new LevelScene(0, 0);
        Frames(1);

        Assert.Equal("20", s.Live.text);
        Assert.Equal("250", s.Money.text);
        Assert.Equal("1/8", s.Wave.text);
        // normal: lives * (0/100 + 1.2 - 0.1*1)
        Assert.Equal(60 * 1.1f, level_loader.enemyLines[0].lives, 3);
        Assert.Equal("100", s.TowerButtons[0].priceText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(s.TowerButtons[2].ico.activeSelf);
        Assert.False(s.TowerButtons[3].ico.activeSelf);
    }
}
