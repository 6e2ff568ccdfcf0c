// Moving, dashing and the camera (issue 4); the ink bottles and mana (issue 5), through the scenes of examples/Play.
using Magink;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoveTests
{
    /// <summary>
    /// Read fresh on every use, so each assertion sees the player's Rigidbody2D velocity as it is
    /// after the input lines run just before it.
    /// </summary>
    static Vector2 Velocity => Scene.Player.GetComponent<Rigidbody2D>().velocity;

    /// <summary>
    /// GameObject.Find returns null when no active object has that name, so a renamed or hidden UI
    /// object makes this throw instead of failing an assertion.
    /// </summary>
    static T Ui<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    [Fact]
    public void TheStickWalksAndTurnsThePlayerWithTheCameraOnItOnlyOnceTheOpeningShowsIt()
    {
        Scene.Load(2);
        PlayerController player = Scene.Player;
        Vector3 start = player.transform.position;
        // One second of full right stick straight after loading must leave the position untouched,
        // because stick input is expected to be ignored while the scene's opening plays.
        Scene.Do("stick 1 0", "wait 1");
        Assert.Equal(start, player.transform.position);

        // Centring the stick and waiting five seconds lets the opening finish. Half a second of
        // right stick should then have the speed between 80% and 100% of moveSpeed, so for a
        // moveSpeed of 2.5 that is 2.0 to 2.5.
        Scene.Do("stick 0 0", "wait 5", "stick 1 0", "wait 0.5");
        Assert.InRange(Velocity.x, 0.8f * player.moveSpeed, player.moveSpeed);
        // Facing is a mirrored scale: an x scale of -1 while walking right and 1 while walking
        // left.
        Assert.Equal(-1, player.transform.localScale.x);
        // The camera must follow the player's x to two decimal places while walking.
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x, 2);

        Scene.Do("stick -1 0", "wait 0.2");
        Assert.True(Velocity.x < 0);
        Assert.Equal(1, player.transform.localScale.x);
        Scene.Do("stick 0 0", "wait 0.1");
        // Within 0.1 s of centring the stick, the velocity must be exactly zero, so the player may
        // not glide to a stop.
        Assert.Equal(Vector2.zero, Velocity);

        // WASD drives the same stick; a shake while walking ends with the camera back on the player.
        Scene.Do("key S down", "wait 0.2");
        // Holding S alone must give a downward velocity.
        Assert.True(Velocity.y < 0);
        // The shake is started directly on the CameraController instance, while the player is
        // still walking down.
        CameraController.getInstance().Shake(0.3f, 0.5f);
        Scene.Do("wait 0.1");
        // After 0.1 s the camera must be off the player's x. After another 0.3 s it must be back
        // on both axes to three decimal places.
        Assert.NotEqual(player.transform.position.x, Camera.main.transform.position.x);
        Scene.Do("wait 0.3");
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x, 3);
        Assert.Equal(player.transform.position.y, Camera.main.transform.position.y, 3);
        // Letting go of S must stop the player just as centring the stick does.
        Scene.Do("key S up", "wait 0.1");
        Assert.Equal(Vector2.zero, Velocity);
    }

    [Fact]
    public void DashIsOneImpulseAlongTheStickWithACooldownFill()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        Image fill = Ui<Image>("CoolDown");
        // A dash with the stick centred has no direction, so nothing happens: the dash flag stays
        // false and the velocity stays zero.
        Scene.Do("click dash", "wait 0.1");
        Assert.False(player.dash);
        Assert.Equal(Vector2.zero, Velocity);

        // The stick is held up for 0.3 s before the dash. 0.04 s into the dash, the upward speed
        // must be more than three times moveSpeed and the cooldown fill must already be below
        // half.
        Scene.Do("stick 0 1", "wait 0.3", "click dash", "wait 0.04");
        float speed = Velocity.y;
        Assert.True(speed > 3 * player.moveSpeed);
        Assert.True(fill.fillAmount < 0.5f);
        // A second click during the dash must not add a new impulse. The upward speed must be
        // lower than the 0.04 s reading, so it is still falling off.
        Scene.Do("click dash", "wait 0.04");
        Assert.True(Velocity.y < speed);

        // Once dashTime has passed, the dash must be over and the fill back at 1. The stick is
        // still held up, so the velocity returns to the walking range.
        Scene.Do("wait " + player.dashTime);
        Assert.False(player.dash);
        Assert.Equal(1, fill.fillAmount);
        Assert.InRange(Velocity.y, 0.8f * player.moveSpeed, player.moveSpeed);
    }

    [Fact]
    public void TheBottlesChooseTheElementShowItsManaAndLock()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // Choosing ice must enlarge its bottle to 0.95 and leave fire at 0.7. It must also light
        // ice's two glows and keep fire's dark, and put "ice" in the skill text.
        Scene.Do("click ice", "wait 0.5");
        Assert.Equal(SkillType.ice, player.skillType);
        Assert.Equal(0.95f, Ui<Transform>("IceBottle").localScale.x, 2);
        Assert.Equal(0.7f, Ui<Transform>("FireBottle").localScale.x, 2);
        Assert.True(Ui<Image>("IceBottleLight").color.a > 0.9f && Ui<Image>("FireBottleLight").color.a < 0.1f);
        Assert.True(Ui<Image>("IceBottleSkillLight").color.a > 0.9f && Ui<Image>("FireBottleSkillLight").color.a < 0.1f);
        Assert.Equal("ice", Ui<Text>("SkillTypeText").text);

        // An ice drag spends icetornadoCost; the tap after it raises a shield.
        Scene.Do("press cast 0 -1", "release cast 2 -1", "wait 0.6");
        Assert.Equal(player.maxMP - player.icetornadoCost, player.iceMP);
        // The ink fill may sit up to 0.05 above the pool's share. With a maxMP of 100 and an iceMP
        // of 70, it must lie between 0.70 and 0.75.
        Assert.InRange(Ui<Image>("IceBottleInk").fillAmount, player.iceMP / player.maxMP, player.iceMP / player.maxMP + 0.05f);
        // A press and a release at the same point is a tap. Clicking ice again while it is already
        // chosen must keep the shield.
        Scene.Do("press cast 0 -1", "release cast 0 -1", "wait 0.5", "click ice", "wait 0.5");
        Assert.NotNull(player.iceShielding);
        Scene.Do("click fire", "wait 0.5");
        // Switching to fire must remove the shield. The == comparison uses Unity's null check,
        // which also counts a destroyed object as null.
        Assert.True(player.iceShielding == null);
        Assert.Equal(SkillType.fire, player.skillType);

        // Locked while the cant-use time runs.
        player.fIceMpCantUseTime = 0.5f;
        Scene.Do("wait 0.1", "click ice");
        // After 0.1 s, the ice button is disabled, the lock animation's "lock" flag is set, and
        // the click leaves fire chosen.
        Assert.False(Ui<Button>("IceBottle").enabled);
        Assert.True(Ui<Animator>("IceBottleLock").GetBool("lock"));
        Assert.Equal(SkillType.fire, player.skillType);
        // At 0.6 s the 0.5 s lock has run out, so the flag clears and the same click now chooses
        // ice.
        Scene.Do("wait 0.5", "click ice");
        Assert.False(Ui<Animator>("IceBottleLock").GetBool("lock"));
        Assert.Equal(SkillType.ice, player.skillType);
    }

    [Fact]
    public void TheElementInUseRecoversOnlyAfterRecoveryTimeTheOthersAlways()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // Index 2 is the element that the assertions below treat as the one in use, which is ice.
        player.ChangeSkillType(2);
        player.iceMP = player.fireMP = 50;
        // Recording an attack now starts the recovery wait for the pool in use. After 0.8 of
        // recoveryTime, ice must not have moved while fire has already grown.
        player.lastAttackTime = Time.time;
        StandIn.Run(player.recoveryTime * 0.8f);
        Assert.Equal(50, player.iceMP);
        Assert.True(player.fireMP > 50);

        // At 1.3 recoveryTimes the wait has passed, so ice must now recover too.
        StandIn.Run(player.recoveryTime * 0.5f);
        Assert.True(player.iceMP > 50);
    }

    [Fact]
    public void NoPoolRecoversOver100()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        player.iceMP = player.fireMP = player.lightningMP = 99.95f;
        // A last attack ten seconds before time zero keeps the pool in use from being held back by
        // the recovery wait.
        player.lastAttackTime = -10;
        StandIn.Run(0.5f);
        // From 99.95, half a second of recovery must stop at exactly 100 for each of the three
        // pools.
        Assert.Equal(100, player.fireMP);
        Assert.Equal(100, player.iceMP);
        Assert.Equal(100, player.lightningMP);
    }
}
