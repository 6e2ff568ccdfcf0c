// Host standing in for Unity's level-1 scene (build index 2): the ship deck, Level1Manager and its director,
// mask 1 with the sailors, mask 2, the Tai Chi with the phantoms, their prefabs and their animation clips.
using System;
using UnityEngine;
using Magink;
using static Common;

static class Level1Scene
{
    /// <summary>
    /// Resources prefix that Build uses to probe for one existing prefab; when that load returns
    /// null, Build calls Prefabs, and otherwise it skips Prefabs.
    /// </summary>
    const string Res = "Prefab/Level1/Enemy/";
    /// <summary>
    /// Origin of the Tai Chi world, 40 units above the ship. Both points and both phantoms are
    /// placed as offsets from it: the white point lands at (-2, 42, 0) and the black point at (2,
    /// 38, 0).
    /// </summary>
    static readonly Vector3 TaiChiPos = new Vector3(0f, 40f, 0f);

    /// <summary>
    /// Objects are built before the components whose field lists name them. The sailors and mask 1
    /// exist before Level1Manager, the manager, zone, boss animator and stair exist before the
    /// director, and the zone listener is added only after the director exists.
    /// </summary>
    public static void Build()
    {
        // The player starts at x = -10, left of the start zone at x = -7, so walking right enters
        // that trigger.
        GameObject player = LevelBase(new Vector3(-10f, 0f, 0f));
        // The wake-up clip Animation_0 plays on the player (this level only), then back to Idle.
        player.GetComponent<Animator>().runtimeAnimatorController.State("Player_wake", 4f, "Idle");
        if (Resources.Load<GameObject>(Res + "Mask1/SailorSword") == null)
        {
            Prefabs();
        }

        // The ship: deck area (ActiveArea), bulwarks, masts and crates (A* goes round them).
        GameObject ship = Obj("Ship Map");
        Sprite(ship, "Ship");
        GameObject area = Obj("ActiveArea", ship.transform);
        // The third Box argument is true for trigger boxes and false for solid ones. At 23.5 x 7.5
        // this area sits 0.25 inside each side of the 24 x 8 walled deck.
        Box(area, new Vector2(23.5f, 7.5f), true);
        area.AddComponent<ActiveArea>();
        Walls(ship.transform, Vector3.zero, 24f, 8f);
        // Each tuple gives a name, a centre and a size, and every one becomes a solid box under
        // the ship. The three rail pieces fence the boss deck around x = 10.5.
        foreach (var (name, x, y, w, h) in new[] { ("Mast", -3f, 1.5f, 0.6f, 0.6f), ("Mast", 3.5f, -1.5f, 0.6f, 0.6f),
            ("Crates", -5f, -2.8f, 1.2f, 0.8f), ("Crates", 1f, 2.9f, 1.2f, 0.8f),
            ("Boss Deck Rail", 8.75f, 2.8f, 0.3f, 2.4f), ("Boss Deck Rail", 9.4f, 1.4f, 1f, 0.3f), ("Boss Deck Rail", 11.6f, 1.4f, 1f, 0.3f) })
        {
            Box(Obj(name, ship.transform, new Vector3(x, y)), new Vector2(w, h), false);
        }
        // Sailors respawn at the point second nearest the camera (at least two, ~1 unit in from the edge).
        foreach (var p in new[] { new Vector2(-10.5f, 3f), new Vector2(-10.5f, -3f), new Vector2(0f, -3.2f), new Vector2(5f, 3.2f), new Vector2(10.5f, -3f) })
        {
            Obj("RespawnPoint", ship.transform, p);
        }
        // Gunners walk (A*) to the defense line and shoot from it.
        GameObject line = Obj("Defense Line", ship.transform, new Vector3(4f, 0f));
        // No component here gets a reference to this object, so the tag is its only link to the
        // rest of the level.
        line.tag = "Defense Line";
        // The trigger runs from x = 3.25 to 4.75 and covers the full 7.5 deck height, so any
        // gunner path across the deck meets it.
        Box(line, new Vector2(1.5f, 7.5f), true);

        // The zone has no parent, so it is not a child of the ship and sits beside it in the
        // hierarchy.
        GameObject startZone = Obj("StartZone", null, new Vector3(-7f, 0f));
        Box(startZone, new Vector2(1f, 7.5f), true);
        // The zone reacts only to colliders tagged Player. Its OnEnter event is wired at the end
        // of Build, because the director must exist first.
        ColliderControl zone = Add<ColliderControl>(startZone, ("targetTag", "Player"));
        // Closes the stairs up to the boss deck once the battle starts.
        GameObject stair = Obj("Stair Obstacle", ship.transform, new Vector3(10.5f, 1.4f));
        // At 1.2 wide and centred on x = 10.5, the box spans 9.9 to 11.1. That exactly fills the
        // gap between the rail piece ending at 9.4 + 0.5 and the one starting at 11.6 - 0.5.
        Box(stair, new Vector2(1.2f, 0.3f), false);
        stair.SetActive(false);
        GameObject people = Obj("Scene People", ship.transform, new Vector3(7f, 0.5f));
        for (int i = 0; i < 3; i++)
        {
            // Bystanders step down and right by (0.6, -0.5), which puts them at world (7, 0.5),
            // (7.6, 0) and (8.2, -0.5).
            Sprite(Obj("Bystander", people.transform, new Vector3(i * 0.6f, -i * 0.5f)), "Bystander");
        }
        // The big mask on the boss deck: its Start and Die clips are the cutscenes' boss.
        GameObject mask3 = Obj("Mask3", null, new Vector3(10.5f, 2.8f));
        Sprite(mask3, "Mask3");
        mask3.AddComponent<Mask3AI>();
        // This animator goes to the director as bossAnim, which reaches the boss only through the
        // Start and Die triggers.
        Animator bossAnim = Anim(mask3, Clips("Mask3_idle", c =>
        {
            c.State("Mask3_idle", 1f);
            c.State("Mask3_start", 3f, "Mask3_watch");
            c.State("Mask3_watch", 1f);
            // Killself fires at 2.7 s, 0.067 s before the 2.767 s clip ends, so the event runs
            // inside the clip.
            c.State("Mask3_die", 2.767f).Event(2.7f, "Killself");
            c.Trigger("Start", "Mask3_start");
            c.Trigger("Die", "Mask3_die");
        }));

        // Mask 1 (flees while on screen) and the sailors: off until Animation_1 switches them on.
        GameObject mask1 = Mask1(new Vector3(8f, -2f));
        var swords = new GameObject[2];
        var guns = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Sailor configures the object it is given and returns that same object. The swords
            // stand at (6, -3) and (6, 1), and the gunners at (9.5, -1) and (9.5, 0.5).
            swords[i] = Sailor(Obj("SailorSword", null, new Vector3(6f, i == 0 ? -3f : 1f)), false);
            guns[i] = Sailor(Obj("SailorGun", null, new Vector3(9.5f, i == 0 ? -1f : 0.5f)), true);
        }
        // The director receives this array as enemys with mask 1 first, and the manager separately
        // receives the sword and gun arrays holding these same objects.
        GameObject[] enemys = { mask1, swords[0], swords[1], guns[0], guns[1] };
        foreach (var e in enemys)
        {
            // Each enemy is switched off only after all its components are added, so the director
            // later activates fully built objects.
            e.SetActive(false);
        }

