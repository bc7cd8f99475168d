/*
 * Holds the equipped-weapon choice and formats currency figures. CustomizeCharacter looks up the
 * equipped weapon by index and passes its Type's number to the menu character, 0 for Pistol and 1
 * for Rifle.
 */
using System.Globalization;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    [System.Serializable]
    public class Customization
    {
        public int EquippedWeapon;
    }

    public static MenuManager instance;
    public Customization PlayerCustomization = new Customization();
    public bool AskToRate;
    public MenuCharacter menuCharacter;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Groups thousands with commas: 12500 gives "12,500".
    /// </summary>
    public string ConvertToSortedString(int value)
    {
        // The invariant culture keeps the separator a comma on any machine; 0 gives "0" and -1000
        // gives "-1,000".
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The menu character holds the equipped weapon.
    /// </summary>
    public void CustomizeCharacter()
    {
        var weapon = Database.instance.GetWeapon(PlayerCustomization.EquippedWeapon);
        menuCharacter.SetWeapon((int)weapon.WeaponType);
    }
}
