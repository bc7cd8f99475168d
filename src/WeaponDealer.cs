/*
 * Links the shop's stats panel to the slot last shown, which WeaponSlot.Show stores in curSlot.
 */
using UnityEngine;

public class WeaponDealer : MonoBehaviour
{
    public static WeaponDealer instance;
    public WeaponStats weaponStats;
    public WeaponSlot curSlot;

    private void Awake()
    {
        instance = this;
    }
}
