/*
 * Enemy runs one NPC: it patrols a waypoint graph, waiting at each node, then turns into a shooter
 * once alerted. SetData must run first, because it loads stats, health, the player reference and
 * the start waypoint. GiveWeapon must also run before the first shot, since FireLogic uses
 * curWeapon and curSound. Update moves the NPC along a straight line between waypoints and asks
 * UpdatePoint to wait and pick the next leg. FixedUpdate handles the alerted state: facing the
 * player, firing under a cooldown, clip and reload, and a hit roll scaled by distance and cover.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Weapon               myWeapon;
    public Database.CharacterStats myCharacter;
    public Character            animationCharacter;
    public float                Health;
    public float                maxHealth;
    private WeaponModel         curWeapon;
    private AudioSource         curSound;
    public Transform            healthBarPoint;
    public Transform            lockOnPoint;
    public Transform            lootPoint;
    private int                 updateCounter;
    public SkinnedMeshRenderer  mySkinnedRender;
    public Material             mat;
    public Material             targettedMat;
    public ParticleSystem       hitObject;
    private Player              player;

    public List<GameObject>  WeaponMeshes = new List<GameObject>();
    public List<AudioSource> WeaponSounds = new List<AudioSource>();

    public bool visible    = true;
    public bool OnSpawnPath;
    public bool Alerted;
    private bool firing;
    private int  currentClip;

    private float        maxHitDistance = 35f;
    private float        minHitDistance = 5f;
    private Vector3      startPos       = Vector3.zero;
    private Vector3      endPos         = Vector3.zero;
    private float        smooth         = 5.0f;
    private float        fireStart;
    public  GameObject   AlertCircle;
    public  LayerMask    LockOnLayers;
    public  LayerMask    IgnoreLayers;
    private LayerMask    LayerGround;
    public  Waypoint     fromPoint;
    public  Waypoint     toPoint;
    private float        startTime;
    private float        journeyLength;
    private Quaternion   targetRotation;
    private float        rotateSpeed = 3f;
    private bool         inWaitTime;
    private float        waitStart;
    private bool         reverse;
    public  bool         Dead;
    public  int          radarIndex;
    public  BoxCollider  myBox;

    public void SetData(Waypoint waypoint)
    {
        myWeapon  = Database.instance.GetWeapon(0);
        myCharacter = Database.instance.GetEnemy(0);
        currentClip = myWeapon.ClipSize;

        animationCharacter.SetCrouch(false);
        // The campaign level is clamped into the list's bounds, so level 7 with five entries uses
        // the last entry, index 4.
        Health = Database.instance.Enemies[0].HealthList[Mathf.Clamp(Account.instance.CampaignLevel, 0, Database.instance.Enemies[0].HealthList.Count - 1)];
        maxHealth = Health;
        player    = GameManager.instance.player;
        if (waypoint != null)
            UpdatePoint(waypoint);
        LayerGround = LayerMask.NameToLayer("Default");
    }

    public void GiveWeapon(int index)
    {
        // The weapon data comes from the campaign level, while index only selects which mesh and
        // audio source to enable.
        myWeapon = Database.instance.GetWeapon(Database.instance.Enemies[0].WeaponList[Mathf.Clamp(Account.instance.CampaignLevel, 0, Database.instance.Enemies[0].WeaponList.Count - 1)]);
        WeaponMeshes[index].SetActive(true);
        curWeapon = WeaponMeshes[index].GetComponent<WeaponModel>();
        animationCharacter.SetWeapon((int)myWeapon.WeaponType);
        curSound = WeaponSounds[index];
    }

    private void Update()
    {
        if (Dead || !GameManager.instance.GameStarted) { return; }
        // walkwaypoint Reset
        if (toPoint != null && (endPos == startPos || inWaitTime))
        {
            UpdatePoint();
        }
        else if (OnSpawnPath || (!Alerted && toPoint != null && endPos != startPos && !inWaitTime))
        {
            MoveNPC();
        }

        // Running out of spawn path turns the NPC into a shooter.
        if (toPoint == null && OnSpawnPath)
        {
            Alerted = true;
            OnSpawnPath = false;
        }
    }

    private void FixedUpdate()
    {
        if (Dead || !GameManager.instance.GameStarted) { return; }
        if (Alerted)
        {
            // sqrDist is tested against 35² = 1225; FireLogic receives the plain distance, since
            // hitChance works in units.
            var sqrDist = (transform.position - player.transform.position).sqrMagnitude;
            firing = sqrDist < maxHitDistance * maxHitDistance;
            // visible follows OnBecameVisible and OnBecameInvisible, so off-screen enemies still
            // turn toward the player but do not shoot.
            if (visible)
            {
                FireLogic(Mathf.Sqrt(sqrDist));
            }
            if (firing)
            {
                transform.LookAt(player.transform.position);
                animationCharacter.Lockon(true);
            }
            else
            {
                animationCharacter.Lockon(false);
                
            }
        }

        if (Alerted || inWaitTime)
        {
            // Once movement stops, the walk blend is cleared so the NPC does not keep walking on
            // the spot.
            if (animationCharacter.animator.GetFloat("Forward") > 0.01f)
            {
                animationCharacter.SetWalking(Vector3.zero);
            }
        }
    }

    private void MoveNPC()
    {
        // For example, MoveSpeed 2 after 3 s on a 10-unit leg gives fracJourney 0.6. Vector3.Lerp
        // clamps t at 1, so the NPC stops at endPos.
        var distCovered = (Time.time - startTime) * myCharacter.MoveSpeed;

        //Get the fraction. Distance covered divided by total distance of the line.
        var fracJourney = distCovered / journeyLength;
        transform.position = Vector3.Lerp(startPos, endPos, fracJourney);

        animationCharacter.SetWalking(Vector3.forward);

        // exit walk logic 
        if ((transform.position - endPos).sqrMagnitude < 0.1f * 0.1f)
        {
            UpdatePoint();
        }
        if (transform.position != endPos)
        {
            targetRotation = Quaternion.LookRotation(endPos - transform.position);
            // Smoothly rotate towards the target point.
            var t = Mathf.Min(rotateSpeed * Time.deltaTime, 1.0f);
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, t);
        }
    }

    /// <summary>
    /// With no argument, UpdatePoint continues from toPoint. On the first call it only starts the
    /// wait timer, and later calls do nothing until WaitTime has passed.
    /// </summary>
    private void UpdatePoint(Waypoint _startPoint = null)
    {
        if (_startPoint == null && toPoint == null) { return; }

        var startPoint = _startPoint == null ? toPoint : _startPoint;
        // The enemy waits at startPoint, so Update goes on from it while the wait runs.
        toPoint = startPoint;

        if (!inWaitTime)
        {
            waitStart  = Time.time;
            inWaitTime = true;
        }

        if (inWaitTime && Time.time >= waitStart + startPoint.WaitTime)
        {
            // A node with no links in either direction ends the patrol and alerts the NPC.
            if (startPoint.WaypointConnections.Count == 0 && startPoint.ReverseWaypointConnections.Count == 0)
            {
                OnSpawnPath = false;
                Alerted     = true;
                return;
            }
            List<Waypoint> possiblePoints;

            if (reverse)
            {
                possiblePoints = new List<Waypoint>(startPoint.ReverseWaypointConnections);
            }
            else
            {
                possiblePoints = new List<Waypoint>(startPoint.WaypointConnections);
            }

            // At the end of a forward chain the direction flips to reverse. The next check cannot
            // flip it back, because a node with both lists empty has already returned.
            if (startPoint.WaypointConnections.Count == 0 && !reverse)
            {
                reverse        = true;
                possiblePoints = new List<Waypoint>(startPoint.ReverseWaypointConnections);
            }

            if (startPoint.ReverseWaypointConnections.Count == 0 && reverse)
            {
                reverse        = false;
                possiblePoints = new List<Waypoint>(startPoint.WaypointConnections);
            }

            fromPoint = startPoint;
            // Random.Range with integers excludes the upper bound, so every linked waypoint is
            // equally likely.
            toPoint   = possiblePoints[Random.Range(0, possiblePoints.Count)];
            if (toPoint == null) { return; }
            startPos   = fromPoint.transform.position;
            endPos     = toPoint.transform.position;
            startTime  = Time.time;
            journeyLength = Vector3.Distance(startPos, endPos);
            inWaitTime    = false;
        }
    }
    private void FireLogic(float dist)
    {
        if (firing && currentClip >= myWeapon.AmmoPerShot)
        {
            RaycastHit hit;
            // The ray has unlimited length and is masked to these layers. If the first thing it
            // hits is on the Default layer, the shot is blocked.
            var        layer        = LockOnLayers | IgnoreLayers;
            var        playerOffset = player.transform.position - transform.position;
            if (Physics.Raycast(transform.position, playerOffset, out hit, Mathf.Infinity, layer))
            {
                if (hit.transform.gameObject.layer == LayerGround)
                {
                    return;
                }
                // myWeapon.Speed acts as the minimum gap, in seconds, between shots.
                if (Time.time > fireStart + myWeapon.Speed)
                {
                    curWeapon.FireWeapon();
                    if (!SoundManager.instance.SoundMuted)
                    {
                        // The volume falls off with squared distance: it is 1 up to a squared
                        // distance of 35 and 0 from 350 on. At 10 units the squared distance is
                        // 100, so the volume is 1 - 65/315 ≈ 0.79.
                        var vol = 1 - Mathf.Clamp(1f / 315f * (playerOffset.sqrMagnitude - 35f), 0.0f, 1.0f);
                        curSound.volume = vol;
                        curSound.Play();
                    }
                    if (hitChance(dist))
                    {
                        GameManager.instance.player.GetDamage(myWeapon.Damage, transform);
                    }
                    //Check Ammo
                    currentClip -= myWeapon.AmmoPerShot;
                    // While the Invoke delay runs, the clip check above blocks further shots until
                    // Reload refills the clip.
                    if (currentClip < myWeapon.AmmoPerShot)
                    {
                        animationCharacter.SetReload(myWeapon.ReloadSpeed);
                        Invoke("Reload", myWeapon.ReloadSpeed);
                    }
                    animationCharacter.ShootPistol(myWeapon.Speed, 1);
                    fireStart = Time.time;
                }
            }
        }
    }

    private bool hitChance(float dist)
    {
        // if player is in cover 0% chance of hitting 
        if (GameManager.instance.player.playerState == Player.PlayerState.InCover)
        {
            return false;
        }
        // distance 35m to pistol max
        // distance   5m to pistol min
        // 35-5 = 30
        var d = Mathf.Clamp(100 - 100 / (maxHitDistance - minHitDistance) * (dist - minHitDistance), 0, 100);
        // my hit value * distance value
        var t = myWeapon.hitChance * (d / 100f);

        t *= GameManager.instance.player.playerState == Player.PlayerState.FiringInCover ? 0.5f : 1;
        // Random.Range(0, 100) returns 0 to 99. With hitChance 80 at 20 units, t is 40, so rolls 0
        // to 40 hit, 41 of 100.
        return Random.Range(0, 100) <= t;
    }

    public void Reload()
    {
        currentClip = myWeapon.ClipSize;
    }


    /// <summary>
    /// Turning off AlertCircle and zeroing the walk blend gives the alerted pose. FixedUpdate then
    /// handles aiming and firing.
    /// </summary>
    public void SetAlerted()
    {
        Alerted = true;
        AlertCircle.SetActive(false);
        animationCharacter.SetWalking(Vector3.zero);
    }

    public void GetDamage(float damage)
    {
        Health -= damage;
        // At zero or below, the death is handed to the current room and the weapon mesh is hidden.
        // Otherwise the hit particle plays.
        if (Health <= 0)
        {
            LevelManager.instance.currentRoom.EnemyKilled(this);
            curWeapon.gameObject.SetActive(false);
        }
        else
        {
            hitObject.Play();
        }
    }

    private void OnBecameVisible()
    {
        visible = true;
    }

    private void OnBecameInvisible()
    {
        visible = false;
    }
}
