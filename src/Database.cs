/*
 * Awake numbers each weapon with its list position in myIndex, so the list must be filled before
 * the object is activated. GetWeapon and GetEnemy index straight into the lists, so an index
 * outside them throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapons and enemy stats the scene sets up. Save keeps each weapon's unlock and upgrade
/// levels in PlayerPrefs under keys holding its index.
/// </summary>
public class Database : MonoBehaviour
{
    [System.Serializable]
    public class CharacterStats
    {
        public float       MoveSpeed;
        public List<float> HealthList = new List<float>();
        public List<int>   WeaponList = new List<int>();
    }

    public static Database instance;
    public List<Weapon> Weapons = new List<Weapon>();
    public List<CharacterStats> Enemies = new List<CharacterStats>();

    private void Awake()
    {
        instance = this;
        for (int i = 0; i < Weapons.Count; i++)
        {
            Weapons[i].myIndex = i;
        }
    }

    public Weapon GetWeapon(int index)
    {
        return Weapons[index];
    }

    public CharacterStats GetEnemy(int index)
    {
        return Enemies[index];
    }

    public void Save()
    {
        for (int i = 0; i < Weapons.Count; i++)
        {
            var weapon = Weapons[i];
            // For the weapon at index 1 the keys are "Weapon1Unlocked", "Weapon1DamageUpgrade" and
            // so on, and the unlock flag is stored as 1 or 0.
            PlayerPrefs.SetInt("Weapon" + i + "Unlocked", weapon.Unlocked ? 1 : 0);
            PlayerPrefs.SetInt("Weapon" + i + "DamageUpgrade", weapon.DamageUpgrade);
            PlayerPrefs.SetInt("Weapon" + i + "ClipSizeUpgrade", weapon.ClipSizeUpgrade);
            PlayerPrefs.SetInt("Weapon" + i + "SpeedUpgrade", weapon.SpeedUpgrade);
            PlayerPrefs.SetInt("Weapon" + i + "ReloadTimeUpgrade", weapon.ReloadTimeUpgrade);
        }
        PlayerPrefs.Save();
    }
}
