using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's levels and purse. A new account holds no currency of either kind.
/// </summary>
public class Account : MonoBehaviour
{
    public static Account instance;
    public int CampaignLevel;
    public int PlayerLevel;
    public int SoftCurrency;
    public int HardCurrency;
    public List<int> WeaponInventory = new List<int>();

    private void Awake()
    {
        instance = this;
    }

    public void SetWeaponInventory()
    {
        WeaponInventory.Clear();
        foreach (var weapon in Database.instance.Weapons)
        {
            if (weapon.Unlocked)
            {
                WeaponInventory.Add(weapon.myIndex);
            }
        }
    }
}
