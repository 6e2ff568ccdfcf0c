// Host standing in for Unity's scene "Level2" (build index 3): the water boss arena, its prefabs and clips.
using System;
using DG.Tweening;
using Magink;
using UnityEngine;

static class Level2Scene
{
    // Battle centre: the spot SkipAnimation_1 puts the player on. The start area is round the origin.
    static readonly Vector3 C = new Vector3(-13.06f, -28.84f, 0);

    public static void Build()
    {
        Common.LevelBase(Vector3.zero);
        // Where GameOver respawns the player: in the arena, as the start zone plays the intro only once.
        var startPoint = At("PlayerStartPoint", null, C.x, C.y);
        Area("Ground", new Vector3(1, 0), new Vector2(12, 6));
        Area("WaterArea", C, new Vector2(15, 8));

        // Light clouds spawn in the box of points 0 (left, top) and 2 (right, bottom) round LightCloudGenPos, which the
        // director moves from the start zone to DeepCloudGenPos; deep clouds drift in a top band (0-1) and a bottom one (3-2).
        var lightGen = At("LightCloudGenPos", null, 3.5f, 0);
        var lightPts = Points(lightGen, "LightCloudPoint", -4, 2.5f, 0, 2.5f, 4, -2.5f);
        var deepGen = At("DeepCloudGenPos", null, C.x, C.y);
        var deepPts = Points(deepGen, "DeepCloudPoint", -9, 4, 9, 4, 9, -4, -9, -4);
        var fog = Sprite(At("WhiteFog", null, C.x, C.y), "WhiteFog", new Color(1, 1, 1, 0));
        fog.transform.localScale = new Vector3(20, 12, 1);
        var light = At("Light", null, C.x, C.y);
        var lightScript = Common.Add<LightController>(light, ("spriteLight", Sprite(light, "Light", new Color(1, 1, 1, 0))),
            ("fMinBright", 0.5f), ("fFlowSec", 1.5f));

        // Columns (layer 14) in three rows on each side of the player; broken until the intro raises them.
        var colClips = ColumnClips();
        var cols = new Column[6];
        for (int i = 0; i < 6; i++)
        {
            cols[i] = Column("Column" + i, i < 3 ? -10.6f : -17.2f, -27.5f - 1.2f * (i % 3), i % 2 == 0, colClips);
        }
        // The director's column, raised by the intro apart from the others: on the beam's line, nearest the boss, so the
        // intro's first beam breaks it as the skip does.
        var gateColumn = Column("GateColumn", -9.6f, -28.7f, true, colClips);

        // Boss points (1 under water, 2 shooting), frog points, dash points on an ellipse round the arena, camera points.
        var pts = At("BossPoints", null, C.x, C.y).transform;
        Transform right1 = Pt(pts, "RightBoss1", 6.7f, 0.24f), right2 = Pt(pts, "RightBoss2", 4.7f, 0.24f);
        Transform left1 = Pt(pts, "LeftBoss1", -7.8f, 0.24f), left2 = Pt(pts, "LeftBoss2", -5.8f, 0.24f);
        Transform frogRight = Pt(pts, "FrogRight", 1.8f, -1.6f), frogLeft = Pt(pts, "FrogLeft", -2f, 1.6f);
        var dashPoints = At("DashPoints", null, C.x, C.y).transform;
        for (int i = 0; i < 8; i++)
        {
            Pt(dashPoints, "DashPoint" + i, 6.5f * Mathf.Cos(i * Mathf.PI / 4), 3.5f * Mathf.Sin(i * Mathf.PI / 4));
        }

        var boss = Boss(right1.position);
        var b = boss.GetComponent<Boss2AI>();
        (b.rightBoss1, b.rightBoss2, b.leftBoss1, b.leftBoss2, b.dash.point) = (right1, right2, left1, left2, dashPoints);
        var particle = At("BossParticle", null, right1.position.x, right1.position.y);
        particle.AddComponent<ParticleSystem>();
        b.particle = Common.Add<ParticleFollow>(particle, ("target", boss.transform));
        b.poolBoilWater = At("BoilWaterPool", null, C.x, C.y - 20).AddComponent<ObjectPoolController>();
        BoilWater();
        Frog();

        var manager = At("Level2Manager", null, 0, 0);
        var music = manager.AddComponent<AudioSource>();
        (music.clip, music.loop) = (Common.Sound("Level2Stage", 90), true);
        var m = Common.Add<Level2Manager>(manager, ("columnsScript", cols), ("objCloudLight", Cloud("CloudLight", true)),
            ("objCloudDeep", Cloud("CloudDeep", false)), ("intNumOfCloudLight", 6), ("fMaxMoveSpeedOfLightCloud", 0.3f),
            ("intNumOfCloudDeep", 4), ("fMaxMoveSpeedOfDeepCloud", 0.4f), ("deepCloudGenPoint", deepPts),
            ("spriteWhiteFog", fog), ("playerStartPoint", startPoint.transform));
        (m.leftBoss, m.rightBoss, m.boss, m.lightCloudGenPoint, m.myAudioSource) = (frogLeft, frogRight, boss, lightPts, music);

        var zone = At("StartZone", null, 3.5f, 0);
        var zoneBox = Common.Box(zone, new Vector2(1, 4), true);
        var startZone = zone.AddComponent<ColliderControl>();
        var d = Common.Add<Level2Director>(At("Level2Director", null, 0, 0), ("lightScript", lightScript), ("Boss", boss),
            ("startZone", startZone), ("lightCloudGenPos", lightGen.transform), ("deepCloudGenPos", deepGen.transform),
            ("battleStartPoint", At("BattleStartPoint", null, C.x - 3.25f, C.y).transform), ("column", gateColumn),
            ("bossRightDieCameraPoint", Pt(pts, "BossRightDieCameraPoint", 3, 0.5f)),
            ("bossLeftDieCameraPoint", Pt(pts, "BossLeftDieCameraPoint", -4, 0.5f)),
            ("animationClip", Common.Sound("Level2Intro", 25)), ("bossBattle", Common.Sound("Level2Boss", 120)));
        // The zone's OnEnter as set in the inspector: switch the zone off and play the intro.
        startZone.OnEnter.AddListener(() =>
        {
            zoneBox.enabled = false;
            d.PlayCurrentAnimation();
        });
    }