        // Level1Manager holds mask 2: hidden under the hull (off screen, out of the fire ultimate's reach) until
        // mask 1 dies; the manager switches its sprite on and plays its rise, which comes up under the player.
        GameObject managerObj = Obj("Level1Manager");
        // The start point copies the player's spawn position (-10, 0, 0). The manager receives
        // only its transform.
        GameObject start = Obj("PlayerStartPoint", null, player.transform.position);
        AudioSource music = managerObj.AddComponent<AudioSource>();
        // This looping source becomes the manager's myAudioSource.
        music.loop = true;
        Level1Manager manager = Add<Level1Manager>(managerObj, ("sailorSword", swords), ("sailorGun", guns), ("mask1", mask1),
            ("myAudioSource", music), ("tranPlayerStartPoint", start.transform));
        // No field names mask 2; it is tied to the manager only by being a child of the manager's
        // object. At y = -8 it lies below the bottom wall, which ends at -4.5.
        Mask2(managerObj.transform, new Vector3(4f, -8f));

        // The Tai Chi world, far from the ship, with the two phantoms standing on their points.
        GameObject taichi = Obj("TaiChi", null, TaiChiPos);
        GameObject disc = Obj("Disc", taichi.transform);
        Sprite(disc, "TaiChi");
        disc.AddComponent<TaiChiRotate>();
        GameObject taichiArea = Obj("ActiveArea", taichi.transform);
        // As on the ship, the 7.5 x 7.5 trigger sits 0.25 inside the 8 x 8 walls.
        Box(taichiArea, new Vector2(7.5f, 7.5f), true);
        taichiArea.AddComponent<ActiveArea>();
        Walls(taichi.transform, Vector3.zero, 8f, 8f);
        taichi.AddComponent<TaiChi>();
        Anim(taichi, Clips("TaiChi_hide", c =>
        {
            c.State("TaiChi_hide", 1f);
            // In the 3.5 s appear clip, the phantoms are called up at 2 s and the disc is set
            // turning at 3.4 s.
            c.State("TaiChi_appear", 3.5f).Event(2f, "AppearPhantom").Event(3.4f, "TaiChiRotate");
            c.Trigger("Appear", "TaiChi_appear");
        }));
        Obj("WhitePoint", null, TaiChiPos + new Vector3(-2f, 2f));
        Obj("BlackPoint", null, TaiChiPos + new Vector3(2f, -2f));
        // Each phantom is handed its point's position, matching the point objects above.
        Phantom("WhitePhantom", true, TaiChiPos + new Vector3(-2f, 2f));
        Phantom("BlackPhantom", false, TaiChiPos + new Vector3(2f, -2f));

