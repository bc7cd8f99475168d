/*
 * Fills a shop panel for one weapon and runs its purchase and upgrade flows. SetWeapon writes the
 * name, rating and stars. It then shows either the upgrade view for an owned weapon or the price
 * and level-lock view for an unowned one. Each purchase path passes a price, a currency flag and a
 * callback to ConfirmPurchase.HandlePayment. The callbacks change the weapon, save through
 * Database and call SetWeapon again to refresh the panel. myWeapon is the shared state, so
 * SetWeapon must run before any Buy method; each of the four upgrade tracks counts as maxed at
 * level 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponStats : MonoBehaviour {
    public Slider DamageFill;
    public Slider ClipSizeFill;
    public Slider FireRateFill;
    public Slider ReloadTimeFill;

    public Text DamageCost;
    public Text ClipSizeCost;
    public Text FireRateCost;
    public Text ReloadTimeCost;

    public GameObject BuyDamageItems;
    public GameObject BuyClipSizeItems;
    public GameObject BuyFireRateItems;
    public GameObject BuyReloadItems;

    public GameObject BuyAllWithHardButton;
    public Text BuyAllWithHardPrice;

    public Text SoftCost;
    public Text HardCost;
    public GameObject SoftButton;
    public GameObject HardButton;

    public GameObject Locked;
    public GameObject NotLocked;
    public Button SoftButtonComponent;
    public Text LevelRequirementText;

    public Text WeaponName;
    public Text WeaponRating;
    public Image Star1;
    public Image Star2;
    public Image Star3;
    public Image Star1Fill;
    public Image Star2Fill;
    public Image Star3Fill;
    public Image Star4Fill;

    public GameObject BoughtState;
    public GameObject NotBoughtState;

    /// <summary>
    /// The weapon shown and changed by every method; it stays null until SetWeapon runs.
    /// </summary>
    private Weapon myWeapon;

    /// <summary>
    /// UnlockWeapon takes no arguments as a payment callback, so this flag tells it which currency
    /// BuyWeapon used and which analytics event to send.
    /// </summary>
    private bool buyingWeaponWithSoft = true;

    public void SetWeapon(Weapon weapon)
    {
        myWeapon = weapon;
        WeaponName.text = weapon.Name;

        BoughtState.SetActive(weapon.Unlocked);
        NotBoughtState.SetActive(!weapon.Unlocked);

        // Rating scale: the minimum is DPS*60 and the maximum is 1.5 times that, with the gap
        // split into 16 points, one for each level of four tracks of 4. With DPS 10, the range is
        // 600 to 900 at 18.75 per level; damage 2 and clip 1 add 38 and 19, shown as 657 / 900.
        int min = Mathf.RoundToInt(weapon.DPS * 60);
        int max = Mathf.RoundToInt(min * 1.5f);
        float points = (max - min) / 16f;
        int rating = min;
        rating += Mathf.RoundToInt(myWeapon.DamageUpgrade * points);
        rating += Mathf.RoundToInt(myWeapon.ClipSizeUpgrade * points);
        rating += Mathf.RoundToInt(myWeapon.SpeedUpgrade * points);
        rating += Mathf.RoundToInt(myWeapon.ReloadTimeUpgrade * points);
        // The clamp keeps per-track rounding or out-of-range levels inside the scale.
        rating = Mathf.Clamp(rating, min, max);

        WeaponRating.text = rating + " / " + max;

        if (weapon.Unlocked)
        {
            // The sliders show the upgrade level directly on a 0 to 4 scale.
            DamageFill.maxValue = 4;
            ClipSizeFill.maxValue = 4;
            FireRateFill.maxValue = 4;
            ReloadTimeFill.maxValue = 4;
            DamageFill.minValue = 0;
            ClipSizeFill.minValue = 0;
            FireRateFill.minValue = 0;
            ReloadTimeFill.minValue = 0;

            DamageFill.value = myWeapon.DamageUpgrade;
            ClipSizeFill.value = myWeapon.ClipSizeUpgrade;
            FireRateFill.value = myWeapon.SpeedUpgrade;
            ReloadTimeFill.value = myWeapon.ReloadTimeUpgrade;


            int fullPrice = myWeapon.FullUpgradeGoldPrice;
            // fullPrice / 4 is already integer division, so 1000 and 1003 both give 250 per track.
            int indiv = Mathf.FloorToInt(fullPrice / 4);


            // Each maxed track removes its quarter from the bundle price, so 1000 with damage and
            // reload maxed shows 500.
            if (myWeapon.DamageUpgrade == 4)
            {
                BuyDamageItems.SetActive(false);
                fullPrice -= indiv;
            }
            else
            {
                BuyDamageItems.SetActive(true);
                // The current level indexes UpgradePrices, so entry n is the price of going from
                // level n to n+1.
                DamageCost.text = MenuManager.instance.ConvertToSortedString(myWeapon.UpgradePrices[myWeapon.DamageUpgrade]);
            }
           

            if (myWeapon.ClipSizeUpgrade == 4)
            {
                BuyClipSizeItems.SetActive(false);
                fullPrice -= indiv;
            }
            else
            {
                BuyClipSizeItems.SetActive(true);
                ClipSizeCost.text = MenuManager.instance.ConvertToSortedString(myWeapon.UpgradePrices[myWeapon.ClipSizeUpgrade]);
            }
            

            if (myWeapon.SpeedUpgrade == 4)
            {
                BuyFireRateItems.SetActive(false);
                fullPrice -= indiv;
            }
            else
            {
                BuyFireRateItems.SetActive(true);
                FireRateCost.text = MenuManager.instance.ConvertToSortedString(myWeapon.UpgradePrices[myWeapon.SpeedUpgrade]);
            }
            

            if (myWeapon.ReloadTimeUpgrade == 4)
            {
                BuyReloadItems.SetActive(false);
                fullPrice -= indiv;
            }
            else
            {
                BuyReloadItems.SetActive(true);
                ReloadTimeCost.text = MenuManager.instance.ConvertToSortedString(myWeapon.UpgradePrices[myWeapon.ReloadTimeUpgrade]);
            }
            
            // With all four tracks maxed, the division remainder is left over (1003 leaves 3), but
            // the bundle button is hidden in that case.
            BuyAllWithHardPrice.text = MenuManager.instance.ConvertToSortedString(fullPrice);

            if (myWeapon.DamageUpgrade == 4 && myWeapon.ClipSizeUpgrade == 4 && myWeapon.SpeedUpgrade == 4 && myWeapon.ReloadTimeUpgrade == 4)
            {
                BuyAllWithHardButton.SetActive(false);
            }
            else
            {
                BuyAllWithHardButton.SetActive(true);
            }
        }
        else
        {
            // For an unowned weapon the hard price is always shown, while LevelRequirement decides
            // how the soft button looks.
            HardCost.text = MenuManager.instance.ConvertToSortedString(weapon.HardPrice);
            
            if (weapon.LevelRequirement < 0) //cannot buy with soft ever
            {
                SoftButton.SetActive(false);
            }
            else if(weapon.LevelRequirement <= Account.instance.PlayerLevel)
            {
                // Requirement met: the soft price is shown and the button is clickable.
                SoftButton.SetActive(true);
                SoftCost.text = MenuManager.instance.ConvertToSortedString(weapon.SoftPrice);
                Locked.SetActive(false);
                NotLocked.SetActive(true);                
                SoftButtonComponent.interactable = true;

            }
            else if (weapon.LevelRequirement > Account.instance.PlayerLevel) //locked, cannot buy
            {
                SoftButton.SetActive(true);
                // The button stays visible but disabled and shows the required level instead of a
                // price.
                LevelRequirementText.text = weapon.LevelRequirement.ToString();
                Locked.SetActive(true);
                NotLocked.SetActive(false);
                SoftButtonComponent.interactable = false;
            }
        }

        // Stars are refreshed for both owned and unowned weapons.
        SetStars();
    }

    /// <summary>
    /// Splits Stars across four fill images, one unit each. Every star below the value is filled,
    /// the first star not fully covered takes the remainder, and later stars are cleared. A value
    /// of 3 fills stars 1 to 3 and clears star 4.
    /// </summary>
    public void SetStars()
    {
        if (myWeapon.Stars > 1)
            Star1Fill.fillAmount = 1;
        else
        {
            // At or below 1, the remainder goes to star 1, so 0 leaves all four stars empty.
            Star1Fill.fillAmount = myWeapon.Stars;
            Star2Fill.fillAmount = 0;
            Star3Fill.fillAmount = 0;
            Star4Fill.fillAmount = 0;
            return;
        }

        if (myWeapon.Stars > 2)
            Star2Fill.fillAmount = 1;
        else
        {
            Star2Fill.fillAmount = myWeapon.Stars - 1;
            Star3Fill.fillAmount = 0;
            Star4Fill.fillAmount = 0;
            return;
        }

        if (myWeapon.Stars > 3)
            Star3Fill.fillAmount = 1;
        else
        {
            Star3Fill.fillAmount = myWeapon.Stars - 2;
            Star4Fill.fillAmount = 0;
            return;
        }

        // Above 4, star 4 is just full; values beyond 4 change nothing more.
        if (myWeapon.Stars > 4)
            Star4Fill.fillAmount = 1;
        else
        {
            Star4Fill.fillAmount = myWeapon.Stars - 3;
            return;
        }
    }

    /// <summary>
    /// Picks the soft or hard price, remembers the currency, and hands UnlockWeapon to
    /// ConfirmPurchase as the callback.
    /// </summary>
    public void BuyWeapon(bool withSoft)
    {
        int Cost = 0;
        if(withSoft)
            Cost = myWeapon.SoftPrice;
        else
            Cost = myWeapon.HardPrice;

        buyingWeaponWithSoft = withSoft;

        ConfirmPurchase.instance.HandlePayment(Cost, withSoft, UnlockWeapon);
    }

    public void UnlockWeapon()
    {
        // Set before SetWeapon so the refresh switches the panel to the owned layout.
        myWeapon.Unlocked = true;

        SetWeapon(myWeapon);
        // After the panel refresh, inventory is updated and saved, and the new weapon is equipped
        // by its index before the character is rebuilt.
        Account.instance.SetWeaponInventory();
        Database.instance.Save();
        MenuManager.instance.PlayerCustomization.EquippedWeapon = myWeapon.myIndex;
        MenuManager.instance.CustomizeCharacter();

        MenuManager.instance.AskToRate = true;

        WeaponDealer.instance.curSlot.SetSelected();

        if (buyingWeaponWithSoft)
            Analytics.gua.sendEventHit("Bought Weapon with Soft Currency", myWeapon.Name, null, -1);
        else
            Analytics.gua.sendEventHit("Bought Weapon with Hard Currency", myWeapon.Name, null, -1);
    }

    /// <summary>
    /// Recomputes the same bundle price that SetWeapon displays, so the two calculations must stay
    /// in step; false selects hard currency and UpgradeAll is the callback.
    /// </summary>
    public void BuyAllWithHard()
    {
        int fullPrice = myWeapon.FullUpgradeGoldPrice;
        int indiv = Mathf.FloorToInt(fullPrice / 4);

        if (myWeapon.DamageUpgrade == 4)
            fullPrice -= indiv;
        if (myWeapon.ClipSizeUpgrade == 4)
            fullPrice -= indiv;
        if (myWeapon.SpeedUpgrade == 4)
            fullPrice -= indiv;
        if (myWeapon.ReloadTimeUpgrade == 4)
            fullPrice -= indiv;

        ConfirmPurchase.instance.HandlePayment(fullPrice, false, UpgradeAll);
    }

    public void UpgradeAll()
    {
        // Assigns the top level directly instead of incrementing, so tracks already at 4 stay at
        // 4.
        myWeapon.DamageUpgrade = 4;
        myWeapon.ClipSizeUpgrade = 4;
        myWeapon.SpeedUpgrade = 4;
        myWeapon.ReloadTimeUpgrade = 4;

        // Saves first; SetWeapon then hides all four buy rows and the bundle button.
        Database.instance.Save();
        SetWeapon(myWeapon);

        Analytics.gua.sendEventHit("Bought All Upgrades with Hard Currency", myWeapon.Name, null, -1);
    }

    public void BuyDamage()
    {
        // The next level's price comes from UpgradePrices at the current level, and true selects
        // soft currency; SetWeapon hides this row at level 4.
        int price = myWeapon.UpgradePrices[myWeapon.DamageUpgrade];
        ConfirmPurchase.instance.HandlePayment(price, true, UpgradeDamage);
    }

    public void UpgradeDamage()
    {
        // Each purchase adds one level, and SetWeapon then shows the next price or hides the row
        // at 4.
        myWeapon.DamageUpgrade++;
        Database.instance.Save();
        SetWeapon(myWeapon);

        Analytics.gua.sendEventHit("Bought Damage Upgrade with Soft", myWeapon.Name, null, -1);
    }

    public void BuyClipSize()
    {
        // Same flow as BuyDamage, for the clip size track.
        int price = myWeapon.UpgradePrices[myWeapon.ClipSizeUpgrade];
        ConfirmPurchase.instance.HandlePayment(price, true, UpgradeClip);
    }

    public void UpgradeClip()
    {
        myWeapon.ClipSizeUpgrade++;
        Database.instance.Save();
        SetWeapon(myWeapon);

        Analytics.gua.sendEventHit("Bought ClipSize Upgrade with Soft", myWeapon.Name, null, -1);
    }

    public void BuyFireRate()
    {
        // Fire rate is stored as SpeedUpgrade, so both its price and its increment use that field.
        int price = myWeapon.UpgradePrices[myWeapon.SpeedUpgrade];
        ConfirmPurchase.instance.HandlePayment(price, true, UpgradeFireRate);
    }

    public void UpgradeFireRate()
    {
        myWeapon.SpeedUpgrade++;
        Database.instance.Save();
        SetWeapon(myWeapon);

        Analytics.gua.sendEventHit("Bought FireRate Upgrade with Soft", myWeapon.Name, null, -1);
    }

    public void BuyReloadTime()
    {
        // Same flow as BuyDamage, for the reload time track.
        int price = myWeapon.UpgradePrices[myWeapon.ReloadTimeUpgrade];
        ConfirmPurchase.instance.HandlePayment(price, true, UpgradeReload);
    }

    public void UpgradeReload()
    {
        myWeapon.ReloadTimeUpgrade++;
        Database.instance.Save();
        SetWeapon(myWeapon);

        Analytics.gua.sendEventHit("Bought Reload Upgrade with Soft", myWeapon.Name, null, -1);
    }
}
