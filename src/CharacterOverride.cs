/*
 * CharacterOverride overrides every Character animation setter with the same parameter writes. The
 * one difference is that ShootPistol sets the PistolFire trigger a second time in the same call.
 * It also keeps its own P-key damage handler in Update.
 */
using UnityEngine;

public class CharacterOverride : Character
{
    private void Update()
    {
        if (Input.GetKey(KeyCode.P))
        {
            // While P is held, this deals 10000 damage to the player on every frame.
            GameManager.instance.player.GetDamage(10000, transform);
        }
    }

    public override void SetWalking(Vector3 move)
    {
        animator.SetFloat("Forward", move.z, 0.1f, Time.deltaTime);
        animator.SetFloat("Sideways", move.x, 0.1f, Time.deltaTime);
    }

    public override void SetCrouch(bool inCover)
    {
        animator.SetBool("Crouch", inCover);
    }

    public override void SetPlayerState(int state)
    {
        animator.SetInteger("PlayerState", state);
    }

    public override void SetWeapon(int state)
    {
        animator.SetInteger("WeaponType", state);
    }

    public override void ShootPistol(float speed, float animLength = 1)
    {
        // For example, speed 0.25 with animLength 1 writes 4 into ReloadSpeed before the trigger
        // fires.
        var duration = (animLength / speed);
        animator.SetFloat("ReloadSpeed", duration);
        var trigger = Animator.StringToHash("PistolFire");
        animator.SetTrigger(trigger);

        // A trigger stays set until a transition consumes it, so setting it twice in one frame
        // leaves a single pending trigger.
        animator.SetTrigger(trigger);
    }

    public override void SetReload(float speed)
    {
        var reloadSpeed = 1f / speed;
        animator.SetFloat("ReloadSpeed", reloadSpeed);
        var trigger = Animator.StringToHash("Reload");
        animator.SetTrigger(trigger);
    }

    public override void Lockon(bool lockedOn)
    {
        animator.SetBool("Lockon", lockedOn);
    }

    public override void JumpCover()
    {
        var trigger = Animator.StringToHash("Jump");
        animator.SetTrigger(trigger);
    }

    public override void Death()
    {
        var trigger = Animator.StringToHash("Death");
        animator.SetTrigger(trigger);
        SoundManager.instance.PlayDeath();
    }

    public override void GameReset()
    {
        var trigger = Animator.StringToHash("Reset");
        animator.SetTrigger(trigger);
    }
}