    // The boss, under water at RightBoss1 until the intro's Appear; children: hydro pump, two ray points, dash hitbox.
    static GameObject Boss(Vector3 pos)
    {
        var boss = At("Boss2", null, pos.x, pos.y);
        boss.tag = "Boss";
        Common.Box(boss, new Vector2(1.6f, 1.2f), true);
        Sprite(boss, "Boss2", Color.white);
        Common.Add<EnemyController>(boss, ("hp", 1500f));
        Audio(boss, "HydroPump", "IntoWater", "Walk", "Dash", "BossDeath");
        var pump = At("HydroPump", boss.transform, -0.8f, 0);
        var dashBox = Common.Box(At("DashAttack", boss.transform, 0, 0), new Vector2(1.6f, 1.2f), true);
        dashBox.enabled = false;
        dashBox.gameObject.AddComponent<AttackPlayer>();

        // Under water ("Hide") its body can't be hit; death comes from the director's "Death" trigger, not from "state".
        Action<GameObject, bool> body = (g, on) => (g.GetComponent<BoxCollider2D>().enabled, dashBox.enabled) = (on, false);
        var c = new AnimatorController("Hide");
        c.State("Hide", 0).Event(0, g => body(g, false));
        c.State("Idle", 0).Event(0, g => body(g, true));
        c.State("Appear", 0.833f, "Idle").Event(0, g => body(g, true)).Event(0, "PlayIntoWaterAudio").Event(0.6f, "ShakeCamera");
        c.State("Move", 0.733f, "Idle").Event(0, g => body(g, true)).Event(0, "PlayWalkAudio");
        c.State("Shoot", 0.8f, "Idle").Event(0, g => g.GetComponent<Boss2AI>().PlayHydroPumpAudio(0)).Event(0.3f, "ShootHydroPump");
        c.State("IntoWater", 1.42f, "Hide").Event(0, "PlayIntoWaterAudio");
        c.State("Back", 0);
        c.State("Dash", 0).Event(0, g => (g.GetComponent<BoxCollider2D>().enabled, dashBox.enabled) = (true, true));
        c.State("WaitToDeath", 0).Event(0, g => body(g, true));
        c.State("Death", 3.5f).Event(0, "PlayDeathAudio").Event(0.5f, "ShakeCamera").Event(3f, "Killself");
        foreach (var t in new[] { "Appear", "Move", "Shoot", "IntoWater", "WaitToDeath", "Death" })
        {
            c.Trigger(t, t);
        }
        c.Bool("Back", true, "Back");
        c.Bool("Back", false, "Hide", "Back");
        c.Bool("Dash", true, "Dash");
        c.Bool("Dash", false, "Hide", "Dash");
        Common.Anim(boss, c);

        var b = boss.AddComponent<Boss2AI>();
        (b.objHydroPump, b.ease, b.skillGap, b.EnterTime, b.backTime) = (pump, Ease.OutQuad, 1f, 1f, 1f);
        // The two rays start a little apart along the beam, so their hits on one column never tie.
        b.rayPointTop = At("RayPointTop", boss.transform, -0.8f, 0.2f);
        b.rayPointDown = At("RayPointDown", boss.transform, -0.7f, -0.2f);
        b.hydroPump = new classHydroPump { damage = 15, iceshieldDamage = 110, iceshieldRate = 0.3f, attackCount = 3,
            attackGap = 1.5f, length = 9, spatterPerLength = 2 };
        b.dash = new classDash { damage = 20, attackCount = 3, attackGap = 1.5f, distance = 10, time = 0.6f };
        b.boilWater = new classBoilWater { damage = 10, attackCount = 4, attackGap = 0.7f, heatingTime = 2f, distance = 1.5f,
            poolPos = Vector3.zero, count = 6 };
        b.hydroPumpClips = new[] { Common.Sound("HydroPump0"), Common.Sound("HydroPump1") };

        // The beam: head, body stretched along local -x, end with a wobbling tip, spatter pools along it.
        var p = pump.AddComponent<HydroPump>();
        (p.head, p.body, p.end) = (At("Head", pump.transform, 0, 0), At("Body", pump.transform, 0, 0), At("End", pump.transform, 0, 0));
        p.randEnd = At("RandEnd", p.end.transform, 0, 0);
        p.insideSpatter = Pool("InsideSpatter", pump.transform, 24);
        p.outsideSpatter = Pool("OutsideSpatter", pump.transform, 24);
        var pc = new AnimatorController("Idle");
        pc.State("Idle", 0);
        pc.State("Shoot", 0.5f, "Idle").Event(0.05f, "ShowSpatter").Event(0.1f, "AttackPlayer");
        pc.Trigger("Shoot", "Shoot");
        Common.Anim(pump, pc);
        return boss;
    }

