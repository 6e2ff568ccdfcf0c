// The ultimates drawn by hand (job 8), driven through level 3 of examples/Play.
using Magink;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UltimateTests
{
    /// <summary>
    /// In screen pixels: fire is a five-point zigzag, ice is a corner going right then down, and
    /// lightning is a Z.
    /// </summary>
    const string Fire = "draw 700 800 800 300 900 800 1000 300 1100 800";
    const string Ice = "draw 700 800 1200 800 1200 300";
    const string Lightning = "draw 800 700 1000 700 1200 700 1100 600 1000 500 900 400 800 300 1000 300 1200 300";

    static EnemyController Enemy(Vector3 pos) => Common.Enemy("Dummy", pos, 500).GetComponent<EnemyController>();

    /// <summary>
    /// Each element has its own background glow, named by the element's integer value in SkillType.
    /// </summary>
    static float Light(SkillType s) => Common.Ui["UltraBackGround" + (int)s].GetComponent<Image>().color.a;

    static CanvasGroup Group(string name) => Common.Ui[name].GetComponent<CanvasGroup>();

    [Fact]
    public void FireSignsExplodeOnEnemiesOnScreenUnderAStoppedTimeThenFireLocks()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        EnemyController near = Enemy(new Vector3(1.5f, -1, 0)), boss = GameObject.Find("Boss3").GetComponent<EnemyController>();
        Image panel = Common.Ui["HandwritingPanel"].GetComponent<Image>();

        // Opening the drawing panel must stop time completely and show the panel.
        Scene.Do("click ultra", "wait 1.2");
        Assert.Equal(0, Time.timeScale);
        Assert.True(panel.color.a > 0.3f);
        // A recognised fire sign must restart time and start the ultimate. It lights only the fire
        // glow and locks fire with a lock time above 990 for as long as the ultimate lasts.
        Scene.Do(Fire, "wait 1.2");
        Assert.Equal(1, Time.timeScale);
        Assert.True(player.ultra);
        Assert.True(Light(SkillType.fire) > 0.5f && Light(SkillType.ice) == 0);
        Assert.True(player.fFireMpCantUseTime > 990);
        Assert.Single(near.GetComponentsInChildren<FireSignController>());
        Assert.Empty(boss.GetComponentsInChildren<FireSignController>());  // above the screen

        Scene.Do("wait 2.5");
        // The sign on the near dummy takes 500 to 460. The boss, never marked, stays at 2000.
        Assert.Equal(460, near.hp);
        Assert.Equal(2000, boss.hp);
        Assert.False(player.ultra);
        Assert.Equal(0, panel.color.a);
        Assert.Equal(0, Light(SkillType.fire));
        // When the ultimate ends, the long lock drops to a cooldown of 25 to 30 s.
        Assert.InRange(player.fFireMpCantUseTime, 25, 30);

        // A locked sign casts nothing; another element casts again, and the player walks.
        Scene.Do("click ultra", "wait 1.2", Fire, "wait 1");
        Assert.False(player.ultra);
        // Lightning still casts and uses up mana, and D walks the player past x = 1.3.
        Scene.Do("click lightning", "press cast 1 0", "release cast 1 0", "wait 0.6", "key D down", "wait 0.5");
        Assert.True(player.lightningMP < 100);
        Assert.True(player.transform.position.x > 1.3f);
    }

    [Fact]
    public void TheIceGiantStandsStillDashesOnDashHurtsWhatItTouchesThenIceLocks()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        EnemyController enemy = Enemy(new Vector3(2.5f, -1, 0));
        // Once the ice sign is drawn, the giant takes away walking (moveSpeed 0) and lets taps
        // through the cast area.
        Scene.Do("key D down", "wait 0.1", "key D up", "wait 0.3", "click ultra", "wait 1.2", Ice, "wait 3");
        float x = player.transform.position.x;
        Assert.Equal(0, player.moveSpeed);
        Assert.False(Group("CastArea").blocksRaycasts);
        Assert.Equal(1, Light(SkillType.ice));
        Scene.Do("key D down", "wait 0.5", "key D up");
        // Holding D for half a second must leave the x where it was, to two decimals.
        Assert.Equal(x, player.transform.position.x, 2);

        // The dash must still carry the player more than two units, and touching the dummy takes
        // 500 to 470.
        Scene.Do("click dash", "wait 2");
        Assert.True(player.transform.position.x > x + 2);
        Assert.Equal(470, enemy.hp);

        // Eight seconds later everything is back: the cast area blocks taps again, ice is on its
        // 25 to 30 s cooldown, and walking speed is 2.5.
        Scene.Do("wait 8");
        Assert.True(Group("CastArea").blocksRaycasts);
        Assert.InRange(player.fIceMpCantUseTime, 25, 30);
        Assert.False(player.ultra);
        Assert.Equal(2.5f, player.moveSpeed);
        Assert.Equal(0, Light(SkillType.ice));
    }

    [Fact]
    public void LightningStrikesWhereHeldShakingTheCameraThenLightningLocks()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        EnemyController enemy = Enemy(new Vector3(1.5f, 0, 0));
        Transform cam = Camera.main.transform;
        Scene.Do("click ultra", "wait 1.2", Lightning, "wait 2");
        // The lightning ultimate slows walking to 1.2 and lets taps through the dash controls.
        Assert.Equal(1.2f, player.moveSpeed);
        Assert.False(Group("DashGroup").blocksRaycasts);

        // The cast is held on the dummy for 50 steps. The loop keeps the largest gap seen between
        // camera and player, which must exceed 0.02 to count as a shake.
        Scene.Do("press cast 1.5 0");
        float shake = 0;
        for (int i = 0; i < 50; i++)
        {
            StandIn.Step();
            shake = Mathf.Max(shake, Vector2.Distance(cam.position, player.transform.position));
        }
        Scene.Do("release cast 1.5 0");
        // At least 40 damage must land, taking 500 to 460 or below.
        Assert.True(enemy.hp <= 460);
        Assert.True(shake > 0.02f);

        Scene.Do("wait 7.5");
        Assert.Equal(2.5f, player.moveSpeed);
        Assert.True(Group("DashGroup").blocksRaycasts);
        Assert.InRange(player.fLightningMpCantUseTime, 25, 30);
        Assert.Equal(SkillType.nothing, player.ultraSkillType);
        Assert.Equal(0, Light(SkillType.lightning));
    }

    [Fact]
    public void TheRecogniserTakesFireAndIceAnySizeAndWayRoundButNotALine()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        HandwritingContorler panel = Object.FindObjectOfType<HandwritingContorler>();
        // The first stroke is a near-straight line and must cast nothing. The second is a corner a
        // fifth the size of the Ice sign. The third is a larger zigzag drawn right to left.
        // Opening the panel directly skips the ultra button.
        string[] strokes = { "draw 600 500 1400 520", "draw 1000 400 1000 600 900 600", "draw 1300 700 1100 100 900 700 700 100 500 700" };
        SkillType[] cast = { SkillType.nothing, SkillType.ice, SkillType.fire };
        for (int i = 0; i < strokes.Length; i++)
        {
            panel.start_drawing();
            Scene.Do(strokes[i]);
            Assert.Equal(cast[i], player.ultraSkillType);
        }
    }
}
