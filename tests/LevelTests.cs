// Level 2 (the water boss) and level 3 (the boss shadows) played through the scenes of examples/Play.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Reads the current state of animator layer 0.
    /// </summary>
    static bool In(Component c, string clip) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(clip);

    [Fact]
    public void Level2IntroRaisesTheShieldThenTheBossLoopReachesEachAttack()
    {
        Scene.Load(3);
        PlayerController player = Scene.Player;
        // Walking right for 1.5 s starts the intro. 24.5 s later the player has fallen below y
        // -28, the shield is up and the boss music plays.
        Scene.Do("key D down", "wait 1.5", "key D up", "wait 24.5");
        Assert.True(player.transform.position.y < -28);
        Assert.NotNull(player.iceShielding);
        Assert.Equal("Level2Boss", Level2Manager.getInstance().myAudioSource.clip.name);

        // The loop's first shot breaks Column1 (left standing by the intro), the second meets the shield:
        // 15 + floor((110 - 100) * 0.3) = 18.
        Scene.Do("wait 4.1");
        Assert.Equal(82, player.hp);
        // iceMP reads -3 after the shielded shot: it can go below zero.
        Assert.Equal(-3, player.iceMP);

        Boss2AI boss = Object.FindObjectOfType<Boss2AI>();
        var seen = new HashSet<string>();
        // Steps one frame at a time, up to 1600, until all eight are seen: five boss clips, a
        // boiling bubble, an attacking sword frog and a respawning column. The column counts only
        // once a Dash has been seen.
        for (int i = 0; i < 1600 && seen.Count < 8; i++)
        {
            StandIn.Step();
            seen.UnionWith(new[] { "Shoot", "IntoWater", "Move", "Back", "Dash" }.Where(s => In(boss, s)));
            if (Object.FindObjectsOfType<BubbleManager>().Any(b => In(b, "Boil")))
            {
                seen.Add("Boil");
            }
            if (Object.FindObjectsOfType<SwordForgAI>().Any(f => In(f, "Attack")))
            {
                seen.Add("Frog");
            }
            if (seen.Contains("Dash") && Object.FindObjectsOfType<Column>().Any(c => In(c, "Respawn1") || In(c, "Respawn2")))
            {
                seen.Add("Columns");
            }
        }
        Assert.Equal(8, seen.Count);
    }

    [Fact]
    public void Level2SkipThenKillingTheBossLoadsLevel3()
    {
        Scene.Load(3);
        PlayerController player = Scene.Player;
        // Skip after 1 s of the intro; 2 s later the player is in the fight at x -13.06 with 80
        // hp.
        Scene.Do("key D down", "wait 1.5", "key D up", "wait 1", "click skip", "wait 2");
        Assert.Equal(-13.06f, player.transform.position.x, 1);
        Assert.Equal(80, player.hp);
        // The same column as the intro's beam breaks (the director's), the others standing.
        Assert.All(Object.FindObjectsOfType<Column>(), c => Assert.Equal(c.name == "GateColumn", In(c, "Broken")));

        // The set line drops Boss2's hp to 10, and a fire drag toward the boss finishes it. Within
        // 3 s it waits to die and the camera is at x -10.06; 5 s later scene 4 is active.
        Scene.Do("set Boss2 EnemyController.hp 10", "click fire", "press cast -13 -28.8", "drag cast -11 -28.7",
            "release cast -9 -28.6", "wait 3");
        Assert.True(In(Object.FindObjectOfType<Boss2AI>(), "WaitToDeath"));
        Assert.Equal(-10.06f, Camera.main.transform.position.x, 1);
        Scene.Do("wait 5");
        Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
    }

    // Two columns, one in the way of each ray (upper at y -28.4, lower at -28.8), at the x given; the player behind them.
    [Theory]
    [InlineData(-20f, -20f, -1)]
    [InlineData(-10f, -11f, 0)]
    [InlineData(-11f, -10f, 1)]
    public void HydroPumpStopsAtTheNearerRaysColumnAndBreaksIt(float topX, float downX, int broken)
    {
        // The player at x -14 stands in the pump's path. Row one puts both columns at -20, behind
        // the player: the beam reaches length 9 and hits the player for 100. The other rows put
        // one column at -10 and the other at -11; the one at -10 breaks in both, and the length is
        // 2.6.
        Scene.Load(3);
        PlayerController player = Scene.Player;
        player.transform.position = new Vector3(-14, -28.6f, 0);
        var cols = new[] { GameObject.Find("Column0"), GameObject.Find("Column1") };
        cols[0].transform.position = new Vector3(topX, -28.3f, 0);
        cols[1].transform.position = new Vector3(downX, -28.9f, 0);
        foreach (var c in cols)
        {
            // Both colliders are turned on, since a broken column's is off (as the last loop
            // checks) and the scene may leave one that way.
            c.GetComponent<BoxCollider2D>().enabled = true;
        }

        Object.FindObjectOfType<Boss2AI>().ShootHydroPump();
        StandIn.Run(0.5f);
        // The end sits at a negative local x, so its negation is the beam's length.
        float length = -Object.FindObjectOfType<HydroPump>().end.transform.localPosition.x;
        Assert.Equal(broken < 0 ? 9 : 2.6f, length, 0);
        Assert.Equal(broken < 0 ? player.maxHP - 100 : player.maxHP, player.hp);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(i != broken, cols[i].GetComponent<BoxCollider2D>().enabled);
        }
    }

    [Fact]
    public void Level3ShadowsGoOutOneByOneHurtThePlayerComeBackAndGoAgain()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        // The set line starts the shadows, and outside counts those above y -40: one at 1.7 s, all
        // five with the player hurt at 3.3 s, none at 4.8 s, and one again at 5.7 s.
        Scene.Do("set Boss3 Boss3AI.sw true", "wait 1.7");
        BossShadow[] shadows = Object.FindObjectsOfType<BossShadow>();
        System.Func<int> outside = () => shadows.Count(s => s.transform.position.y > -40);
        Assert.Equal(5, shadows.Length);
        Assert.Equal(1, outside());
        Scene.Do("wait 1.6");
        Assert.Equal(5, outside());
        Assert.True(player.hp < player.maxHP);
        Scene.Do("wait 1.5");
        Assert.Equal(0, outside());
        Scene.Do("wait 0.9");
        Assert.Equal(1, outside());
    }

    [Fact]
    public void Boss2SwitchStartsTheAttackLoopOnce()
    {
        Scene.Load(3);
        Boss2AI boss = Object.FindObjectOfType<Boss2AI>();
        // After 2.5 s the switch reads false again and the boss is in Shoot: the switch is spent
        // when the loop starts.
        Scene.Do("set Boss2 Boss2AI.sw true", "wait 2.5");
        Assert.False(boss.sw);
        Assert.True(In(boss, "Shoot"));
    }
}