        // The director: its cutscenes pan over these camera points.
        GameObject camPos = Obj("CameraMovePos");
        // The points are created in array order, so child indices 0 to 3 follow this list.
        foreach (var p in new[] { new Vector2(-9f, 0f), new Vector2(0f, 1f), new Vector2(9f, 2f), new Vector2(-6f, 0f) })
        {
            Obj("Point", camPos.transform, p);
        }
        // animCurve eases from 0 to 1 over time 0 to 1, starting and ending flat.
        Level1Directer director = Add<Level1Directer>(Obj("Level1Directer"), ("startZone", zone), ("bossAnim", bossAnim),
            ("stairObstacle", stair), ("enemys", enemys), ("scenePeople", people), ("level1Manager", manager),
            ("tsfCameraMovePos", camPos.transform), ("Taichi", taichi.transform), ("animCurve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f)),
            ("shipMap", ship.transform), ("onShip", Sound("OnShip", 120f)), ("taichi", Sound("TaiChi", 120f)));
        // Inspector wiring: the start zone plays the director's current cutscene (Animation_1).
        zone.OnEnter.AddListener(director.PlayCurrentAnimation);
    }

    // ---------- enemies ----------

    static GameObject Mask1(Vector3 pos)
    {
        // Mask 1 is tagged Boss with 200 hp and a 0.8 x 0.8 solid box, and Foe gives it the
        // twinkling sprite child.
        GameObject go = Foe(Obj("Mask1", null, pos), "Boss", 200f, new Vector2(0.8f, 0.8f), "Mask1");
        Add<Mask1AI>(go, ("moveSpeed", 2.5f));
        GameObject follow = Obj("FollowCollider", go.transform);
        // A 0.5 trigger child, much smaller than mask 1's own 0.8 body box.
        Box(follow, new Vector2(0.5f, 0.5f), true);
        follow.AddComponent<ColliderFollowTarget>();
        Anim(go, Clips("Mask1_idle", c =>
        {
            c.State("Mask1_idle", 1f);
            // ChangeLevel fires at 1 s, leaving 0.5 s of the death clip after it.
            c.State("Mask1_death", 1.5f).Event(1f, "ChangeLevel");
            // Death is the only state mirrored for mask 1, so its other clips do not follow
            // EnemyController.state.
            Mirror(c, (CharacterState.Death, "Mask1_death"));
        }));
        return go;
    }

