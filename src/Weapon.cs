using System.Collections.Generic;

/// <summary>
/// One weapon's stats, shop prices and upgrade levels. Each upgrade track runs from 0 to 4, and
/// UpgradePrices holds the price of each next level.
/// </summary>
[System.Serializable]
public class Weapon
{
    public enum Type { Pistol, Rifle }

    public string    Name;
    public bool      Unlocked;
    public Type      WeaponType;
    public float     Damage;
    // Seconds between shots.
    public float     Speed;
    public int       ClipSize;
    public int       AmmoPerShot;
    public float     ReloadSpeed;
    public float     hitChance;
    public int       DamageUpgrade;
    public int       ClipSizeUpgrade;
    public int       SpeedUpgrade;
    public int       ReloadTimeUpgrade;
    public List<int> UpgradePrices = new List<int>();
    public int       FullUpgradeGoldPrice;
    public int       SoftPrice;
    public int       HardPrice;
    public int       LevelRequirement;
    public float     Stars;
    public int       myIndex;

    public float DPS
    {
        get { return Damage / Speed; }
    }
}