    // Boiling water (pooled by the boss): shows, boils (its trigger hurts through BubbleManager), goes back; with bubbles.
    static void BoilWater()
    {
        var bm = Common.Prefab("BubbleManager");
        Common.Box(bm, new Vector2(2, 1), true).enabled = false;
        bm.AddComponent<ObjectOfPool>();
        bm.AddComponent<AttackPlayer>().enabled = false;
        Audio(bm, "BoilWater");
        Sprite(bm, "BoilWater", Color.white);
        var m = Common.Add<BubbleManager>(bm, ("Count", new[] { 3, 3, 2, 2 }), ("size", new Vector2(1, 0.5f)));
        m.bubblePool = At("BubblePool", bm.transform, 0, 0).AddComponent<ObjectPoolController>();
        Action<GameObject, bool> box = (g, on) => g.GetComponent<Collider2D>().enabled = on;
        var c = new AnimatorController("Idle");
        c.State("Idle", 0);
        c.State("Show", 0.5f, "Boil");
        c.State("Boil", 0).Event(0, "BoilWater").Event(0, g => box(g, true));
        c.State("Back", 0.5f, "Idle").Event(0, g => box(g, false)).Event(0.5f, "BackToPool");
        c.Trigger("Show", "Show");
        c.Trigger("Back", "Back");
        Common.Anim(bm, c);
        PoolItem("Bubble", true, 0.6f);
    }

    // The sword frog: hops in a zigzag (Jump), strikes when near (Attack); body contact hurts through SwordForgAI.
    static void Frog()
    {
        var frog = Common.Prefab("sword_frog");
        frog.tag = "Enemy";
        Common.Body(frog);
        Common.Box(frog, new Vector2(0.5f, 0.5f), true);
        Sprite(frog, "SwordFrog", Color.white);
        Common.Add<EnemyController>(frog, ("hp", 40f));
        Audio(frog, "FrogCroak", "FrogAttack", "FrogJump");
        At("Sword", frog.transform, 0, 0).AddComponent<AttackPlayer>().enabled = false;
        var f = frog.AddComponent<SwordForgAI>();
        (f.attackGap, f.attackDistance, f.damage, f.jumpDistance, f.jumptime, f.ease) = (2f, 1.5f, 8f, 1f, 0.4f, Ease.OutQuad);
        f.frogJumpClips = new[] { Common.Sound("FrogJump0", 0.3f) };
        Action<GameObject> bodyOff = g => g.GetComponent<Collider2D>().enabled = false;
        var c = new AnimatorController("Idle");
        c.State("Idle", 1.2f, "Idle").Event(0.5f, "Jump");
        c.State("Attack", 0.8f, "Idle").Event(0, "PlayFrogAttackAudio").Event(0.3f, "Attack");
        c.State("Hurt", 0.5f);
        c.State("Death", 0).Event(0, bodyOff);
        c.State("Disappear", 1f).Event(0, bodyOff).Event(1f, g => g.SetActive(false));
        c.Int("state", (int)CharacterState.Hurt, "Hurt");
        c.Int("state", (int)CharacterState.Death, "Death");
        c.Int("state", (int)CharacterState.Disappear, "Disappear");
        c.Int("state", (int)CharacterState.Idle, "Idle", "Hurt");
        c.Trigger("attack", "Attack", "Idle");
        Common.Anim(frog, c);
    }

