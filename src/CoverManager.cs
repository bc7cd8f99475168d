/*
 * Tracks the cover the player is in and, on entering or leaving it, updates the player's state,
 * the crouch animation and the camera rig's state together. SetCover replaces any current cover
 * without leaving it first. GameManager.instance.player and playerCamera must be set before either
 * call.
 */
using UnityEngine;

public class CoverManager : MonoBehaviour
{
    public static CoverManager instance;
    public CharacterCamera playerCamera;
    public Cover currentCover;

    private void Awake()
    {
        instance = this;
    }

    public void SetCover(Cover cover)
    {
        currentCover = cover;
        SetPlayerInCover(true);
    }

    /// <summary>
    /// Only the cover the player is in can be left; leaving any other changes nothing.
    /// </summary>
    public void RemoveCover(Cover cover)
    {
        if (cover != currentCover) { return; }
        currentCover = null;
        SetPlayerInCover(false);
    }

    private void SetPlayerInCover(bool inCover)
    {
        var player = GameManager.instance.player;
        player.playerState = inCover ? Player.PlayerState.InCover : Player.PlayerState.Normal;
        player.animationCharacter.SetCrouch(inCover);
        playerCamera.SwitchState(inCover ? CharacterCamera.CamState.Cover : CharacterCamera.CamState.Normal);
    }
}