    static void Mask2(Transform parent, Vector3 pos)
    {
        GameObject go = Obj("Mask2", parent, pos);
        go.tag = "Boss";
        // Both the collider and the sprite start off and sit on the root itself. The show lambda
        // and the death event toggle them through GetComponent on the root.
        Box(go, new Vector2(1f, 1.2f), false).enabled = false;
        Add<EnemyController>(go, ("hp", 300f));
        Sprite(go, "Mask2").enabled = false;
        // Two plain sources sit on the root, and the spray child below adds a third with its own
        // clip.
        go.AddComponent<AudioSource>();
        go.AddComponent<AudioSource>();
        Add<Mask2AI>(go, ("attackGap", 2f),
            ("hellFire", new classHellFire { damage = 15f, count = 3, gap = 0.5f, distance = 1.5f, shakeTime = 0.3f, shakePower = 0.2f }),
            ("groundExplode", new classGroundExplode { intoDamage = 15f, exitDamage = 20f, shakeTime = 0.4f, shakePower = 0.3f }),
            ("groundFire", new classGroundFire { damage = 5f, count = 4, distance = 0.8f, spawnGap = 0.15f }),
            ("sprayFire", new classSprayFire { damage = 8f, count = 8, gap = 0.25f, rotSpeed = 15f, moveSpeed = 4f, lifeTime = 3f, shakeTime = 0.2f, shakePower = 0.1f }),
            ("intoGroundClips", new[] { Sound("IntoGround"), Sound("ExitGround") }), ("GroundFireClips", new[] { Sound("GroundFire") }));
        GameObject spray = Obj("SpawnSprayFire", go.transform);
        spray.AddComponent<AudioSource>().clip = Sound("SprayFire");
        spray.AddComponent<SpawnSprayFire>();
        // Skills by "skill" after "Attack": 0 hell fire, 1 into the ground and out under the player with
        // ground fire, 2 spray fire; each ends by Mask2AI.AttackCD (Attack off) back to idle.
        Action<GameObject, bool> show = (g, on) =>
        {
            g.GetComponent<BoxCollider2D>().enabled = on;
            g.GetComponent<SpriteRenderer>().enabled = on;
        };
        Anim(go, Clips("Mask2_hide", c =>
        {
            c.State("Mask2_hide", 1f);
            // PlayIntoGroundAudio(1) picks intoGroundClips[1], which is ExitGround, while the dive
            // at 183 uses index 0, IntoGround. Showing, exploding and sound all land together at
            // 0.4 s.
            c.State("Mask2_exitground", 1.5f, "Mask2_idle").Event(0f, "bossMove").Event(0.4f, g => show(g, true))
                .Event(0.4f, "ExitGroundExpolde").Event(0.4f, g => g.GetComponent<Mask2AI>().PlayIntoGroundAudio(1));
            c.State("Mask2_idle", 1f);
            c.State("Mask2_hellfire", 1f).Event(0f, "randHellFire");
            // The explosion comes at 0.5 s, before the mask is hidden at 0.6 s. The state then
            // passes on its own to underground and exitfire, where bossMove runs at 0.5 s while
            // the mask is unseen.
            c.State("Mask2_intoground", 1f, "Mask2_underground").Event(0f, g => g.GetComponent<Mask2AI>().PlayIntoGroundAudio(0))
                .Event(0.5f, "IntoGroundExplode").Event(0.6f, g => show(g, false));
            c.State("Mask2_underground", 1f, "Mask2_exitfire").Event(0.5f, "bossMove");
            // The mask reappears with its explosion at 0.3 s, plays GroundFireClips[0] at 0.4 s
            // and spawns the fire at 0.6 s.
            c.State("Mask2_exitfire", 1.2f).Event(0.3f, g => show(g, true)).Event(0.3f, "ExitGroundExpolde")
                .Event(0.4f, g => g.GetComponent<Mask2AI>().PlayGroundFireAudio(0)).Event(0.6f, "SpawnGroundFire");
            c.State("Mask2_spray", 1f).Event(0f, "FocusOnPlayer").Event(0.5f, "SprayFire");
            // The sprite is switched on at 0 s so the death clip shows whatever state show last
            // left it in.
            c.State("Mask2_death", 2f).Event(0f, g => g.GetComponent<SpriteRenderer>().enabled = true).Event(1.5f, "ChangeLevel");
            string[] skills = { "Mask2_hellfire", "Mask2_intoground", "Mask2_spray" };
            for (int i = 0; i < 3; i++)
            {
                // Each call adds a transition from Mask2_idle on Attack true, narrowed by the
                // skill value. For example, skill 2 leads to Mask2_spray.
                c.Bool("Attack", true, skills[i], "Mask2_idle").Int("skill", i);
            }
            // Only these three states return to idle on Attack false. Mask2_intoground and
            // Mask2_underground have no such exit, so a dive always runs through to exitfire
            // before it can end.
            foreach (var s in new[] { "Mask2_hellfire", "Mask2_exitfire", "Mask2_spray" })
            {
                c.Bool("Attack", false, "Mask2_idle", s);
            }
            // Called without a source state, this goes through the overload that passes null.
            Mirror(c, (CharacterState.Death, "Mask2_death"));
        }));
    }

