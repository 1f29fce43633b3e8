/*
 * Drives rounds through the scene harness to check pickups, buffs, hazards, death and revive,
 * splatter and pooling. Every test starts from Load, mostly through Play, which can add a new room
 * before pressing the menu's Play button and returns the spawned player. Time passes only through
 * Wait, RunUntil and Put, so each check falls a known number of simulated seconds after the step
 * before it. Helpers find scene objects by tag and by position within 0.1 units, and Die ends a
 * life by steering right into the room's spikes. Before a death, a test can set the ad's readiness
 * and result on Advertisement to choose the revive path.
 */
using System.Linq;
using SplatterSystem;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// Jobs 5-7 (pickups, hazards, death) and the rules under them. Rooms of a first round: start at
/// y 0, then room1, room2, room3, (a new room), room4, 8 units apart.
public class PlayTests : SceneTest
{
    /// <summary>
    /// Load rebuilds the scene. A named room is added to the game data before Play is clicked, so
    /// the round is generated with that room already in it.
    /// </summary>
    PlayerController Play(string newRoom = null)
    {
        Load();
        if (newRoom != null) Data.AddLevelPart(newRoom);
        Click("MainMenu.Play");
        return Player;
    }

    static void Axis(string axis, float value) => EngineHost.SetAxis(axis, value);

    /// <summary>
    /// Teleports the player instead of steering it, then lets the given seconds pass so triggers at
    /// the new spot can react. A wait of 0 leaves no time between this move and the caller's next
    /// step.
    /// </summary>
    static void Put(PlayerController p, float x, float y, float wait = 0.1f)
    {
        p.transform.position = new Vector3(x, y, 0);
        Wait(wait);
    }

    static PlayerBuffsController Buffs(PlayerController p) => p.GetComponent<PlayerBuffsController>();

    /// The active object of that tag at that point.
    static GameObject At(string tag, float x, float y) => Object.FindObjectsOfType<Transform>()
        .FirstOrDefault(t => t.CompareTag(tag) && Vector2.Distance(t.position, new Vector2(x, y)) < 0.1f)?.gameObject;

