// The host standing in for Unity's scene "Level3" (build index 4): the shadow boss, its BossShadow prefab and clips.
using UnityEngine;
using DG.Tweening;
using Magink;

static class Level3Scene
{
    public static void Build()
    {
        Common.LevelBase(new Vector3(0, -1, 0));
        var arena = Common.Obj("Arena");
        Common.Box(arena, new Vector2(12, 7), true);
        arena.AddComponent<ActiveArea>();

        // The boss: its attack clip's StartAttack event begins the shadow loop; BackShadow and EndShadow only animate it.
        var boss = Common.Obj("Boss3", null, new Vector3(0, 2.5f));
        boss.tag = "Boss";
        Common.Box(boss, new Vector2(1.2f, 1.6f), true);
        Common.SpriteChild(boss);
        Common.Add<EnemyController>(boss, ("hp", 2000f));
        var c = new AnimatorController("Idle");
        c.State("Idle", 0);
        c.State("Attack", 1f, "Idle").Event(0.5f, "StartAttack");
        c.State("BackShadow", 0.5f, "Idle");
        c.State("EndShadow", 0.5f, "Idle");
        c.State("Death", 0);
        c.Int("state", (int)CharacterState.Death, "Death");
        foreach (var t in new[] { "Attack", "BackShadow", "EndShadow" })
        {
            c.Trigger(t, t);
        }
        Common.Anim(boss, c);
        boss.AddComponent<Boss3AI>().bossShadow = new classBossShadow { damage = 10, count = 5, attackGap = 0.4f,
            backGap = 0.2f, poolPos = new Vector3(0, -50, 0), size = new Vector2(2.5f, 1.5f) };
        ShadowPrefab();
    }

    // Prefab/Level3/Enemy/BossShadow: placed near the player, it dashes along its fixed direction (its trigger and
    // AttackPlayer hurt only during the dash), then flies back to the boss and parks at poolPos.
    static void ShadowPrefab()
    {
        var go = Common.Prefab("BossShadow");
        Common.Box(go, new Vector2(0.6f, 0.6f), true).enabled = false;
        Common.SpriteChild(go);
        go.AddComponent<AttackPlayer>();
        Common.Obj("Trail", go.transform).AddComponent<TrailRenderer>();
        var s = go.AddComponent<BossShadow>();
        (s.distance, s.duration, s.ease) = (6f, 0.4f, Ease.OutQuad);
        var c = new AnimatorController("Hidden");
        c.State("Hidden", 0);
        for (int i = 0; i < 3; i++)
        {
            // Three wind-up looks picked by the int "Rand".
            c.State("Attack" + i, 0.3f, "Dash");
            c.Trigger("Attack", "Attack" + i).Int("Rand", i);
        }
        c.State("Dash", 0.4f, "Wait").Event(0, g => g.GetComponent<Collider2D>().enabled = true).Event(0, "Dash");
        c.State("Wait", 0).Event(0, g => g.GetComponent<Collider2D>().enabled = false);
        c.State("Back", 0.3f, "Hidden").Event(0, g => g.GetComponent<Collider2D>().enabled = false).Event(0, "Back")
            .Event(0.3f, "BackToPool");
        // Called back while still dashing, it goes once the dash is over.
        c.Trigger("Back", "Back", "Wait");
        Common.Anim(go, c);
    }
}
