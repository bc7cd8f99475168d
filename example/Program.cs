/*
 * Builds the scene, then runs up to 1500 frames and stops early once the player's health reaches
 * 0. Each frame moves the player along +z before the host step, so that step's trigger checks see
 * the new position. A line is printed only when the summary of player and enemy state differs from
 * the last one. Afterwards it shows slot 1 on the panel and calls BuyWeapon(false) on it.
 */
using System;
using UnityEngine;

// Plays the scene as the engine would, in frames of 0.02 seconds, and prints what the game does.
var scene = new Scene();
var player = scene.player;
var enemy = scene.enemy;
Console.WriteLine("Level: the player walks in from z 0 to z 16; the enemy patrols from z 30.");
string last = null;
for (int frame = 1; frame <= 1500 && player.Health > 0; frame++)
{
    if (player.transform.position.z < 16)
    {
        // At 0.08 per frame of 0.02 seconds the player moves 4 units a second, so it reaches z 16
        // after about 200 frames (4 seconds) and stays there.
        player.transform.position = player.transform.position + Vector3.forward * 0.08f;
    }
    Host.Step(0.02f);
    var state = $"player {player.playerState}, health {player.Health}; enemy alert circle {(enemy.AlertCircle.activeSelf ? "shown" : "hidden")}, alerted {enemy.Alerted}, locked on {enemy.animationCharacter.animator.GetBool("Lockon")}, has fired {enemy.WeaponMeshes[0].GetComponent<WeaponModel>().MuzzleFlash.isPlaying}";
    // The summary starts out compared with null, so the first frame always prints.
    if (state != last)
    {
        Console.WriteLine($"t {Time.time:0.00}  player at {player.transform.position}, enemy at {enemy.transform.position}: {state}");
        last = state;
    }
}

Console.WriteLine();
Console.WriteLine("Shop: the dealer's slot is shown, then bought with the new account's empty purse.");
scene.slot.Show();
var panel = scene.panel;
Console.WriteLine($"{panel.WeaponName.text}: rating {panel.WeaponRating.text}, stars {panel.Star1Fill.fillAmount}/{panel.Star2Fill.fillAmount}/{panel.Star3Fill.fillAmount}/{panel.Star4Fill.fillAmount}, hard price {panel.HardCost.text}, soft price {(panel.Locked.activeSelf ? "locked until level " + panel.LevelRequirementText.text : panel.SoftCost.text)}");
panel.BuyWeapon(false);
Console.WriteLine($"Unlocked: {scene.database.GetWeapon(scene.slot.WeaponIndex).Unlocked}; purse: {Account.instance.SoftCurrency} soft, {Account.instance.HardCurrency} hard");