    /// <summary>
    /// Runs at most 60 frames per second of budget and stops as soon as done holds, then asserts
    /// it. The default 5 gives up to 300 frames, and a condition that is never met fails the test
    /// instead of hanging it.
    /// </summary>
    static void RunUntil(System.Func<bool> done, float seconds = 5)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) EngineHost.Frame();
        Assert.True(done());
    }

    /// Steers right into the room's spikes, then waits until the death is over.
    static void Die(PlayerController p)
    {
        // Releasing the axis once dying begins keeps later steps from inheriting the push.
        // RunUntil fails the test if 5 seconds pass without a death.
        Axis("Horizontal", 1);
        RunUntil(() => p.dying);
        Axis("Horizontal", 0);
        Wait(0.6f);
    }

    static PlayerController ClimbIntoRoom1(PlayerController p)
    {
        // 2.5 seconds of holding up carries the player from its start at y 1 past y 8, into room1.
        Axis("Vertical", 1);
        Wait(2.5f);
        Axis("Vertical", 0);
        return p;
    }

    [Fact]
    public void PickupsFillTheHudAndShowTheBuffs()
    {
        PlayerController p = Play();
        Axis("Vertical", 1);
        Wait(2.5f);
        // After 2.5 seconds of climbing, three coins have been taken and no sword yet. 9.5 seconds
        // more bring over 15 coins, all four buffs, the doubled scale and granny, with the HUD
        // following the data's coin count.
        Assert.Equal("3", TextOf("Hud.Coins"));
        Assert.Null(Active("Sword"));
        Wait(9.5f);
        Assert.Equal(Data.coins.ToString(), TextOf("Hud.Coins"));
        Assert.True(Data.coins > 15);
        foreach (string buff in new[] { "Sword", "Gun", "Magnet", "Shield" }) Assert.NotNull(Active(buff));
        Assert.Equal(2, p.transform.localScale.x);
        Assert.Equal(new[] { "granny" }, Data.savedFamily);
        Assert.False(p.dying);
    }

    [Fact]
    public void HazardsPushMoveAndKillThePlayer()
    {
        // In room5, past y 29 the player's upward speed stays between 3.5 and 4.1. Past y 31 it is
        // pushed above 6. Its first sideways move lands it at x 1.8 near y 38, the teleport's
        // pair. After the death, Player is null while p reports not alive.
        PlayerController p = Play("room5");
        Rigidbody2D body = p.GetComponent<Rigidbody2D>();
        Axis("Vertical", 1);
        RunUntil(() => p.transform.position.y > 29, 10);
        Assert.InRange(body.velocity.y, 3.5f, 4.1f);
        RunUntil(() => p.transform.position.y > 31);
        Assert.True(body.velocity.y > 6);
        RunUntil(() => p.transform.position.x != 0);
        Assert.Equal(1.8f, p.transform.position.x, 3);
        Assert.InRange(p.transform.position.y, 38, 38.2f);
        Die(p);
        Assert.False(p.alive);
        Assert.Null(Player);
    }

    [Fact]
    public void DeathOffersARevive()
    {
        PlayerController p = ClimbIntoRoom1(Play());
        Die(p);
        // The timer starts at 9 and ticks once a second, and each Skip takes one more second off.
        // So 8 after 1.5 seconds, minus two skips, gives 6.
        Assert.Equal("9", TextOf("Revive.Timer"));
        Wait(1.5f);
        Assert.Equal("8", TextOf("Revive.Timer"));
        Click("Revive.Skip");
        Click("Revive.Skip");
        Assert.Equal("6", TextOf("Revive.Timer"));
        Click("Revive.Revive");
        Assert.Null(Active("Revive"));
        // Reviving keeps the same player object, puts it back at y 9 in room1 and gives it a
        // shield.
        Assert.Same(p, Player);
        Assert.True(Vector2.Distance(new Vector2(0, 9), p.transform.position) < 0.1f);
        Assert.True(p.alive);
        Assert.NotNull(Active("Shield"));
        // The shield carries it unhurt across the spikes, but the wall still holds it inside the tower.
        Axis("Horizontal", -1);
        Wait(2);
        Axis("Horizontal", 0);
        // Held left for 2 seconds, the player stops at x -3 on the tower's wall. The shield is
        // gone 5.1 seconds after the revive, so the next Die can kill.
        Assert.InRange(p.transform.position.x, -3.01f, -2.99f);
        Assert.False(p.dying);
        Wait(3.1f);
        Assert.Null(Active("Shield"));
        Die(p);
        Assert.NotNull(Active("Revive"));
        // Left unanswered, the revive screen still shows 8 seconds after Die returns and is gone
        // by 9, and the results take its place.
        Wait(8);
        Assert.NotNull(Active("Revive"));
        Assert.Null(Active("Results"));
        Wait(1);
        Assert.Null(Active("Revive"));
        Assert.NotNull(Active("Results"));
    }

    [Fact]
    public void ReviveInARoomWithoutASpawnKeepsThePlayerWhereItIs()
    {
        PlayerController p = Play();
        // With the room's HeroSpawn removed, revive has no spawn point, so the player stays where
        // it died and play resumes.
        Object.Destroy(Active("HeroSpawn"));
        Die(p);
        Vector3 at = p.transform.position;
        Click("Revive.Revive");
        Assert.True(p.alive);
        Assert.Equal(at, p.transform.position);
        Assert.Equal(MainGameController.STATE_PLAY, MainGameController.state);
    }

    [Fact]
    public void BuffsLastTheirDurationFromTheLastPickup()
    {
        PlayerController p = Play();
        PlayerBuffsController b = Buffs(p);
        b.AddSwordBuff();
        b.AddGunBuff();
        b.AddMagnetBuff();
        b.AddBigScaleBuff();
        b.AddInvulBuff();
        // All five buffs are added at once. After 0.5 seconds each one shows, the big-scale buff
        // has doubled the scale, and the HUD reads 3 coins.
        Wait(0.5f);
        Assert.Equal("3", TextOf("Hud.Coins"));
        foreach (string buff in new[] { "Sword", "Gun", "Magnet", "Shield" }) Assert.NotNull(Active(buff));
        Assert.Equal(2, p.transform.localScale.y);
        // At 3.1 seconds the shield is over but the sword is not. Picking the sword again restarts
        // its time: at 10.1 seconds it still shows, while gun, magnet and scale, picked only at
        // the start, have ended. It ends by 13.2, which is 10.1 seconds after its second pickup.
        Wait(2.6f);
        Assert.Null(Active("Shield"));
        Assert.NotNull(Active("Sword"));
        b.AddSwordBuff();
        Wait(7);
        Assert.NotNull(Active("Sword"));
        foreach (string buff in new[] { "Gun", "Magnet" }) Assert.Null(Active(buff));
        Assert.Equal(1, p.transform.localScale.y);
        Wait(3.1f);
        Assert.Null(Active("Sword"));
    }

    [Fact]
    public void CrownKnocksHazardsAwayInsteadOfDying()
    {
        // Touching room8's walker with the big-scale buff deactivates it, turns off its collider
        // and sets it spinning, instead of killing the player.
        PlayerController p = Play("room8");
        Buffs(p).AddBigScaleBuff();
        WalkerController walker = Object.FindObjectOfType<WalkerController>();
        Put(p, walker.transform.position.x, walker.transform.position.y);
        Assert.False(walker.active);
        Assert.False(walker.GetComponent<CircleCollider2D>().enabled);
        Assert.NotEqual(0, walker.GetComponent<Rigidbody2D>().angularVelocity);
        GameObject spikes = At("death", 3, 36);
        // Standing near the spikes at (3, 36) with the buff disables their collider, and the
        // player does not die.
        Put(p, 2.2f, 34);
        Assert.False(spikes.GetComponent<BoxCollider2D>().enabled);
        Assert.False(p.dying);
        // The wall that holds everyone else is knocked away too, and the player passes there.
        Axis("Horizontal", 1);
        Wait(1);
        Axis("Horizontal", 0);
        Assert.True(p.transform.position.x > 3.5f, "the wall held the crowned player at " + p.transform.position);
        Wait(10);
        // Eleven seconds after the buff the scale is back to 1.
        Assert.Equal(1, p.transform.localScale.x);
    }

    /// Spikes kill through the trigger, the mine through OnDie, the turret through its bullet.
    [Theory]
    [InlineData("spikes", false)]
    [InlineData("spikes", true)]
    [InlineData("mine", false)]
    [InlineData("mine", true)]
    [InlineData("bullet", false)]
    [InlineData("bullet", true)]
    public void InvulnerabilityBlocksEveryDeath(string hazard, bool invulnerable)
    {
        // Each spot puts the player on one hazard: spikes at x 2.6 in the start room, the mine at
        // (1.6, 37), and the turret's line of fire at y 14.5. After 1.5 seconds, only a player
        // without the invulnerability buff is dying. The mine is gone either way, so an
        // invulnerable player still sets it off.
        PlayerController p = Play();
        if (invulnerable) Buffs(p).AddInvulBuff();
        if (hazard == "spikes") Put(p, 2.6f, 2);
        if (hazard == "mine") Put(p, 1.6f, 37);
        if (hazard == "bullet") Put(p, 2.3f, 14.5f);
        Wait(1.5f);
        Assert.Equal(!invulnerable, p.dying);
        if (hazard == "mine") Assert.Null(At("mine", 1.6f, 37));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void MineExplodesOnceAfterItsDelayKillingOnlyAHeroInItsBlast(bool stepAway)
    {
        PlayerController p = Play();
        GameObject mine = At("mine", 1.6f, 37);
        // The player enters the blast at t 0, leaves at 0.2 and comes back at 0.4. The mine still
        // stands at 0.9 and is gone by 1.1, with no Explode call left pending, so re-entering
        // started no second fuse. With stepAway the player moves to y 34.5 with no wait and
        // survives the blast.
        Put(p, 1.6f, 37, 0.2f);
        Put(p, 1.6f, 38, 0.2f);
        Put(p, 1.6f, 37);
        if (stepAway) Put(p, 1.6f, 34.5f, 0);
        Wait(0.4f);
        Assert.True(mine.activeSelf);
        Assert.False(p.dying);
        Wait(0.2f);
        Assert.False(mine.activeSelf);
        Assert.Equal(!stepAway, p.dying);
        Assert.False(mine.GetComponent<MineController>().IsInvoking("Explode"));
    }

    /// Room1's turret fires right from x 1.9 at y 14.5; a bullet with a bounce left comes back from
    /// the wall and kills its own turret, which counts no kill.
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void BulletsBounceOffWallsWhileTheyHaveBouncesLeft(int bounces)
    {
        Play();
        TurretController turret = At("turret", 1.1f, 14.5f).GetComponent<TurretController>();
        turret.bulletBounce = bounces;
        // The bullet of interest is the one at exactly y 14.5, the turret's firing line.
        System.Func<BulletController> bullet = () => Object.FindObjectsOfType<BulletController>().FirstOrDefault(c => c.transform.position.y == 14.5f);
        RunUntil(() => bullet() != null, 2);
        BulletController shot = bullet();
        Wait(0.4f);
        // With no bounces the shot hits the wall and is gone within 0.4 seconds. With one bounce
        // it comes back, is gone by 0.8 and takes its turret down. Neither case adds a kill.
        Assert.Equal(bounces == 0, shot == null);
        Wait(0.4f);
        Assert.True(shot == null);
        Assert.Equal(bounces == 0, turret.gameObject.activeSelf);
        Assert.Equal(0, Data.kills);
    }

    [Theory]
    [InlineData("sword")]
    [InlineData("gun")]
    public void HeroWeaponsKillATurretAndCountAKill(string weapon)
    {
        PlayerController p = Play();
        GameObject turret = At("turret", 1.1f, 14.5f);
        if (weapon == "sword") Buffs(p).AddSwordBuff();
        else Buffs(p).AddGunBuff();
        // One unit above the turret for a second, either weapon destroys it and counts one kill.
        Put(p, 1.1f, 15.5f, 1);
        Assert.False(turret.activeSelf);
        Assert.Equal(1, Data.kills);
        Assert.False(p.dying);
    }

    [Fact]
    public void AimGoesToTheClosestTurretOrEnemyCritter()
    {
        PlayerController p = Play();
        GameObject turret = At("turret", 1.1f, 14.5f);
        GameObject critter = new GameObject("critter");
        critter.AddComponent<CircleCollider2D>().isTrigger = true;
        CritterController c = critter.AddComponent<CritterController>();
        critter.transform.position = new Vector3(-1, 12, 0);
        Put(p, -1, 8);
        Put(p, -1, 13);
        // With the player at (-1, 13), a critter not flagged as an enemy is ignored, so the turret
        // at (1.1, 14.5), about 2.6 away, is closest. Once flagged, the critter 1 away wins. Moved
        // to (-1, 9), 4 away, it loses to the turret again.
        Assert.Same(turret, p.farProximityDetector.GetClosestEnemy());
        c.isEnemy = true;
        Assert.Same(critter, p.farProximityDetector.GetClosestEnemy());
        critter.transform.position = new Vector3(-1, 9, 0);
        Wait(0.1f);
        Assert.Same(turret, p.farProximityDetector.GetClosestEnemy());
    }

    [Fact]
    public void TeleportMovesToItsPairWithoutJumpingBack()
    {
        PlayerController p = Play("room5");
        // Stepping on the teleport at (0, 34.5) lands the player on its pair at (1.8, 38).
        // Standing there does not send it back, but stepping off to y 37 and on again does.
        Put(p, 0, 34.5f, 0.5f);
        Assert.True(Vector2.Distance(new Vector2(1.8f, 38), p.transform.position) < 0.1f);
        Put(p, 1.8f, 37);
        Put(p, 1.8f, 38, 0.5f);
        Assert.True(Vector2.Distance(new Vector2(0, 34.5f), p.transform.position) < 0.1f);
    }

    [Fact]
    public void BounceCirclePushesAwayFromItsCentre()
    {
        PlayerController p = Play();
        // Placed at x 1.6, within 0.2 seconds the player moves left faster than 1 unit per second
        // and ends up left of 1.5, so the circle's centre lies to its right.
        Put(p, 1.6f, 29.5f, 0.2f);
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.x < -1);
        Assert.True(p.transform.position.x < 1.5f);
    }

    [Fact]
    public void DeathSplattersItsRoomAroundTheBody()
    {
        PlayerController p = ClimbIntoRoom1(Play());
        Die(p);
        Vector2 body = p.transform.position;
        BitmapSplatterManager splatter = MainGameController.instance.splatterManager;
        // One area per room of the round, six in all.
        Assert.Equal(6, splatter.areas.Count);
        foreach (SplatterArea area in splatter.areas)
        {
            Color[] pixels = area.texture.GetPixels();
            int w = area.texture.width, count = 0;
            for (int i = 0; i < pixels.Length; i++)
            {
                if (pixels[i].a == 0) continue;
                count++;
                // Pixel i sits in column i % w and row i / w at 32 pixels per unit, offset by
                // (-3.5, -4) from the area's position, so pixel 0 lies at that corner. Every
                // painted pixel must be within 1.5 units of the body. The area holding the body
                // needs more than 100 painted pixels, and every other area none.
                Vector2 at = (Vector2)area.transform.position + new Vector2((i % w) / 32f - 3.5f, (i / w) / 32f - 4);
                Assert.True(Vector2.Distance(at, body) < 1.5f);
            }
            if (area.Contains(body)) Assert.True(count > 100);
            else Assert.Equal(0, count);
        }
    }

    [Fact]
    public void SplatterAreasFollowTheRoomsCreatedAndRemoved()
    {
        PlayerController p = Play();
        BitmapSplatterManager splatter = MainGameController.instance.splatterManager;
        // The start room's area is the one at y 4. Climbing for up to 10 seconds until it is
        // destroyed, then one frame more, leaves 10 areas, exactly those of the remaining rooms.
        SplatterArea first = splatter.areas.Single(a => a.transform.position.y == 4);
        Assert.Equal(6, splatter.areas.Count);
        Axis("Vertical", 1);
        RunUntil(() => first == null, 10);
        Wait(0.1f);
        var rooms = Object.FindObjectsOfType<LevelPartController>().Select(r => r.GetComponentInChildren<SplatterArea>());
        Assert.Equal(10, splatter.areas.Count);
        Assert.Equal(rooms.ToHashSet(), splatter.areas.ToHashSet());
    }

    [Fact]
    public void PoolPreloadFillsItsPoolOnLoad()
    {
        Load();
        // kv.Key is a GameObject used as a bool, so this takes the single pool whose key converts
        // to true. Loading must leave 10 inactive Bullet copies in it.
        var pool = SimplePool.pools.Single(kv => kv.Key);
        Assert.Equal("Bullet", pool.Key.name);
        Assert.Equal(10, pool.Value.Count);
        Assert.All(pool.Value, copy => Assert.False(copy.activeSelf));
    }

    /// An ad not ready at the death, not ready at the click, skipped or failed: the results come.
    [Theory]
    [InlineData(false, true, ShowResult.Finished)]
    [InlineData(true, false, ShowResult.Finished)]
    [InlineData(true, true, ShowResult.Skipped)]
    [InlineData(true, true, ShowResult.Failed)]
    public void NoWatchedAdNoRevive(bool readyAtDeath, bool readyAtClick, ShowResult result)
    {
        PlayerController p = Play();
        // If no ad is ready at the death, the results come straight after Die without any click.
        // Otherwise the readiness at the click and the ad's result decide, and each of the three
        // failures leaves the player dead with the results showing.
        Advertisement.ready = readyAtDeath;
        Advertisement.result = result;
        Die(p);
        if (readyAtDeath)
        {
            Advertisement.ready = readyAtClick;
            Click("Revive.Revive");
        }
        Assert.Null(Active("Revive"));
        Assert.NotNull(Active("Results"));
        Assert.False(p.alive);
    }

    [Fact]
    public void ReviveOnlyWhileAdsAreLeftInTheRound()
    {
        // The first round uses one revive. The second death is then left 9.1 seconds, past the
        // revive timer, before Restart. After the restart, three revives in a row succeed and the
        // fourth death goes straight to the results. The 3.1-second waits let each revive's shield
        // run out so the next Die can kill.
        PlayerController p = Play();
        Die(p);
        Click("Revive.Revive");
        Wait(3.1f);
        Die(p);
        Wait(9.1f);
        Click("Results.Restart");
        p = Player;
        for (int i = 0; i < 3; i++)
        {
            Die(p);
            Click("Revive.Revive");
            Assert.True(p.alive);
            Wait(3.1f);
        }
        Die(p);
        Assert.Null(Active("Revive"));
        Assert.NotNull(Active("Results"));
    }
}
