// Fighting, getting hurt, dying and coming back; the menu start and skipping a cutscene, through input lines.
using System.Linq;
using Magink;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Fails with an exception if no object has that name.
    /// </summary>
    static CanvasGroup Group(string name) => GameObject.Find(name).GetComponent<CanvasGroup>();

    /// <summary>
    /// The HP bar's x scale: 1 at full hp and 0.7 at 70 hp, as the asserts below expect.
    /// </summary>
    static float BarWidth => Object.FindObjectOfType<HPBarControll>().transform.localScale.x;

    [Fact]
    public void StartClickFadesPlaysTheMovieOnceAndLoadsTheTutorial()
    {
        Scene.Load(0);
        int movies = 0;
        // Each log line naming Opening.mp4 counts as one play. The finally restores the console
        // logger even when an assert throws, so later logs do not feed this local.
        StandIn.OnLog = s => movies += s.Contains("Opening.mp4") ? 1 : 0;
        try
        {
            // Two clicks on start check that the movie plays once. At 0.5 s the fade is partway
            // (alpha 0.3 to 0.9) and scene 0 is still active.
            Scene.Do("click start", "click start", "wait 0.5");
            Assert.InRange(GameObject.Find("FadeBlack").GetComponent<Image>().color.a, 0.3f, 0.9f);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Scene.Do("wait 0.6");
        }
        finally
        {
            StandIn.OnLog = System.Console.WriteLine;
        }
        // 1.1 s after the click, scene 1 is loaded with its tutorial.
        Assert.Equal(1, movies);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Object.FindObjectOfType<TutorialController>());
    }

    [Fact]
    public void SkipButtonWorksOnlyWhileTheIntroRunsAndSkipsToTheFight()
    {
        Scene.Load(3);
        PlayerController player = Scene.Player;
        CanvasGroup skip = Group("SkipGroup");
        // Clicked before the intro runs, skip does nothing, and the player stays at y 0.
        Scene.Do("click skip", "wait 0.5");
        Assert.Equal(0, player.transform.position.y, 1);

        // Walking right for 1.4 s starts the intro; 1.5 s later the skip group is shown and
        // clickable.
        Scene.Do("key D down", "wait 1.4", "key D up", "wait 1.5");
        Assert.True(skip.blocksRaycasts);
        Assert.Equal(1, skip.alpha, 1);
        // Within 2.2 s, the skip puts the player in the fight at (-13.06, -28.84), hides itself
        // and shows the HP bar.
        Scene.Do("click skip", "wait 2.2");
        Assert.False(skip.blocksRaycasts);
        Assert.Equal(-13.06f, player.transform.position.x, 1);
        Assert.Equal(-28.84f, player.transform.position.y, 1);
        Assert.True(Group("HPBarGroup").blocksRaycasts);
        Assert.Equal(1, Group("HPBarGroup").alpha, 1);

        // Hidden again: this click must not restart the skip, so the boss's attack lands in time.
        Scene.Do("click skip", "wait 4");
        Assert.True(player.hp < 80);
    }

    [Fact]
    public void FireballsHitASailorUntilItDiesAndAnotherComesInItsPlace()
    {
        Scene.Load(2);
        // Plays the opening, enters the start zone, skips to the fight, then walks right 4.2 s and
        // up 0.4 s to the spot where the fireball drag below starts.
        Scene.Do("wait 5", "key D down", "wait 1.2", "key D up", "wait 1", "click skip", "wait 2.5",
            "key D down", "wait 4.2", "key D up", "key W down", "wait 0.4", "key W up", "wait 0.2");
        GameObject sailor = GameObject.FindGameObjectsWithTag("Enemy")
            .First(e => e.GetComponent<SailorSwordAI>() != null && e.transform.position.y > 0);
        EnemyController enemy = sailor.GetComponent<EnemyController>();
        // Press, drag and release end at the same point: a fireball to the right from (3, 1).
        string[] fireball = { "press cast 3 1", "drag cast 5 1", "release cast 5 1" };

        Scene.Do(fireball);
        Scene.Do("wait 1.2");
        // After one fireball the sailor has 20 hp and the number reads 10, so it started at 30 and
        // the third fireball kills it.
        Assert.Equal(20, enemy.hp);
        Assert.Equal(CharacterState.Hurt, enemy.state);
        Assert.True(sailor.transform.position.x > 6.3f);
        // Single fails unless exactly one Text sits under an object whose name starts with Number;
        // the sailor is also pushed right past x 6.3.
        Text number = Object.FindObjectsOfType<Text>().Single(t => t.transform.parent.name.StartsWith("Number"));
        Assert.Equal("10", number.text);
        Assert.True(Vector3.Distance(number.transform.position, sailor.transform.position) < 0.5f);
        Scene.Do("wait 0.3");
        Assert.Equal(CharacterState.Idle, enemy.state);

        Scene.Do(fireball);
        Scene.Do("wait 1.5");
        Scene.Do(fireball);
        Scene.Do("wait 1.5");
        Assert.Equal(CharacterState.Death, enemy.state);
        // The dead sailor stays in Death, and a SailorSword(Clone) takes its place within 5 s.
        Scene.Do("wait 5");
        Assert.Equal(CharacterState.Death, enemy.state);
        Assert.NotNull(GameObject.Find("SailorSword(Clone)"));
    }

    [Fact]
    public void ASailorsSlashHurtsAndPushesThePlayer()
    {
        Scene.Load(2);
        // The same route, but walking right for 6.5 s into a sword sailor's reach; the slash must
        // cost hp and push the player below y -0.3.
        Scene.Do("wait 5", "key D down", "wait 1.2", "key D up", "wait 1", "click skip", "wait 2.5",
            "key D down", "wait 6.5", "key D up", "wait 0.3");
        Assert.True(Scene.Player.hp < 100);
        Assert.True(Scene.Player.transform.position.y < -0.3f);
    }

    [Fact]
    public void GetHurtSkipsSuperArmourHurtAndInvincibleAndOtherwiseHurtsAndPushes()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        Vector3 start = player.transform.position;

        // Under super armour GetHurt still returns true, yet hp stays 100 and no push moves the
        // player in 0.2 s.
        player.StartSuperArmour();
        Assert.True(player.GetHurt(30, Vector3.right));
        StandIn.Run(0.2f);
        Assert.Equal(100, player.hp);
        Assert.Equal(start.x, player.transform.position.x, 2);
        player.EndSuperArmour();

        // A normal hit returns true and sets Hurt; a second call while in Hurt returns false and
        // takes nothing.
        Assert.True(player.GetHurt(30, Vector3.right));
        Assert.Equal(CharacterState.Hurt, player.playerState);
        Assert.False(player.GetHurt(30, Vector3.right));
        // One step after the hit, the bar is between 0.71 and 0.99, on its way down.
        StandIn.Step();
        Assert.InRange(BarWidth, 0.71f, 0.99f);

        // The Get Hurt clip ends in Idle with a short invincibility.
        StandIn.Run(0.3f);
        Assert.Equal(CharacterState.Idle, player.playerState);
        // 0.3 s later the push has moved the player over 0.1 to the right and the bar is at 0.7
        // for 70 hp; a hit in the invincibility window is refused.
        Assert.True(player.transform.position.x > start.x + 0.1f);
        Assert.Equal(0.7f, BarWidth, 2);
        Assert.False(player.GetHurt(30, Vector3.right));
        Assert.Equal(70, player.hp);

        // After 0.6 s more the invincibility is over, and 30 more damage lands: 70 - 30 = 40.
        StandIn.Run(0.6f);
        Assert.True(player.GetHurt(30, Vector3.right));
        Assert.Equal(40, player.hp);
    }

    [Fact]
    public void AKillingBlowHidesTheHudAndFiveSecondsLaterThePlayerPlaysOnFromTheStart()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // A fire cast first, so that a fireMP below max shows the respawn refilling it.
        Scene.Do("wait 1", "click fire", "press cast 0 -1", "drag cast 2 -1", "release cast 2 -1", "wait 0.5");
        Assert.True(player.fireMP < player.maxMP);

        // A blow with a body and a box, 150 damage and a push to the left, far above the 100 hp.
        GameObject blow = Common.Obj("Blow", null, player.transform.position);
        Common.Body(blow);
        Common.Box(blow, new Vector2(0.3f, 0.3f), true);
        Common.Add<AttackPlayer>(blow, ("damage", 150f), ("kbDir", Vector3.left));
        StandIn.Run(0.1f);
        // Removed after 0.1 s, long before the respawn puts the player back.
        Object.Destroy(blow);
        // 1.5 s later the player is dead, its collider off and the HUD hidden.
        Scene.Do("wait 1.5");
        Assert.Equal(CharacterState.Death, player.playerState);
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0, Group("HPBarGroup").alpha, 2);
        Assert.False(Group("InkBottleGroup").blocksRaycasts);

        // 5.5 s after the blow, the player is back at the start x, Idle, with collider, full mana,
        // HUD and full bar.
        Scene.Do("wait 4");
        Assert.Equal(GameManager.getInstance().playerStartPoint.x, player.transform.position.x, 1);
        Assert.Equal(CharacterState.Idle, player.playerState);
        Assert.True(player.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(player.maxMP, player.fireMP);
        Assert.Equal(1, Group("HPBarGroup").alpha, 2);
        Assert.True(Group("InkBottleGroup").blocksRaycasts);
        Assert.Equal(1, BarWidth, 2);

        float x = player.transform.position.x;
        // Input works again: 0.5 s of D moves the player over 0.5 units, and hp is back at maxHP.
        Scene.Do("key D down", "wait 0.5", "key D up");
        Assert.True(player.transform.position.x > x + 0.5f);
        Assert.Equal(player.maxHP, player.hp);
    }
}