    // A sailor (scene object or prefab): sword sailors path to the player and slash, gunners path to the
    // defense line and shoot while on screen. Its clips follow EnemyController.state.
    static GameObject Sailor(GameObject go, bool gun)
    {
        // Gunners get 25 hp and sword sailors 30, while both share the 0.5 x 0.8 body and art
        // chosen by the gun flag.
        Foe(go, "Enemy", gun ? 25f : 30f, new Vector2(0.5f, 0.8f), gun ? "SailorGun" : "SailorSword");
        go.AddComponent<AudioSource>();
        // The first source has no clip; only the second holds the weapon sound.
        go.AddComponent<AudioSource>().clip = Sound(gun ? "Gun" : "Sword");
        go.AddComponent<AStar>();
        // Both step clips take 0.3 as Sound's second argument, unlike the one-argument calls
        // elsewhere.
        AudioClip[] walk = { Sound("Step1", 0.3f), Sound("Step2", 0.3f) };
        if (gun)
        {
            Add<SailorGunAI>(go, ("moveSpeed", 1.2f), ("followDistance", 5f), ("attackGap", 2.5f), ("walkClips", walk),
                ("bullet", new classBullet { damage = 8f, moveSpeed = 5f, lifeTime = 3f }));
        }
        else
        {
            Add<SailorSwordAI>(go, ("moveSpeed", 1.2f), ("attackDistance", 0.8f), ("attackGap", 2f), ("rayRate", 0.2f),
                ("walkClips", walk), ("slash", new classSlash { damage = 10f }));
        }
        Anim(go, Clips("Sailor_idle", c =>
        {
            c.State("Sailor_idle", 1f);
            // The walk clip leads back into itself every 0.5 s, and PlayWalkAudio fires at its
            // start, so one step sound plays per 0.5 s loop.
            c.State("Sailor_walk", 0.5f, "Sailor_walk").Event(0f, "PlayWalkAudio");
            // A gunner fires at 0.4 s of its 0.8 s attack, a sword sailor slashes at 0.3 s of 0.6
            // s. Idle then fires 0.05 s before each clip ends.
            var attack = c.State("Sailor_attack", gun ? 0.8f : 0.6f);
            if (gun)
            {
                attack.Event(0.4f, "StartAttack").Event(0.4f, "PlayGunAudio");
            }
            else
            {
                attack.Event(0.3f, "SlashAttack").Event(0.3f, "PlaySwordAudio");
            }
            attack.Event(gun ? 0.75f : 0.55f, "Idle");  // the AI's Idle ends the attack state
            var hurt = c.State("Sailor_hurt", 0.3f);
            if (!gun)
            {
                hurt.Event(0f, "Twinkling");    // only SailorSwordAI has it
            }
            // The body lies until ChangeMask2 makes every sailor of the arrays disappear: ChangeMask2 uses
            // each one (a destroyed one would throw).
            c.State("Sailor_death", 1f);
            // KillSelf at 0.9 s removes the sailor just before the 1 s clip ends.
            c.State("Sailor_disappear", 1f).Event(0.9f, "KillSelf");
            // Every CharacterState the sailor uses gets its own transition, and none names a
            // source state.
            Mirror(c, (CharacterState.Idle, "Sailor_idle"), (CharacterState.Move, "Sailor_walk"), (CharacterState.Attack, "Sailor_attack"),
                (CharacterState.Hurt, "Sailor_hurt"), (CharacterState.Death, "Sailor_death"), (CharacterState.Disappear, "Sailor_disappear"));
        }));
        return go;
    }

