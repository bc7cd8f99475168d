using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up its enemies at the start and passes the detection zones' alerts on to them.
/// </summary>
public class Room : MonoBehaviour
{
    public List<Enemy> Enemies = new List<Enemy>();

    /// <summary>
    /// Each enemy starts on the waypoint the scene put it on, with the weapon mesh and sound of
    /// index 0.
    /// </summary>
    private void Start()
    {
        foreach (var enemy in Enemies)
        {
            enemy.SetData(enemy.toPoint);
            enemy.GiveWeapon(0);
        }
    }

    public void AlertEnemies()
    {
        foreach (var enemy in Enemies)
        {
            if (!enemy.Alerted)
            {
                enemy.SetAlerted();
            }
        }
    }

    public void AlertDanger()
    {
        SetAlertCircles(true);
    }

    public void StopAlertDanger()
    {
        SetAlertCircles(false);
    }

    private void SetAlertCircles(bool shown)
    {
        foreach (var enemy in Enemies)
        {
            if (!enemy.Alerted)
            {
                enemy.AlertCircle.SetActive(shown);
            }
        }
    }

    public void EnemyKilled(Enemy enemy)
    {
        enemy.Dead = true;
        enemy.animationCharacter.Death();
        Enemies.Remove(enemy);
    }
}