    static Column Column(string name, float x, float y, bool column1, AnimatorController clips)
    {
        var go = At(name, null, x, y);
        go.layer = 14;
        Common.Box(go, new Vector2(0.6f, 0.6f), false).enabled = false;
        Sprite(go, null, Color.white);
        Common.Anim(go, clips);
        return Common.Add<Column>(go, ("column1", column1));
    }

    // "Destory" clears the sprite and the collider at once (the next beam passes), "Respawn" (two looks, by the bool
    // "Column1") restores both.
    static AnimatorController ColumnClips()
    {
        var art = Common.Art("Column");
        Action<GameObject, bool> set = (g, on) =>
        {
            g.GetComponent<BoxCollider2D>().enabled = on;
            g.GetComponent<SpriteRenderer>().sprite = on ? art : null;
        };
        var c = new AnimatorController("Broken");
        c.State("Broken", 0);
        c.State("Destory", 0.5f, "Broken").Event(0, g => set(g, false));
        c.State("Stand", 0);
        c.Trigger("Destory", "Destory");
        for (int i = 1; i <= 2; i++)
        {
            c.State("Respawn" + i, 1f, "Stand").Event(0, g => set(g, true));
            c.Trigger("Respawn", "Respawn" + i).Bool("Column1", i == 1);
        }
        return c;
    }

    static GameObject Cloud(string name, bool light)
    {
        var go = Common.Prefab(name, false);
        go.transform.localScale = new Vector3(2.5f, 2.5f, 1);
        Common.Add<CloudMove>(go, ("isLightCloud", light), ("minLifeTime", 4f), ("maxLifeTime", 8f), ("minMoveSpeed", 0.1f),
            ("maxMoveSpeed", 0.4f), ("minScale", 0.4f), ("sprite", Sprite(go, name, new Color(1, 1, 1, light ? 0 : 0.6f))));
        return go;
    }

    // A pooled item whose "Show" clip parks it back in its pool at the end.
    static GameObject PoolItem(string name, bool resource, float length)
    {
        var go = Common.Prefab(name, resource);
        go.AddComponent<ObjectOfPool>();
        Sprite(go, name, Color.white);
        var c = new AnimatorController("Idle");
        c.State("Idle", 0);
        c.State("Show", length, "Idle").Event(length, "GoBackPool");
        c.Trigger("Show", "Show");
        Common.Anim(go, c);
        return go;
    }

    // A spatter pool of the hydro pump, filled in the scene as no script fills it.
    static ObjectPoolController Pool(string name, Transform parent, int count)
    {
        var pool = At(name, parent, 0, 0).AddComponent<ObjectPoolController>();
        pool.GenerateObject(PoolItem(name, false, 0.4f), count, Vector3.zero);
        return pool;
    }

    static void Area(string name, Vector3 pos, Vector2 size)
    {
        var go = At(name, null, pos.x, pos.y);
        Common.Box(go, size, true);
        go.AddComponent<ActiveArea>();
    }

    static GameObject At(string name, Transform parent, float x, float y) => Common.Obj(name, parent, new Vector3(x, y, 0));

    static Transform Pt(Transform parent, string name, float x, float y) => At(name, parent, x, y).transform;

    // Children of parent at the given local (x, y) pairs.
    static Transform[] Points(GameObject parent, string name, params float[] xy)
    {
        var r = new Transform[xy.Length / 2];
        for (int i = 0; i < r.Length; i++)
        {
            r[i] = Pt(parent.transform, name + i, xy[2 * i], xy[2 * i + 1]);
        }
        return r;
    }

    static SpriteRenderer Sprite(GameObject go, string art, Color color)
    {
        var sr = go.AddComponent<SpriteRenderer>();
        (sr.sprite, sr.color) = (art == null ? null : Common.Art(art), color);
        return sr;
    }

    static void Audio(GameObject go, params string[] clips)
    {
        foreach (var clip in clips)
        {
            go.AddComponent<AudioSource>().clip = Common.Sound(clip);
        }
    }
}
