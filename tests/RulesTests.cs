// The rules the missing classes hold, driven through the scenes of examples/Play.
using Magink;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// The tag defaults to "Enemy". Any other tag makes an object that the spell must leave alone.
    /// </summary>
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

        // The crate is tagged "Untagged", so the attack must report false and leave its 20 hp
        // unchanged.
        Assert.False(spell.Attack(crate.GetComponent<Collider2D>(), SkillType.fire));
        Assert.Equal(20, crate.hp);
        // 20 - 15 leaves 5 and puts the dummy into Hurt. A second hit while it is Hurt must report
        // false and do no damage.
        Assert.True(spell.Attack(target, SkillType.fire));
        Assert.Equal(CharacterState.Hurt, enemy.state);
        Assert.False(spell.Attack(target, SkillType.fire));
        Assert.Equal(5, enemy.hp);

        // After a second the dummy is Idle again. The next hit takes it from 5 to -10 and into
        // Death, and a dead target must refuse any further hits.
        StandIn.Run(1);
        Assert.Equal(CharacterState.Idle, enemy.state);
        Assert.True(spell.Attack(target, SkillType.fire));
        Assert.Equal(CharacterState.Death, enemy.state);
        Assert.False(spell.Attack(target, SkillType.fire));
        Assert.Equal(-10, enemy.hp);
    }

    [Fact]
    public void AStarGoesRoundAnObstacle()
    {
        Scene.Load(4);
        GameObject walker = Common.Obj("Walker", null, new Vector3(-3, 0, 0));
        GameObject target = Common.Obj("Target", null, new Vector3(3, 0, 0));
        // The wall is 1 wide and 4 tall at the origin, so it spans |x| < 0.5 and |y| < 2. This is
        // the same box that crossedWall tests against.
        Common.Box(Common.Obj("Wall", null, Vector3.zero), new Vector2(1, 4), false);
        AStar path = walker.AddComponent<AStar>();
        path.SetTarget(target);

        bool crossedWall = false;
        // The straight path is 6 units, which takes 60 steps of 0.1. The cap of 200 steps leaves
        // room for a detour round the wall.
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
