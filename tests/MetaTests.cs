/*
 * Drives three meta features through the running game and checks each against the profile's
 * counters: the gold-for-piastres offer in the monetization window, the remote-settings defaults
 * present at the menu, and the money cheat.
 */
using UnityEngine;
using Xunit;

public class MetaTests : GameTest
{
    [Fact]
    public void Job36_GoldOfferTakesGoldAndGivesPiastresOnlyWhileGoldLasts()
    {
        ToWorldMap();
        // The offers window as Call_Monetization opens it (while gold is enabled): it loads the shipped offers.
        NEW_UI_aditional.singletne.UI_monetization.SetActive(true);
        Run("frames 2");
        // With 80 gold the first purchase must leave 30 gold, add 5000 piastres and show the
        // bought notice. The second, made with only 30 gold left, must add nothing.
        SavesManager.Profile.ChangeGold(80);
        int piastres = SavesManager.Profile.piastresAmount.Get();
        Run("call UI_monetization Act_Monetiz_BTN 0");
        Assert.Equal(30, SavesManager.Profile.goldAmount.Get());
        Assert.Equal(piastres + 5000, SavesManager.Profile.piastresAmount.Get());
        Assert.True(NEW_UI_aditional.singletne.UI_monetization_bougth.activeSelf);
        Run("call UI_monetization Act_Monetiz_BTN 0");
        Assert.Equal(piastres + 5000, SavesManager.Profile.piastresAmount.Get());
        // Neither purchase may make the game request to quit.
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job37_RemoteDefaultsAreAppliedAtStart()
    {
        ToMenu();
        Assert.False(UnityRemoteSettings.isAdsDisabled);
        Assert.Equal(360, UnityRemoteSettings.adsTimeRewardSeconds);
        Assert.Equal("free_version_full", UnityRemoteSettings.startBundleName);
        Assert.Equal(4f, UnityRemoteSettings.priceDlc1);
    }

    [Fact]
    public void Job38_MoneyCheatAddsTenThousandPiastres()
    {
        ToWorldMap();
        int piastres = SavesManager.Profile.piastresAmount.Get();
        // Cheat 3 must add exactly 10000 piastres to whatever was held before.
        Run("call WeatherController RunCheat 3");
        Assert.Equal(piastres + 10000, SavesManager.Profile.piastresAmount.Get());
    }
}
