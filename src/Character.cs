/*
 * Character drives a Mecanim Animator through its parameters: walk blend, crouch, lock-on, player
 * state, weapon type, and triggers for firing, reloading, jumping, dying and resetting. Other
 * scripts call these virtual setters, so subclasses can replace any of them. Death also plays the
 * death sound through SoundManager.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public Animator animator;
    public Transform WeaponSocket;
    public Transform HeadSocket;

    private void Update()
    {
        // While P is held, each frame deals 10000 damage to the player, with this character as the
        // source.
        if (Input.GetKey(KeyCode.P))
        {
            GameManager.instance.player.GetDamage(10000, transform);
        }
    }

    public virtual void SetWalking(Vector3 move)
    {
        // The damped overload eases each parameter toward its target over about 0.1 s, so it must
        // be called every frame to converge.
        animator.SetFloat("Forward", move.z, 0.1f, Time.deltaTime);
        animator.SetFloat("Sideways", move.x, 0.1f, Time.deltaTime);
    }

    public virtual void SetCrouch(bool inCover)
    {
        animator.SetBool("Crouch", inCover);
    }

    public virtual void SetPlayerState(int state)
    {
        animator.SetInteger("PlayerState", state);
    }

    public virtual void SetWeapon(int state)
    {
        animator.SetInteger("WeaponType", state);
    }

    public virtual void ShootPistol(float speed, float animLength = 1)
    {
        // The result goes into the shared ReloadSpeed parameter: speed 0.5 with animLength 1 gives
        // 2, and speed 2 gives 0.5.
        var duration = (animLength / speed);
        animator.SetFloat("ReloadSpeed", duration);
        var trigger = Animator.StringToHash("PistolFire");
        animator.SetTrigger(trigger);
    }

    public virtual void SetReload(float speed)
    {
        // ReloadSpeed is the inverse of the reload time, so a weapon with a 2 s reload gives 0.5.
        var reloadSpeed = 1f / speed;
        animator.SetFloat("ReloadSpeed", reloadSpeed);
        var trigger = Animator.StringToHash("Reload");
        animator.SetTrigger(trigger);
    }

    public virtual void Lockon(bool lockedOn)
    {
        animator.SetBool("Lockon", lockedOn);
    }

    public virtual void JumpCover()
    {
        var trigger = Animator.StringToHash("Jump");
        animator.SetTrigger(trigger);
    }

    public virtual void Death()
    {
        var trigger = Animator.StringToHash("Death");
        animator.SetTrigger(trigger);
        SoundManager.instance.PlayDeath();
    }

    public virtual void GameReset()
    {
        var trigger = Animator.StringToHash("Reset");
        animator.SetTrigger(trigger);
    }
}