    // A phantom: sprite 0 its shadow, sprite 1 its body (kept on its point), child 2 its hit box. Killed it
    // turns into a sword that waves and dashes at the player; the sword's death reports to Level1Manager.
    static void Phantom(string name, bool white, Vector3 pos)
    {
        // The root stands 0.5 below the point, and both the Body child and the collider offset add
        // 0.5 back, so the visible body and hit box centre on the point itself.
        GameObject go = Obj(name, null, pos - new Vector3(0f, 0.5f));
        go.tag = "Boss";
        Body(go, 3f);
        // Children are created in the order Shadow, Body, Collider, which gives the indices 0, 1
        // and 2 that the appear event relies on.
        Sprite(Obj("Shadow", go.transform), "Shadow").enabled = false;
        Sprite(Obj("Body", go.transform, new Vector3(0f, 0.5f)), white ? "WhitePhantom" : "BlackPhantom").enabled = false;
        GameObject hit = Obj("Collider", go.transform);
        hit.tag = "Boss";
        BoxCollider2D box = Box(hit, new Vector2(0.8f, 1.2f), true);
        box.offset = new Vector2(0f, 0.5f);
        box.enabled = false;
        Add<EnemyController>(go, ("hp", 150f));
        go.AddComponent<AudioSource>().clip = Sound("WaveSword");
        // The component starts disabled.
        go.AddComponent<AttackPlayer>().enabled = false;
        Add<Phantom>(go, ("moveSpeed", 6f), ("whitePhantom", white), ("attackGap", 3f),
            ("weapon", new classWeapon { damage = 10f, speed = 6f, spawnTime = 0.2f, attackTime = 0.3f }),
            ("groundSword", new classGroundSword { damage = 10f, spawnGap = 0.2f, distance = 0.7f }),
            ("sword", new classSword { hp = 60f, damage = 15f }));
        string[] phantomStates = { "Phantom_hide", "Phantom_appear", "Phantom_idle", "Phantom_spawnweapon", "Phantom_weaponattack", "Phantom_groundsword" };
        string[] swordStates = { "Sword_appear", "Sword_idle", "Sword_wave" };
        Anim(go, Clips("Phantom_hide", c =>
        {
            c.State("Phantom_hide", 1f);
            // At 0 s the appear event enables every sprite under the phantom and the hit box at
            // child index 2, and Active fires at 1.4 s.
            c.State("Phantom_appear", 1.5f, "Phantom_idle").Event(0f, g =>
            {
                foreach (var r in g.GetComponentsInChildren<SpriteRenderer>())
                {
                    r.enabled = true;
                }
                g.transform.GetChild(2).GetComponent<BoxCollider2D>().enabled = true;
            }).Event(1.4f, "Active");
            c.State("Phantom_idle", 1f);
            c.State("Phantom_spawnweapon", 1.5f, "Phantom_idle").Event(0.2f, "SpawnWeapon");
            c.State("Phantom_weaponattack", 1.5f, "Phantom_idle").Event(0.2f, "WeaponAttack");
            c.State("Phantom_groundsword", 1.2f, "Phantom_idle").Event(0.5f, "SpawnGroundSword");
            c.State("Sword_appear", 1f, "Sword_idle");
            c.State("Sword_idle", 1f, "Sword_wave");
            // The sword loops between 1 s of idle and 1.2 s of waving. It moves only between
            // StartMove at 0.4 s and StopMove at 1 s of each wave.
            c.State("Sword_wave", 1.2f, "Sword_idle").Event(0f, "WaveSword").Event(0.4f, "SwordAttack").Event(0.4f, "StartMove")
                .Event(1f, "SwordIdle").Event(1f, "StopMove");
            c.State("Sword_death", 1f).Event(0f, "StopMove").Event(0.9f, "KillSelf");
            c.Trigger("Appear", "Phantom_appear", "Phantom_hide");
            for (int i = 0; i < 3; i++)
            {
                // The three Attack transitions leave Phantom_idle: skill 0 goes to spawnweapon, 1
                // to weaponattack and 2 to groundsword.
                c.Trigger("Attack", phantomStates[3 + i], "Phantom_idle").Int("skill", i);
            }
            foreach (var s in phantomStates)
            {
                // Sword true leads to Sword_appear from each of the six phantom states, so the
                // sword form can begin from any of them.
                c.Bool("Sword", true, "Sword_appear", s);
            }
            foreach (var s in swordStates)
            {
                // Death is mirrored only from the three sword states, so Sword_death is reachable
                // only after the phantom has become a sword.
                Mirror(c, s, (CharacterState.Death, "Sword_death"));
            }
        }));
    }

    // ---------- prefabs (Resources paths as the scripts load them) ----------

