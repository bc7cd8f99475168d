/*
 * Detection turns a trigger volume into room alerts. An outer circle sets and clears the room's
 * danger state as colliders enter and leave it. An inner circle remembers the player and, on each
 * physics step while occupied, alerts the room's enemies if the player is in front of this
 * transform.
 */
using UnityEngine;

public class Detection : MonoBehaviour
{
    public bool isInnerCircle;

    private bool      inInner;
    private Transform player;

    private void FixedUpdate()
    {
        if (inInner)
        {
            var forward = transform.TransformDirection(Vector3.forward);
            var toOther = player.position - transform.position;

            // A positive dot product means the player lies in the forward half-space. The check
            // does not depend on distance or line of sight.
            var dot = Vector3.Dot(forward, toOther);

            if (dot > 0)
            {
                LevelManager.instance.currentRoom.AlertEnemies();
            }
        }
    }

    private void OnTriggerEnter()
    {
        // The entering collider itself is not examined. Entries are ignored only when the player
        // is more than 2 units above or below this transform, for example on another floor.
        if (Mathf.Abs(transform.position.y - GameManager.instance.player.transform.position.y) > 2) { return; }
        if (isInnerCircle)
        {
            if (player == null)
            {
                player = GameManager.instance.player.transform;
            }
            inInner = true;
        }
        else
        {
            LevelManager.instance.currentRoom.AlertDanger();
        }
    }

    /// <summary>
    /// Exit has no height filter, so leaving always clears the state.
    /// </summary>
    private void OnTriggerExit()
    {
        if (!isInnerCircle)
        {
            LevelManager.instance.currentRoom.StopAlertDanger();
        }
        else
        {
            inInner = false;
        }
    }
}
