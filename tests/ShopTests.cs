/*
 * Drives the weapon shop panel through the calls its buttons make and checks the texts, fills,
 * active states, currencies and PlayerPrefs values left behind. Each test picks the weapon to show
 * by setting the slot's WeaponIndex and calling Show, then buys or upgrades through the panel.
 * Purchases read and write the shared Account.instance, and console output is captured with
 * LevelTests.Log to check what a purchase reports.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop through the panel's own methods, as its buttons call them. The scene's slot
/// shows the Rifle (not owned, level 3, 12,500 soft or 120 hard); the Pistol is owned.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// xUnit makes a new ShopTests, and so a new Scene, for each test, so changes to weapons,
    /// account and panel do not carry over.
    /// </summary>
    private readonly Scene scene = new Scene();
    private readonly WeaponStats panel;
    private readonly Weapon pistol, rifle;

    public ShopTests()
    {
        panel = scene.panel;
        pistol = scene.database.Weapons[0];
        rifle = scene.database.Weapons[1];
    }

    private void Show(int weaponIndex)
    {
        // The index must be set before Show, which fills the panel from it.
        scene.slot.WeaponIndex = weaponIndex;
        scene.slot.Show();
    }

    /// <summary>
    /// The four star fills in order: 1 is a full star and 0.5 a half.
    /// </summary>
    private float[] Stars()
    {
        return new[] { panel.Star1Fill.fillAmount, panel.Star2Fill.fillAmount, panel.Star3Fill.fillAmount, panel.Star4Fill.fillAmount };
    }

    [Fact]
    public void DealerSlotShowsItsWeaponInThePanel()
    {
        scene.slot.Show();
        Assert.Same(scene.slot, WeaponDealer.instance.curSlot);
        Assert.Equal("Rifle", panel.WeaponName.text);
        // The second number is 1.5 times the first for an un-upgraded weapon: 6000 / 9000 here,
        // 1200 / 1800 for the pistol, shown as 2.5 and 1.5 stars.
        Assert.Equal("6000 / 9000", panel.WeaponRating.text);
        Assert.Equal(new[] { 1, 1, 0.5f, 0 }, Stars());
        Assert.True(panel.NotBoughtState.activeSelf && !panel.BoughtState.activeSelf);
        Assert.Equal("120", panel.HardCost.text);
        Assert.True(panel.Locked.activeSelf && !panel.NotLocked.activeSelf);
        Assert.Equal("3", panel.LevelRequirementText.text);
        Assert.False(panel.SoftButtonComponent.interactable);

        Show(0);
        Assert.True(panel.BoughtState.activeSelf);
        Assert.Equal("1200 / 1800", panel.WeaponRating.text);
        Assert.Equal(new[] { 1, 0.5f, 0, 0 }, Stars());
        // Each upgrade track has four levels, and the pistol starts at 0 on them. Its first
        // fire-rate level costs 500 and the hard bundle 100.
        Assert.Equal(4, panel.DamageFill.maxValue);
        Assert.Equal(0, panel.ReloadTimeFill.value);
        Assert.Equal("500", panel.FireRateCost.text);
        Assert.Equal("100", panel.BuyAllWithHardPrice.text);
        Assert.True(panel.BuyAllWithHardButton.activeSelf);
    }

    [Fact]
    public void RatingIsClampedToOneAndAHalfTimesTheBase()
    {
        // Damage 604 / 60 with Speed 1 and every track at level 4 shows the rating equal to its
        // cap, 906 = 1.5 × 604.
        pistol.Damage = 604 / 60f;
        pistol.Speed = 1;
        pistol.DamageUpgrade = pistol.ClipSizeUpgrade = pistol.SpeedUpgrade = pistol.ReloadTimeUpgrade = 4;
        Show(0);
        Assert.Equal("906 / 906", panel.WeaponRating.text);
    }

    [Fact]
    public void MaxedTracksHideTheirRowsAndTakeAQuarterOffTheBundle()
    {
        // Two of the four tracks maxed hide their rows and take 25 each off the bundle of 100,
        // giving 50. Clip size at level 2 has a next price of 2,000. Once all four tracks are
        // maxed, the bundle button goes.
        pistol.DamageUpgrade = 4;
        pistol.SpeedUpgrade = 4;
        pistol.ClipSizeUpgrade = 2;
        Show(0);
        Assert.False(panel.BuyDamageItems.activeSelf || panel.BuyFireRateItems.activeSelf);
        Assert.True(panel.BuyClipSizeItems.activeSelf && panel.BuyReloadItems.activeSelf);
        Assert.Equal("2,000", panel.ClipSizeCost.text);
        Assert.Equal("50", panel.BuyAllWithHardPrice.text);

        pistol.ClipSizeUpgrade = pistol.ReloadTimeUpgrade = 4;
        Show(0);
        Assert.False(panel.BuyAllWithHardButton.activeSelf);
    }

    [Fact]
    public void SoftPriceIsOfferedOnlyFromTheRequiredLevel()
    {
        // Level 3 meets the rifle's requirement, so the soft price shows, grouped as 12,500. A
        // requirement of -1 removes the soft option.
        Account.instance.PlayerLevel = 3;
        Show(1);
        Assert.True(panel.SoftButton.activeSelf && panel.NotLocked.activeSelf && !panel.Locked.activeSelf);
        Assert.True(panel.SoftButtonComponent.interactable);
        Assert.Equal("12,500", panel.SoftCost.text);

        rifle.LevelRequirement = -1;
        Show(1);
        Assert.False(panel.SoftButton.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BuyingAWeaponUnlocksSavesAndEquipsIt(bool withSoft)
    {
        // Both balances exactly cover the price, so the chosen currency drops to 0 and the other
        // is untouched.
        Account.instance.PlayerLevel = 3;
        Account.instance.SoftCurrency = 12500;
        Account.instance.HardCurrency = 120;
        scene.slot.Show();
        var log = LevelTests.Log(() => panel.BuyWeapon(withSoft));
        Assert.Equal(withSoft ? 0 : 12500, Account.instance.SoftCurrency);
        Assert.Equal(withSoft ? 120 : 0, Account.instance.HardCurrency);
        Assert.True(rifle.Unlocked && panel.BoughtState.activeSelf);
        // Both weapon indices end up in the inventory, the unlock is saved under Weapon1Unlocked,
        // and the rifle is equipped on the menu character.
        Assert.Equal(new[] { 0, 1 }, Account.instance.WeaponInventory);
        Assert.Equal(1, PlayerPrefs.GetInt("Weapon1Unlocked"));
        Assert.Equal(1, MenuManager.instance.PlayerCustomization.EquippedWeapon);
        Assert.Equal((int)Weapon.Type.Rifle, scene.menuCharacter.animator.GetInteger("WeaponType"));
        Assert.True(MenuManager.instance.AskToRate);
        Assert.True(scene.slot.SelectedMark.activeSelf);
        Assert.Contains("Bought Weapon with " + (withSoft ? "Soft" : "Hard") + " Currency / Rifle", log);
    }

    [Fact]
    public void PurchaseWithoutEnoughCurrencyChangesNothing()
    {
        Account.instance.PlayerLevel = 3;
        // One short of 12,500, so nothing is bought, spent or saved, and no purchase is logged.
        Account.instance.SoftCurrency = 12499;
        scene.slot.Show();
        var log = LevelTests.Log(() => panel.BuyWeapon(true));
        Assert.False(rifle.Unlocked || panel.BoughtState.activeSelf || scene.slot.SelectedMark.activeSelf);
        Assert.Equal(12499, Account.instance.SoftCurrency);
        Assert.Empty(Account.instance.WeaponInventory);
        Assert.Contains("Not enough soft currency", log);
        Assert.DoesNotContain("Analytics", log);
    }

    [Fact]
    public void EachUpgradeIsBoughtAtItsLevelsPrice()
    {
        Show(0);
        // Each row holds the buy method, a reader for the pistol's level on that track, its
        // PlayerPrefs key suffix, its slider and its price text.
        var upgrades = new (Action buy, Func<int> level, string key, Slider fill, Text cost)[]
        {
            (panel.BuyDamage, () => pistol.DamageUpgrade, "DamageUpgrade", panel.DamageFill, panel.DamageCost),
            (panel.BuyClipSize, () => pistol.ClipSizeUpgrade, "ClipSizeUpgrade", panel.ClipSizeFill, panel.ClipSizeCost),
            (panel.BuyFireRate, () => pistol.SpeedUpgrade, "SpeedUpgrade", panel.FireRateFill, panel.FireRateCost),
            (panel.BuyReloadTime, () => pistol.ReloadTimeUpgrade, "ReloadTimeUpgrade", panel.ReloadTimeFill, panel.ReloadTimeCost),
        };
        foreach (var upgrade in upgrades)
        {
            // The balance is reset to 600 for every track: each buy at level 0 costs 500 and
            // leaves 100, after which the row shows level 1 and the next price, 1,000.
            Account.instance.SoftCurrency = 600;
            upgrade.buy();
            Assert.Equal(100, Account.instance.SoftCurrency);
            Assert.Equal(1, upgrade.level());
            Assert.Equal(1, PlayerPrefs.GetInt("Weapon0" + upgrade.key));
            Assert.Equal(1, upgrade.fill.value);
            Assert.Equal("1,000", upgrade.cost.text);
        }
    }

    [Fact]
    public void AllUpgradesAreBoughtAtTheDisplayedBundlePrice()
    {
        // With one track maxed, three remain and the bundle is 100 - 25 = 75. Paying from 80 hard
        // leaves 5 and raises the other three tracks to 4.
        pistol.DamageUpgrade = 4;
        Show(0);
        Assert.Equal("75", panel.BuyAllWithHardPrice.text);
        Account.instance.HardCurrency = 80;
        panel.BuyAllWithHard();
        Assert.Equal(5, Account.instance.HardCurrency);
        Assert.True(pistol.ClipSizeUpgrade == 4 && pistol.SpeedUpgrade == 4 && pistol.ReloadTimeUpgrade == 4);
        Assert.Equal(4, PlayerPrefs.GetInt("Weapon0SpeedUpgrade"));
        Assert.Equal(4, panel.ReloadTimeFill.value);
        Assert.False(panel.BuyAllWithHardButton.activeSelf);
    }

    [Fact]
    public void PricesAreGroupedInThousands()
    {
        // Below 1,000 there is no separator; from there on, commas go every three digits.
        Assert.Equal("999", MenuManager.instance.ConvertToSortedString(999));
        Assert.Equal("1,234,567", MenuManager.instance.ConvertToSortedString(1234567));
    }
}
