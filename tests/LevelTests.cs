/*
 * Plays short stretches of the example level and checks what its character, enemy, camera, cover
 * and player end up doing. Each test advances its Scene through Run in fixed 0.02-second frames,
 * or through Host.Step for one larger step, then asserts on positions, health, animator parameters
 * and flags. Log swaps Console.Out for a StringWriter and puts it back, and Hits reseeds
 * UnityEngine.Random. Both change process-wide state, and the assembly attribute keeps tests from
 * running in parallel, so one test's capture or seed cannot leak into another. ShopTests reuses
 * Log.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The level on the example's scene, stepped in frames of 0.02 seconds.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// xUnit builds a new LevelTests for each test, so every test starts from a newly built Scene.
    /// </summary>
    private readonly Scene scene = new Scene();

    /// <summary>
    /// Runs round(seconds / 0.02) frames, so Run(0.06f) is 3 frames and Run(2) is 100. The rounding
    /// matters because the float quotient may land just above a whole number, and comparing the
    /// frame counter against it unrounded would add one extra frame.
    /// </summary>
    internal static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / 0.02f); frame++)
        {
            Host.Step(0.02f);
        }
    }

    /// <summary>
    /// Captures everything written to Console while action runs and returns it as one string.
    /// </summary>
    internal static string Log(Action action)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        // The finally restores the previous writer even when action throws, so later output still
        // reaches the real console.
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// Places the player at (0, y, z) and lets three frames pass so the level reacts to the new
    /// position.
    /// </summary>
    private void MovePlayer(float z, float y = 0)
    {
        scene.player.transform.position = new Vector3(0, y, z);
        Run(0.06f);
    }

    [Fact]
    public void CharactersWriteTheAnimatorParameters()
    {
        Run(0.02f);
        var other = new GameObject("Override").AddComponent<CharacterOverride>();
        other.animator = other.gameObject.AddComponent<Animator>();
        // The scene's character and a bare CharacterOverride with its own Animator must write
        // identical parameters, so the same checks run on both.
        foreach (var character in new[] { scene.character, other })
        {
            var animator = character.animator;
            character.SetWalking(new Vector3(1, 0, 1));
            // One call from rest moves Forward only part of the way, to between 0.1 and 0.2,
            // toward the (1, 0, 1) input. After 40 more calls, Sideways has nearly reached 1.
            Assert.InRange(animator.GetFloat("Forward"), 0.1f, 0.2f);
            for (int i = 0; i < 40; i++) character.SetWalking(new Vector3(1, 0, 1));
            Assert.InRange(animator.GetFloat("Sideways"), 0.99f, 1f);
            character.SetCrouch(true);
            character.SetPlayerState(2);
            character.SetWeapon(1);
            character.Lockon(true);
            Assert.True(animator.GetBool("Crouch") && animator.GetBool("Lockon"));
            Assert.Equal(2, animator.GetInteger("PlayerState"));
            Assert.Equal(1, animator.GetInteger("WeaponType"));
            // ReloadSpeed is the reciprocal of the given time: 0.5 gives 2 here, and 4 gives 0.25
            // below.
            character.ShootPistol(0.5f);
            Assert.Equal(2, animator.GetFloat("ReloadSpeed"));
            character.SetReload(4);
            Assert.Equal(0.25f, animator.GetFloat("ReloadSpeed"));
            character.JumpCover();
            character.GameReset();
            character.Death();
            // Triggers are read back through GetBool, so each fired trigger shows as true.
            foreach (var trigger in new[] { "PistolFire", "Reload", "Jump", "Reset", "Death" }) Assert.True(animator.GetBool(trigger), trigger);
        }
        // Death also starts the shared death sound.
        Assert.True(SoundManager.instance.DeathSound.isPlaying);

        // Disabling and re-enabling the menu character resets its WeaponType from 1 back to 0.
        scene.menuCharacter.SetWeapon(1);
        scene.menuCharacter.gameObject.SetActive(false);
        scene.menuCharacter.gameObject.SetActive(true);
        Assert.Equal(0, scene.menuCharacter.animator.GetInteger("WeaponType"));
    }

    [Fact]
    public void HoldingPKillsThePlayerOnce()
    {
        Run(0.02f);
        // Holding P across both frames of Run(0.04f) takes 10000 only once, leaving 100 - 10000 =
        // -9900 rather than twice that loss.
        Host.HoldKey(KeyCode.P, true);
        Run(0.04f);
        Assert.Equal(100 - 10000, scene.player.Health);
        Assert.True(scene.character.animator.GetBool("Death"));
    }

    [Fact]
    public void EnemyTakesStatsAndWeaponByCampaignLevel()
    {
        // Set before any frame runs. Campaign level 5 gives 150 health, the first enemy entry and
        // Weapons[1], the rifle, whose mesh and animator type are shown.
        Account.instance.CampaignLevel = 5;
        Run(0.02f);
        var enemy = scene.enemy;
        Assert.Equal(150, enemy.Health);
        Assert.Same(scene.database.Enemies[0], enemy.myCharacter);
        Assert.Same(scene.database.Weapons[1], enemy.myWeapon);
        Assert.True(enemy.WeaponMeshes[0].activeSelf);
        Assert.Equal((int)Weapon.Type.Rifle, enemy.animationCharacter.animator.GetInteger("WeaponType"));
    }

    [Fact]
    public void EnemyPatrolsWaitsTurnsAndRunsBack()
    {
        var enemy = scene.enemy.transform;
        // Timeline from the start: at 0.9 s the enemy stands on point A at z = 30, and by 3.5 s it
        // is near x = 5 facing +x.
        Run(0.9f);
        Assert.Equal(PointAt(30), enemy.position);
        Run(2.6f);
        Assert.InRange(enemy.position.x, 4.5f, 5.5f);
        Assert.True(Vector3.Dot(enemy.TransformDirection(Vector3.forward), new Vector3(1, 0, 0)) > 0.99f);
        // By 6.7 s it has nearly reached x = 10, and by 8.7 s it is heading back between x = 5 and
        // 9, still unalerted and with Forward above 0.9.
        Run(3.2f);
        Assert.InRange(enemy.position.x, 9.9f, 10);
        Run(2);
        Assert.InRange(enemy.position.x, 5, 9);
        Assert.False(scene.enemy.Alerted);
        Assert.True(scene.enemy.animationCharacter.animator.GetFloat("Forward") > 0.9f);
    }

    /// <summary>
    /// A point on the z axis at ground height. PointAt(30) is where the enemy stands after its
    /// first 0.9 s.
    /// </summary>
    private static Vector3 PointAt(float z)
    {
        return new Vector3(0, 0, z);
    }

    [Fact]
    public void EnemyOnASpawnPathIsAlertedWhenThePathRunsOut()
    {
        // Spawned on point A by SetData alone, with no toPoint, it waits out A's second first.
        var spawn = scene.pointB.ReverseWaypointConnections[0];
        scene.enemy.OnSpawnPath = true;
        scene.enemy.toPoint = null;
        scene.enemy.SetData(spawn);
        // With B's reverse connections emptied, the enemy finds no onward point on arrival, and
        // the test expects that end of path to alert it.
        scene.pointB.ReverseWaypointConnections.Clear();
        Run(0.9f);
        Assert.Equal(PointAt(30), scene.enemy.transform.position);
        // Still unalerted at 6.5 s but alerted by 7.5 s, and the alert clears OnSpawnPath.
        Run(5.6f);
        Assert.False(scene.enemy.Alerted);
        Run(1);
        Assert.True(scene.enemy.Alerted);
        Assert.False(scene.enemy.OnSpawnPath);
    }

    [Fact]
    public void ZonesRaiseTheDangerAlertAndAlertTheRoom()
    {
        // At z = 6 on the ground the alert circle shows, and back at z = 0 it hides. At the same z
        // but 2.5 units up it stays hidden, so height counts. At z = 14 the enemy becomes Alerted
        // and the circle is hidden again.
        MovePlayer(6);
        Assert.True(scene.enemy.AlertCircle.activeSelf);
        MovePlayer(0);
        Assert.False(scene.enemy.AlertCircle.activeSelf);
        MovePlayer(6, 2.5f);
        Assert.False(scene.enemy.AlertCircle.activeSelf);
        MovePlayer(0);
        MovePlayer(14);
        Assert.True(scene.enemy.Alerted);
        Assert.False(scene.enemy.AlertCircle.activeSelf);
    }

    [Fact]
    public void AlertedEnemyFacesFiresAndReloads()
    {
        // A certain hit and a two-round clip make the health steps exact. The clip is spent within
        // 1.1 s (100 to 80), nothing lands over the next 1.3 s, and the next shot after that
        // brings health to 70.
        var pistol = scene.database.Weapons[0];
        pistol.hitChance = 100;
        pistol.ClipSize = 2;
        // Passing z = 15 alerts the enemy before the player stops at z = 25, five units in front
        // of the enemy at z = 30, which then faces -z.
        MovePlayer(15);
        MovePlayer(25);
        var enemy = scene.enemy;
        Assert.True(enemy.Alerted);
        Assert.True(enemy.animationCharacter.animator.GetBool("Lockon"));
        Assert.True(Vector3.Dot(enemy.transform.TransformDirection(Vector3.forward), new Vector3(0, 0, -1)) > 0.99f);
        Run(1.1f);
        Assert.Equal(80, scene.player.Health);
        Assert.True(enemy.WeaponMeshes[0].GetComponent<WeaponModel>().MuzzleFlash.isPlaying);
        Assert.True(enemy.WeaponSounds[0].isPlaying);
        Assert.Equal(1, enemy.WeaponSounds[0].volume);
        Run(1.3f);
        Assert.Equal(80, scene.player.Health);
        Run(0.2f);
        Assert.Equal(70, scene.player.Health);
    }

    /// <summary>
    /// How many of 100 shots (one a frame) hit a player at distance units, with a hitChance of 100.
    /// </summary>
    private static int Hits(float distance, Player.PlayerState state, Action<Scene> setUp = null)
    {
        // Builds a Scene of its own, so the settings below change only this scene's pistol and
        // player.
        var scene = new Scene();
        var pistol = scene.database.Weapons[0];
        pistol.hitChance = 100;
        // Speed 0, ClipSize 1000 and Health 1000 let a shot come every frame for all 100 frames of
        // Run(2), with no reload and no death. Damage 1 makes the health lost equal to the hit
        // count.
        pistol.Speed = 0;
        pistol.Damage = 1;
        pistol.ClipSize = 1000;
        scene.player.Health = 1000;
        // Puts the player distance units in front of the enemy at z = 30, along the z axis.
        scene.player.transform.position = PointAt(30 - distance);
        scene.player.playerState = state;
        // The enemy is alerted from the start, so firing begins without the player walking in.
        scene.enemy.Alerted = true;
        setUp?.Invoke(scene);
        // Reseeded after setUp, so every call draws the same random sequence and the 35 to 67
        // bands below stay repeatable.
        UnityEngine.Random.InitState(7);
        Run(2);
        return 1000 - (int)scene.player.Health;
    }

    [Fact]
    public void HitChanceFallsWithPlainDistanceAndCover()
    {
        // Five units out, every shot hits. At 20 units, and when firing from cover at five,
        // roughly half land. Fully in cover, none do.
        Assert.Equal(100, Hits(5, Player.PlayerState.Normal));
        Assert.InRange(Hits(20, Player.PlayerState.Normal), 35, 67);
        Assert.InRange(Hits(5, Player.PlayerState.FiringInCover), 35, 67);
        Assert.Equal(0, Hits(5, Player.PlayerState.InCover));
    }

    [Fact]
    public void NoShotThroughAWallOrWhileUnseenAndNoSoundWhenMuted()
    {
        Assert.Equal(0, Hits(5, Player.PlayerState.Normal, s =>
        {
            // A box at z = 27 stands between the enemy at 30 and the player at 25 and stops every
            // hit.
            var wall = new GameObject("Wall");
            wall.transform.position = PointAt(27);
            wall.AddComponent<BoxCollider>();
        }));
        // Sending OnBecameInvisible to the enemy alone stops all hits.
        Assert.Equal(0, Hits(5, Player.PlayerState.Normal, s => s.enemy.gameObject.SendMessage("OnBecameInvisible")));
        AudioSource sound = null;
        // Muting leaves the hits unchanged and silences only the sound. The source is captured
        // inside setUp because the scene lives within Hits.
        Assert.Equal(100, Hits(5, Player.PlayerState.Normal, s =>
        {
            SoundManager.instance.SoundMuted = true;
            sound = s.enemy.WeaponSounds[0];
        }));
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void HitEnemyPlaysTheEffectAndDiesAtZero()
    {
        Run(0.02f);
        var enemy = scene.enemy;
        // 30 damage plays the hit effect but leaves the enemy alive. The further 70 brings the
        // total to 100, which kills it, removes it from its room's list and hides its weapon.
        enemy.GetDamage(30);
        Assert.True(enemy.hitObject.isPlaying);
        Assert.False(enemy.Dead);
        enemy.GetDamage(70);
        Assert.True(enemy.Dead);
        Assert.True(enemy.animationCharacter.animator.GetBool("Death"));
        Assert.DoesNotContain(enemy, scene.room.Enemies);
        Assert.False(enemy.WeaponMeshes[0].activeSelf);
    }

    [Fact]
    public void CoverFacedOnEntryTakesThePlayerInAndLeavingBringsItOut()
    {
        // At z = 7.2 the player meets the cover facing it and goes in, crouched, with the cover
        // camera. At z = 10 it is past the cover and all three return to normal.
        MovePlayer(7.2f);
        Assert.Equal(Player.PlayerState.InCover, scene.player.playerState);
        Assert.True(scene.character.animator.GetBool("Crouch"));
        Assert.Equal(CharacterCamera.CamState.Cover, scene.cameraRig.camState);
        MovePlayer(10);
        Assert.Equal(Player.PlayerState.Normal, scene.player.playerState);
        Assert.False(scene.character.animator.GetBool("Crouch"));
        Assert.Equal(CharacterCamera.CamState.Normal, scene.cameraRig.camState);

        // Reaching z = 8.8 from z = 10, that is from the far side, does not take the player into
        // cover and leaves no current cover.
        MovePlayer(8.8f);
        Assert.Equal(Player.PlayerState.Normal, scene.player.playerState);
        Assert.Null(CoverManager.instance.currentCover);
    }

    [Fact]
    public void FollowCameraEasesBackSnapsAndAnimatesToItsPoints()
    {
        var rig = scene.cameraRig;
        var rest = rig.transform.position;
        // One 0.1-second step eases an x offset of 1 to 0.5 and an upward speed of 3 to 2.8.
        // Assert.Equal on vectors goes through the stub's 1e-5 tolerance, so float error does not
        // fail these.
        rig.transform.position = rest + new Vector3(1, 0, 0);
        rig.myRigidbody.velocity = new Vector3(0, 3, 0);
        Host.Step(0.1f);
        Assert.Equal(rest + new Vector3(0.5f, 0, 0), rig.transform.position);
        Assert.Equal(new Vector3(0, 2.8f, 0), rig.myRigidbody.velocity);
        // A larger offset of (3, 0, 1) is not eased: after one frame, x is 0 and y and z are back
        // at rest.
        rig.transform.position = rest + new Vector3(3, 0, 1);
        Host.Step(0.02f);
        Assert.Equal(new Vector3(0, rest.y, rest.z), rig.transform.position);

        // 0.3 s of frames is enough for the camera to settle within 0.1 units and 0.5 degrees of
        // the cover point, and likewise for the normal point after switching back.
        rig.SwitchState(CharacterCamera.CamState.Cover);
        Run(0.3f);
        Assert.True(Vector3.Distance(rig.CoverPoint.position, rig.thisCamera.position) < 0.1f);
        Assert.True(Vector3.Distance(rig.CoverPoint.localEulerAngles, rig.thisCamera.localEulerAngles) < 0.5f);
        rig.SwitchState(CharacterCamera.CamState.Normal);
        Run(0.3f);
        Assert.True(Vector3.Distance(rig.NormalPoint.position, rig.thisCamera.position) < 0.1f);
    }

    [Fact]
    public void MarkerFollowsATargetWithin15Units()
    {
        var marker = new GameObject("Marker");
        var rect = marker.AddComponent<RectTransform>();
        var hitbox = marker.AddComponent<Hitbox>();
        hitbox.SetTarget(scene.enemy.transform);
        hitbox.UpdateTarget();
        // Before the player moves, the marker stays at zero. With the player at z = 20, the marker
        // sits on the enemy's screen point, whose x is 400.
        Assert.Equal(Vector3.zero, rect.position);
        scene.player.transform.position = PointAt(20);
        hitbox.UpdateTarget();
        Assert.Equal(Camera.main.WorldToScreenPoint(scene.enemy.transform.position), rect.position);
        Assert.Equal(400, rect.position.x);
        hitbox.SetInvisible();
        Assert.False(marker.activeSelf);
        hitbox.SetVisible();
        Assert.True(marker.activeSelf);
    }

    [Fact]
    public void EnteringTheDeathStateLogsComplete()
    {
        // OnStateEnter writes Complete to the console, and Trim drops the line ending.
        Assert.Equal("Complete", Log(() => new DeathComplete().OnStateEnter(scene.character.animator, new AnimatorStateInfo(), 0)).Trim());
    }
}