    static void Prefabs()
    {
        // The sailor prefabs get exactly the same setup as the scene sailors.
        Sailor(StandIn.Prefab("SailorSword"), false);
        Sailor(StandIn.Prefab("SailorGun"), true);

        // The sweep covers the sailor's reach (attackDistance) round its centre.
        GameObject slash = Attack("SailorSlash", new Vector2(1.6f, 1.4f), "Slash");
        slash.AddComponent<SlashController>();
        // killself fires at 0.25 s of the 0.3 s sweep.
        Anim(slash, Clips("Slash", c => c.State("Slash", 0.3f).Event(0.25f, "killself")));

        GameObject bullet = Attack("SailorBullet", new Vector2(0.2f, 0.2f), "Bullet");
        bullet.AddComponent<TrailRenderer>();
        bullet.AddComponent<BulletController>();

        GameObject hell = Attack("HellFire", new Vector2(1f, 1f), "HellFire");
        hell.GetComponent<BoxCollider2D>().enabled = false;
        hell.AddComponent<HellFire>();
        // The hit box is live only from 0.8 s to 1.1 s, a 0.3 s window that starts with the camera
        // shake. The prefab removes itself at 1.5 s.
        Anim(hell, Clips("HellFire_warn", c => c.State("HellFire_warn", 1.6f).Event(0.8f, g => Hit(g, true)).Event(0.8f, "ShakeCamera1")
            .Event(1.1f, g => Hit(g, false)).Event(1.5f, "killself")));

        foreach (var name in new[] { "IntoGroundExplode", "ExitGroundExplode" })
        {
            GameObject ex = Attack(name, new Vector2(1.5f, 1.5f), "Explode");
            ex.AddComponent<GroundExplode>();
            // Attack leaves the box enabled, so each explosion hurts from the start until Hit
            // turns the box off at 0.4 s.
            Anim(ex, Clips("Explode", c => c.State("Explode", 0.8f).Event(0f, "ShakeCamera1").Event(0.4f, g => Hit(g, false)).Event(0.75f, "KillSelf")));
        }

        StandIn.Prefab("SpawnGroundFire").AddComponent<SpawnGroundFire>();
        GameObject fire = Attack("GroundFire", new Vector2(0.6f, 0.6f), "GroundFire");
        fire.AddComponent<GroundFire>();
        Anim(fire, Clips("GroundFire_start", c =>
        {
            c.State("GroundFire_start", 0.3f, "GroundFire_burn");
            c.State("GroundFire_burn", 1f);
            c.State("GroundFire_end", 0.5f).Event(0f, g => Hit(g, false)).Event(0.45f, "KillSelf");
            // The state value 2 sends the fire to its end clip, which turns the hit box off at
            // once and kills it at 0.45 s.
            c.Int("state", 2, "GroundFire_end");
        }));

        GameObject spray = Attack("SprayFire", new Vector2(0.4f, 0.4f), "SprayFire");
        // The root has no sprite, so GetComponentInChildren finds the art child added by Attack,
        // and SpriteTwinkling goes on that child.
        spray.GetComponentInChildren<SpriteRenderer>().gameObject.AddComponent<SpriteTwinkling>();
        spray.AddComponent<AudioSource>().clip = Sound("FireHit");
        spray.AddComponent<SprayFire>();
        Anim(spray, Clips("SprayFire_fly", c =>
        {
            c.State("SprayFire_fly", 1f);
            c.State("SprayFire_explode", 0.5f).Event(0f, "ShakeCamera1").Event(0f, "CallTwinkling").Event(0.45f, "Killself");
            // Explode true switches to the explode clip, which shakes the camera and calls
            // CallTwinkling at 0 s, then ends with Killself at 0.45 s.
            c.Bool("Explode", true, "SprayFire_explode");
        }));

        foreach (var color in new[] { "White", "Black" })
        {
            // Each pass builds a named pair, for example WhiteWeapon and WhiteGroundSword, then
            // BlackWeapon and BlackGroundSword.
            GameObject weapon = Attack(color + "Weapon", new Vector2(0.6f, 0.2f), color + "Weapon");
            weapon.AddComponent<TrailRenderer>();
            weapon.AddComponent<AudioSource>();
            Add<Weapon>(weapon, ("weaponClip", Sound("Weapon")));
            Anim(weapon, Clips("Weapon_spawn", c =>
            {
                // StartRotation fires at 0.45 s, just before the spawn clip passes into
                // Weapon_aim.
                c.State("Weapon_spawn", 0.5f, "Weapon_aim").Event(0.45f, "StartRotation");
                c.State("Weapon_aim", 1f);
            }));

            GameObject sword = Attack(color + "GroundSword", new Vector2(0.4f, 0.4f), color + "GroundSword");
            sword.AddComponent<GroundSword>();
            Anim(sword, Clips("GroundSword_rise", c =>
            {
                c.State("GroundSword_rise", 0.3f, "GroundSword_stand");
                c.State("GroundSword_stand", 1f);
                c.State("GroundSword_stand 1", 1f);
                c.Int("state", 1, "GroundSword_stand 1", "GroundSword_stand");   // state 1: the other sword
                c.State("GroundSword_sink", 0.5f).Event(0f, g => Hit(g, false)).Event(0.45f, "KillSelf");
                // The state value 2 sinks the sword from any state, turning its hit box off at 0 s
                // and removing it at 0.45 s.
                c.Int("state", 2, "GroundSword_sink");
            }));
        }
        StandIn.Prefab("SpawnGroundSword").AddComponent<SpawnGroundSword>();
    }

