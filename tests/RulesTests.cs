// The rules the missing classes hold, driven through the scenes of examples/Play.
using Magink;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RulesTests
{
    static EnemyController Enemy(string name, Vector3 pos, float hp, string tag = "Enemy")
    {
        return Common.Enemy(name, pos, hp, tag).GetComponent<EnemyController>();
    }

    [Fact]
    public void AttackEnemySkipsHurtAndDeadTargetsKillsAtZeroAndHitsOnlyEnemiesAndBosses()
    {
        Scene.Load(4);
        EnemyController enemy = Enemy("Dummy", new Vector3(3, -1, 0), 20);
        EnemyController crate = Enemy("Crate", new Vector3(-3, -1, 0), 20, "Untagged");
        AttackEnemy spell = Common.Add<AttackEnemy>(Common.Obj("Spell"), ("damage", 15f));
        Collider2D target = enemy.GetComponent<Collider2D>();

        Assert.False(spell.Attack(crate.GetComponent<Collider2D>(), SkillType.fire));
        Assert.Equal(20, crate.hp);
        Assert.True(spell.Attack(target, SkillType.fire));
        Assert.Equal(CharacterState.Hurt, enemy.state);
        Assert.False(spell.Attack(target, SkillType.fire));
        Assert.Equal(5, enemy.hp);

        StandIn.Run(1);
        Assert.Equal(CharacterState.Idle, enemy.state);
        Assert.True(spell.Attack(target, SkillType.fire));
        Assert.Equal(CharacterState.Death, enemy.state);
        Assert.False(spell.Attack(target, SkillType.fire));
        Assert.Equal(-10, enemy.hp);
    }

    [Fact]
    public void AttackPlayerGivesTheHitToTheIceShieldBeforeThePlayer()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        Vector3 at = player.transform.position;
        Scene.Do("click ice", $"press cast {at.x} {at.y}", $"release cast {at.x} {at.y}", "wait 1");
        Assert.NotNull(player.iceShielding);
        float iceMP = player.iceMP;

        // A blow coming from the right meets the shield, which stands round the player.
        GameObject blow = Common.Obj("Blow", null, at + new Vector3(0.6f, 0, 0));
        Common.Body(blow);
        Common.Box(blow, new Vector2(0.3f, 0.3f), true);
        Common.Add<AttackPlayer>(blow, ("damage", 20f), ("kbDir", Vector3.right));
        StandIn.Run(0.1f);

        Assert.True(player.iceMP < iceMP);
        Assert.Equal(player.maxHP, player.hp);
        Assert.NotEqual(CharacterState.Hurt, player.playerState);
    }

    [Fact]
    public void GameOverPutsTheDeadPlayerBackAtTheStartWithFullHpAndItsCollider()
    {
        Scene.Load(3);
        PlayerController player = Scene.Player;
        Vector3 start = GameManager.getInstance().playerStartPoint;
        player.transform.position = start + new Vector3(2, 1, 0);
        player.GetHurt(player.hp + 1, Vector3.right);
        Assert.Equal(CharacterState.Death, player.playerState);
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);

        StandIn.Run(5.5f);
        Assert.Equal(start.x, player.transform.position.x, 1);
        Assert.Equal(start.y, player.transform.position.y, 1);
        Assert.Equal(player.maxHP, player.hp);
        Assert.Equal(CharacterState.Idle, player.playerState);
        Assert.True(player.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void DirectorPlaysAndSkipsTheCurrentCutscene()
    {
        Scene.Load(3);
        PlayerController player = Scene.Player;
        Director.getInstance().PlayCurrentAnimation();
        StandIn.Run(1);
        Assert.True(player.transform.position.y > -20);
        Director.getInstance().SkipCurrentAnimation();
        StandIn.Run(3);
        Assert.Equal(-28.84f, player.transform.position.y, 1);
        Assert.Equal(SkillType.ice, player.skillType);
    }

    [Fact]
    public void HandwritingCastsTheUltimateOfTheSignDrawnAndNothingForAScribble()
    {
        Scene.Load(4);
        PlayerController player = Scene.Player;
        HandwritingContorler panel = Object.FindObjectOfType<HandwritingContorler>();

        panel.start_drawing();
        Scene.Do("draw 900 600 1100 560 1000 700 1000 400 900 500");
        Assert.False(panel.startDrawing);
        Assert.False(player.ultra);

        panel.start_drawing();
        Scene.Do("draw 800 700 1000 700 1200 700 1100 600 1000 500 900 400 800 300 1000 300 1200 300");
        Assert.True(player.ultra);
        Assert.Equal(SkillType.lightning, player.ultraSkillType);
    }

    [Fact]
    public void AStarGoesRoundAnObstacle()
    {
        Scene.Load(4);
        GameObject walker = Common.Obj("Walker", null, new Vector3(-3, 0, 0));
        GameObject target = Common.Obj("Target", null, new Vector3(3, 0, 0));
        Common.Box(Common.Obj("Wall", null, Vector3.zero), new Vector2(1, 4), false);
        AStar path = walker.AddComponent<AStar>();
        path.SetTarget(target);

        bool crossedWall = false;
        for (int i = 0; i < 200 && Vector3.Distance(walker.transform.position, target.transform.position) > 0.3f; i++)
        {
            StandIn.Step();
            walker.transform.position = Vector3.MoveTowards(walker.transform.position, path.GetNextPos(), 0.1f);
            Vector3 p = walker.transform.position;
            crossedWall |= Mathf.Abs(p.x) < 0.5f && Mathf.Abs(p.y) < 2;
        }
        Assert.True(Vector3.Distance(walker.transform.position, target.transform.position) <= 0.3f);
        Assert.False(crossedWall);
    }
}
