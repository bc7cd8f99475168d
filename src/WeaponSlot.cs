using UnityEngine;

/// <summary>
/// One weapon in the dealer's list. Show is its button's handler.
/// </summary>
public class WeaponSlot : MonoBehaviour
{
    public int WeaponIndex;
    public GameObject SelectedMark;

    private static WeaponSlot selectedSlot;

    public void Show()
    {
        WeaponDealer.instance.curSlot = this;
        WeaponDealer.instance.weaponStats.SetWeapon(Database.instance.GetWeapon(WeaponIndex));
    }

    /// <summary>
    /// Marks this slot and clears the mark of the slot selected before.
    /// </summary>
    public void SetSelected()
    {
        if (selectedSlot != null)
        {
            selectedSlot.SelectedMark.SetActive(false);
        }
        SelectedMark.SetActive(true);
        selectedSlot = this;
    }
}
