// Casting by drag, hold and tap on the cast area, driven through the scenes of examples/Play.
using System.Linq;
using Magink;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads scene 4 anew and drives it through Scene.Do input lines, so no state carries
/// between tests; the points given to the cast area are world coordinates.
/// </summary>
public class CastTests
{
    /// <summary>
    /// Builds an enemy at z 0 with the given hp, 100 by default, and returns its EnemyController,
    /// whose hp and state the asserts read.
    /// </summary>
    static EnemyController Foe(float x, float y, float hp = 100) =>
        Common.Enemy("Foe", new Vector3(x, y, 0), hp).GetComponent<EnemyController>();

    /// <summary>
    /// The release comes at the drag's end point, so press and release points differ.
    /// </summary>
    static void Drag(string from, string to) => Scene.Do("press cast " + from, "drag cast " + to, "release cast " + to);

    /// <summary>
    /// Press and release at one point with no drag between; the tests use this for the ice shield
    /// toggle and the lightning flash.
    /// </summary>
    static void Tap(string at) => Scene.Do("press cast " + at, "release cast " + at);

    /// <summary>
    /// Reads animator layer 0 of the first object found by that name; if none exists, the
    /// GetComponent call fails the test rather than returning false.
    /// </summary>
    static bool Exploding(string name) => GameObject.Find(name).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Explode");

    [Fact]
    public void DragChainsAtMostFiveBoltsThrowsAFireballAndATornado()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // The player stands at (-4, -2), so every drag here starts on the player.
        player.transform.position = new Vector3(-4, -2, 0);

        // No enemy in reach: the first bolt still lays its line ahead and fades.
        Scene.Do("click lightning");
        // Lightning dragged 3 units right; the line must hold more than two points and end near
        // the drag end at x -1, anywhere from -1.5 to 0.
        Drag("-4 -2", "-1 -2");
        Scene.Do("wait 0.6");
        LineRenderer line = GameObject.Find("LightningBoltFirst(Clone)").GetComponent<LineRenderer>();
        Assert.True(line.positionCount > 2);
        Assert.InRange(line.GetPosition(line.positionCount - 1).x, -1.5f, 0f);
        Scene.Do("wait 0.5");
        // 1.1 s after the drag, the start alpha is under 0.5 and the player is back to Idle.
        Assert.True(line.startColor.a < 0.5f);
        Assert.Equal(CharacterState.Idle, player.playerState);

        // Six enemies in a row: the chain stops after five bolts of 12.
        EnemyController up = Foe(-4, 1.5f), left = Foe(-5.5f, -2);
        EnemyController[] row = Enumerable.Range(0, 6).Select(i => Foe(-2.5f + i, -2)).ToArray();
        Scene.Do("wait 1");
        Drag("-4 -2", "-1 -2");
        Scene.Do("wait 1.5");
        // Each foe starts at 100, so this sums the damage the whole row took.
        Assert.Equal(60, row.Sum(e => 100 - e.hp));
        // 200 means up and left took nothing: the bolts kept to the row the drag pointed along.
        Assert.Equal(200, up.hp + left.hp);

        Scene.Do("click fire");
        // Fire dragged straight up from the player toward up at (-4, 1.5); one fireball costs up
        // 10 hp, and the damage number shown reads 10.
        Drag("-4 -2", "-4 0");
        Scene.Do("wait 0.9");
        Assert.Equal(90, up.hp);
        Assert.True(Exploding("Fireball(Clone)"));
        Assert.Contains("number 10", Host.Show());