    // An enemy attack prefab: trigger box, AttackPlayer, a sprite child.
    static GameObject Attack(string name, Vector2 size, string art)
    {
        GameObject go = StandIn.Prefab(name);
        // The trigger box is on the prefab root, which is where Hit toggles it.
        Box(go, size, true);
        // The scripts call Attack themselves, so AttackPlayer's own trigger stays off.
        go.AddComponent<AttackPlayer>().enabled = false;
        SpriteChild(go, art);
        return go;
    }

    // ---------- helpers ----------

    // An enemy body: Rigidbody2D, solid box, EnemyController, a twinkling sprite child.
    static GameObject Foe(GameObject go, string tag, float hp, Vector2 size, string art)
    {
        // The tag, rigidbody, solid box, hp and twinkling sprite child are set in one place for
        // every mask and sailor.
        go.tag = tag;
        Body(go);
        Box(go, size, false);
        Add<EnemyController>(go, ("hp", hp));
        SpriteChild(go, art).gameObject.AddComponent<SpriteTwinkling>();
        return go;
    }

    static SpriteRenderer Sprite(GameObject go, string art)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = Art(art);
        return r;
    }

    static void Hit(GameObject go, bool on)
    {
        // Only the root's box is toggled, so this suits objects whose collider sits on the root.
        go.GetComponent<BoxCollider2D>().enabled = on;
    }

    // Solid walls round a w x h area centred on c.
    static void Walls(Transform parent, Vector3 c, float w, float h)
    {
        // With w = 24 and h = 8, the top wall is centred at y = 4.25, spans 25 x 0.5 and covers y
        // 4 to 4.5. The extra 1 in length lets the top and bottom walls cover the corners of the
        // 0.5-thick side walls.
        foreach (var (x, y, sx, sy) in new[] { (0f, h / 2 + 0.25f, w + 1f, 0.5f), (0f, -h / 2 - 0.25f, w + 1f, 0.5f),
            (-w / 2 - 0.25f, 0f, 0.5f, h + 1f), (w / 2 + 0.25f, 0f, 0.5f, h + 1f) })
        {
            Box(Obj("Wall", parent, c + new Vector3(x, y)), new Vector2(sx, sy), false);
        }
    }

    static AnimatorController Clips(string entry, Action<AnimatorController> build)
    {
        // The entry name passed in matches the first State each build callback declares.
        var c = new AnimatorController(entry);
        build(c);
        return c;
    }

    // EnemyController mirrors its state into the animator: one transition per state.
    static void Mirror(AnimatorController c, params (CharacterState s, string to)[] map)
    {
        // Passes null as the source state, unlike the overload below, which fixes a single source.
        Mirror(c, null, map);
    }

    static void Mirror(AnimatorController c, string from, params (CharacterState s, string to)[] map)
    {
        foreach (var (s, to) in map)
        {
            // Adds one transition to the target state, taken when the state integer equals the
            // enum value. For example, (Death, "Sword_death") with from "Sword_wave" fires from
            // Sword_wave when state equals (int)CharacterState.Death.
            c.Int("state", (int)s, to, from);
        }
    }
}
