/*
 * MenuCharacter resets its Animator to weapon type 0 every time it is enabled.
 */
using UnityEngine;

public class MenuCharacter : Character
{
    private void OnEnable()
    {
        SetWeapon(0);
    }
}