        // The tornado runs over the enemy: hurt once per Hurt state, not on every step it overlaps.
        Scene.Do("wait 1", "click ice");
        // Ice dragged one unit left, toward left at (-5.5, -2).
        Drag("-4 -2", "-5 -2");
        Scene.Do("wait 3");
        // A total of 6 to 12 damage is accepted; by 3 s the tornado is gone and the player is
        // Idle.
        Assert.InRange(left.hp, 88, 94);
        Assert.Null(GameObject.Find("Icetornado(Clone)"));
        Assert.Equal(CharacterState.Idle, player.playerState);
    }

    [Fact]
    public void HoldChargesALavaBallThatGrowsThenPassesThroughTheWeakAndExplodesOnTheStrong()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // weak, with only 20 hp, stands two units before strong at the same height.
        EnemyController weak = Foe(2.5f, 0.3f, 20);
        EnemyController strong = Foe(4.5f, 0.3f);
        // Holding the press without moving starts a charge. At 0.4 s the ball exists 1.3 above the
        // player at scale 0.6; it reaches 0.8 at 1.35 s and 1 at 1.85 s, each compared to one
        // decimal.
        Scene.Do("press cast 0 -1", "wait 0.4");
        Transform ball = player.chargingLavaBall.transform;
        Assert.Equal(player.transform.position.y + 1.3f, ball.position.y, 2);
        Assert.Equal(0.6f, ball.localScale.x, 1);
        Scene.Do("wait 0.95");
        Assert.Equal(0.8f, ball.localScale.x, 1);
        Scene.Do("wait 0.5");
        Assert.Equal(1f, ball.localScale.x, 1);

        // Drag and release after the full charge fire the ball; within 0.1 s fireMP drops from 100
        // to 70.
        Scene.Do("drag cast 1 -1", "release cast 2 -1", "wait 0.1");
        Assert.Equal(70, player.fireMP, 0);
        Scene.Do("wait 0.7");
        // Damage 30 (the ceiling of scale 1 times maxDamage 30) kills the weak one and flies on.
        Assert.Equal(CharacterState.Death, weak.state);
        Scene.Do("wait 0.5");
        Assert.True(ball.GetComponent<LavaBall>().isExplosion);
        Assert.True(Exploding("Lavaball(Clone)"));
        // The blast meets the strong one afresh: damage + 10, once.
        Scene.Do("wait 0.5");
        Assert.Equal(100 - (30 + 10), strong.hp);
        Assert.Equal(CharacterState.Idle, player.playerState);
    }

    [Fact]
    public void LavaBallEarlyReleaseDiscardsReleaseOnThePressPointCancelsAndNoManaCastsNothing()
    {
        // No element is clicked here or in the test above, yet the charge draws on fireMP.
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // Released after only 0.5 s of charge.
        Scene.Do("press cast 0 -1", "wait 0.5");
        GameObject ball = player.chargingLavaBall;
        Scene.Do("drag cast 1 -1", "release cast 2 -1", "wait 0.1");
        // Unity's overloaded == makes a destroyed object equal null while the C# reference is not,
        // hence == here rather than Assert.Null; the early release spent no mana.
        Assert.True(ball == null);
        Assert.Equal(100, player.fireMP);
        Assert.Equal(CharacterState.Idle, player.playerState);

        Scene.Do("press cast 0 -1", "wait 1.2");
        ball = player.chargingLavaBall;
        // Released back on the press point after 1.2 s: the field is cleared at once, the ball
        // shrinks below scale 0.05 within 0.5 s, and it is destroyed by 1.1 s, with no mana spent.
        Scene.Do("drag cast 1 -1", "release cast 0 -1", "wait 0.5");
        Assert.Null(player.chargingLavaBall);
        Assert.True(ball.transform.localScale.x < 0.05f);
        Assert.Equal(100, player.fireMP);
        Scene.Do("wait 0.6");
        Assert.True(ball == null);
        Assert.Equal(CharacterState.Idle, player.playerState);

        // With only 5 fireMP, holding for 1 s starts no charge.
        player.fireMP = 5;
        Scene.Do("press cast 0 -1", "wait 1");
        Assert.Null(player.chargingLavaBall);
        // Set again so the release also meets 5 mana, whatever the 1 s wait did to it.
        player.fireMP = 5;
        Scene.Do("drag cast 1 -1", "release cast 2 -1", "wait 0.3");
        Assert.Null(GameObject.Find("Fireball(Clone)"));
        Scene.Do("wait 0.3");
        Assert.Equal(CharacterState.Idle, player.playerState);
    }

    [Fact]
    public void TapTogglesTheIceShieldAndFlashesOnlyInsideTheActiveAreaWithMana()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // The foe is about 0.85 from the flash point (2.2, -1.3) and takes its 15 damage.
        EnemyController foe = Foe(3, -1);
        Scene.Do("click ice");
        // The first ice tap raises the shield for 20 iceMP; a second tap at the same point drops
        // it within 0.6 s.
        Tap("0 -1");
        Scene.Do("wait 0.5");
        Assert.NotNull(player.iceShielding);
        Assert.Equal(80, player.iceMP, 0);
        Tap("0 -1");
        Scene.Do("wait 0.6");
        Assert.True(player.iceShielding == null);

        Scene.Do("click lightning");
        // A lightning tap moves the player to the tap's x, checked to one decimal, and costs 20
        // lightningMP.
        Tap("2.2 -1.3");
        Scene.Do("wait 0.25");
        Vector3 at = player.transform.position;
        Assert.Equal(2.2f, at.x, 1);
        Assert.NotNull(GameObject.Find("FlashInk(Clone)"));
        Assert.Equal(85, foe.hp);
        // 0.25 s after the flash, the camera has not yet caught up with the player.
        Assert.NotEqual(at.x, Camera.main.transform.position.x);
        Scene.Do("wait 0.5");
        Assert.Equal(CharacterState.Idle, player.playerState);
        Assert.Equal(80, player.lightningMP, 0);

        // Outside every active area, or without the mana: the player stays.
        Tap("3 5");
        Scene.Do("wait 0.5");
        // 5 is below the 20 that one flash costs.
        player.lightningMP = 5;
        Tap("-3 -1");
        Scene.Do("wait 0.5");
        // Assert.Equal uses the struct's Equals, which compares components exactly rather than
        // with the tolerant ==, so the player must not have moved at all.
        Assert.Equal(at, player.transform.position);
        Assert.Equal(CharacterState.Idle, player.playerState);
    }

    [Fact]
    public void IceShieldTurnsAHitIntoIceMpAndHpCappedAt100AndBreaksAtNoIceMp()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // Set below 100 so that the heal from a shielded hit shows.
        player.hp = 50;
        Scene.Do("click ice");
        Tap("0 -1");
        Scene.Do("wait 0.5");

        // A blow on the player and its shield (no body of its own, as a slash): the shield takes it alone.
        GameObject Blow()
        {
            // Placed on the player and given 0.05 s to touch it; the object stays alive until the
            // caller destroys it.
            GameObject go = Common.Obj("Blow", null, player.transform.position);
            Common.Box(go, new Vector2(0.5f, 0.5f), true);
            Common.Add<AttackPlayer>(go, ("damage", 20f));
            Scene.Do("wait 0.05");
            return go;
        }
        GameObject blow = Blow();
        // From the 80 left after the tap, the 20-damage hit costs 10 iceMP and heals 4 hp, and the
        // player is not Hurt.
        Assert.Equal(70, player.iceMP, 0);
        Assert.Equal(54, player.hp);
        Assert.NotEqual(CharacterState.Hurt, player.playerState);

        Object.Destroy(blow);
        // At 99, any heal would pass 100, and hp must stop at 100.
        player.hp = 99;
        Scene.Do("wait 0.1");
        Blow();
        Assert.Equal(100, player.hp);

        // Emptying iceMP breaks the shield within 0.6 s.
        player.iceMP = 0;
        Scene.Do("wait 0.6");
        Assert.True(player.iceShielding == null);
    }
}
