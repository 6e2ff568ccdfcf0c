// Level 1 (scene 2) played through examples/Play: cutscenes, mask 1 with the sailors, mask 2, the Tai Chi.
using System.Collections.Generic;
using System.Linq;
using Magink;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class Level1Tests
{
    /// <summary>
    /// Found again on each use, so it reads the directer of the scene loaded last.
    /// </summary>
    static Level1Directer Director => Object.FindObjectOfType<Level1Directer>();

    // Animation_0 ends, the player walks into the start zone and the skip reaches the fight.
    static void ToTheFight()
    {
        Scene.Load(2);
        Scene.Do("wait 6", "key D down", "wait 1.2", "key D up", "click skip", "wait 3");
    }

    static void Kill(GameObject go)
    {
        // Kills without an attack: hp 0 and Death are set straight on the EnemyController, and
        // what follows is the game's reaction to that state.
        EnemyController e = go.GetComponent<EnemyController>();
        e.hp = 0;
        e.state = CharacterState.Death;
    }

    /// <summary>
    /// Reads the current state of animator layer 0.
    /// </summary>
    static bool Playing(GameObject go, string state) => go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void TheStartZoneRunsAnimation1ThenMask1FleesAndTheSailorsComeSlashingAndShooting()
    {
        Scene.Load(2);
        PlayerController player = Scene.Player;
        CanvasGroup hud = GameObject.Find("HPBarGroup").GetComponent<CanvasGroup>();
        // At 2 s of the intro, the field of view is 50 and the HUD hidden; by 6.5 s it is back to
        // 60 and the HUD shown.
        Scene.Do("wait 2");
        Assert.Equal(50, Camera.main.fieldOfView, 1);
        Assert.Equal(0, hud.alpha, 2);
        Scene.Do("wait 4.5");
        Assert.Equal(60, Camera.main.fieldOfView, 1);
        Assert.Equal(1, hud.alpha, 2);

        Level1Directer director = Director;
        Level1Manager manager = director.level1Manager;
        // Entering the start zone runs Animation 1. 12 s later the ship music plays, the stair is
        // blocked, the scene people are gone and every enemy is active. The battle starts only
        // within 15 s more, with the camera on the player's x.
        Scene.Do("key D down", "wait 1.2", "key D up", "wait 12");
        Assert.Equal("OnShip", manager.myAudioSource.clip.name);
        Assert.True(director.stairObstacle.activeSelf);
        Assert.False(director.scenePeople.activeSelf);
        Assert.All(director.enemys, e => Assert.True(e.activeSelf));
        Assert.False(manager.battleStart);
        Scene.Do("wait 15");
        Assert.True(manager.battleStart);
        Assert.Equal(player.transform.position.x, Camera.main.transform.position.x, 1);

        GameObject mask1 = director.enemys[0];
        // Walking right for 5.5 s with a 0.6 s step down wakes mask 1, which has fled past x 8.2
        // and below y -2.1.
        Scene.Do("key D down", "wait 5.5", "key S down", "wait 0.6", "key S up", "key D up", "wait 1");
        Assert.True(mask1.GetComponent<Mask1AI>().active);
        Assert.True(mask1.transform.position.x > 8.2f && mask1.transform.position.y < -2.1f);
        // Each flag is set once its sign shows during the 60 rounds of 0.1 s and is never cleared.
        bool slash = false, bullet = false, hurt = false;
        for (int i = 0; i < 60; i++)
        {
            // Slashes push the player down; it walks back up until the gunners are on screen.
            Scene.Do(player.transform.position.y < -1.5f ? "key W down" : "key W up", "wait 0.1");
            slash |= GameObject.Find("SailorSlash(Clone)") != null;
            bullet |= GameObject.Find("SailorBullet(Clone)") != null;
            hurt |= player.hp < player.maxHP;
        }
        Scene.Do("key W up");
        Assert.True(slash && bullet && hurt);
        // The swords came round the mast to the player, the gunners to the defense line (x 3.25 to 4.75).
        Assert.All(new[] { director.enemys[1], director.enemys[2] }, s => Assert.True(Vector3.Distance(s.transform.position, player.transform.position) < 1.5f));
        // The range 4 to 5.5 is looser than the line itself.
        Assert.All(new[] { director.enemys[3], director.enemys[4] }, g => Assert.InRange(g.transform.position.x, 4f, 5.5f));
    }

    [Fact]
    public void AKilledSailorComesBackAtTheRespawnPointSecondNearestTheCamera()
    {
        ToTheFight();
        // Nearest the camera is (-10.5, -3), second (-10.5, 3), both before (0, -3.2) in the scene's order.
        Scene.Player.transform.position = new Vector3(-9f, -2.5f, 0f);
        Scene.Do("wait 1");
        GameObject sailor = Director.enemys[1], gunner = Director.enemys[3];
        Kill(sailor);
        Kill(gunner);
        // A body that a death clip removes at once still comes back.
        Scene.Do("wait 0.1");
        gunner.SendMessage("KillSelf");
        // 4.8 s after the kills no sword is back; by 5.1 s both the gunner and the sword are, so
        // the respawn falls between the two.
        Scene.Do("wait 4.7");
        Assert.Null(GameObject.Find("SailorSword(Clone)"));
        Scene.Do("wait 0.3");
        Assert.NotNull(GameObject.Find("SailorGun(Clone)"));
        // The clone stands at the second-nearest point, (-10.5, 3), to the nearest unit, and is
        // active at once.
        GameObject clone = GameObject.Find("SailorSword(Clone)");
        Assert.Equal(-10.5f, clone.transform.position.x, 0);
        Assert.Equal(3f, clone.transform.position.y, 0);
        Assert.True(clone.GetComponent<SailorSwordAI>().active);
        // The original object still exists: what came back is a clone.
        Assert.True(sailor != null);
    }

    [Fact]
    public void Mask1sDeathClearsTheSailorsDeadOrNotAndMask2RisesAndRotatesItsFireSkills()
    {
        ToTheFight();
        GameObject[] enemys = Director.enemys;
        // A sailor killed first is back 6 s later, so the asserts below show that mask 1's death
        // clears respawned clones too.
        Kill(enemys[1]);
        Scene.Do("wait 6");
        Assert.NotNull(GameObject.Find("SailorSword(Clone)"));
        // Mask 1's object is destroyed within 1.1 s of its death; 1 s later no sword or gun sailor
        // remains.
        Kill(enemys[0]);
        Scene.Do("wait 1.1");
        Assert.True(enemys[0] == null);
        Scene.Do("wait 1");
        Assert.Empty(Object.FindObjectsOfType<SailorSwordAI>());
        Assert.Empty(Object.FindObjectsOfType<SailorGunAI>());
        // 3.9 s after mask 1 died, Mask 2 plays Mask2_hide, and 0.3 s later Mask2_exitground.
        GameObject mask2 = GameObject.Find("Mask2");
        Scene.Do("wait 1.8");
        Assert.True(Playing(mask2, "Mask2_hide"));
        Scene.Do("wait 0.3");
        Assert.True(Playing(mask2, "Mask2_exitground"));

        // Samples every 0.1 s for up to 25 s and records a skill only when it differs from the
        // last one recorded, so a long skill counts once; the loop stops at four entries.
        var skills = new List<string>();
        var seen = new HashSet<string>();
        for (int i = 0; i < 250 && skills.Count < 4; i++)
        {
            Scene.Do("wait 0.1");
            foreach (string s in new[] { "Mask2_hellfire", "Mask2_intoground", "Mask2_spray" })
            {
                if (Playing(mask2, s) && (skills.Count == 0 || skills[skills.Count - 1] != s))
                {
                    skills.Add(s);
                }
            }
            // Each effect counts once however often it is found; a count of five means every one
            // appeared.
            foreach (string s in new[] { "HellFire", "IntoGroundExplode", "ExitGroundExplode", "GroundFire", "SprayFire" })
            {
                if (GameObject.Find(s + "(Clone)") != null)
                {
                    seen.Add(s);
                }
            }
        }
        Assert.Equal(new[] { "Mask2_hellfire", "Mask2_intoground", "Mask2_spray", "Mask2_hellfire" }, skills);
        Assert.Equal(5, seen.Count);
    }

    [Fact]
    public void Mask2sDeathLeadsToTheTaiChiPhantomsWhoseSwordsBothMustFallBeforeLevel2()
    {
        ToTheFight();
        // Mask 1 dies first so that Mask 2 rises; Mask 2 is killed 5 s later.
        Kill(Director.enemys[0]);
        Scene.Do("wait 5");
        Kill(GameObject.Find("Mask2"));
        Scene.Do("wait 10");
        // 10 s later the player is up at y 40 with both phantoms active.
        Assert.Equal(40f, Scene.Player.transform.position.y, 0);
        GameObject white = GameObject.Find("WhitePhantom"), black = GameObject.Find("BlackPhantom");
        Assert.True(white.GetComponent<Phantom>().active && black.GetComponent<Phantom>().active);
        // The ground swords show both looks of their random pick.
        var looks = new HashSet<string>();
        // 5 s of sampling at 0.1 s; both stand clips must show on some sword.
        for (int i = 0; i < 50; i++)
        {
            Scene.Do("wait 0.1");
            foreach (GroundSword s in Object.FindObjectsOfType<GroundSword>())
            {
                looks.UnionWith(new[] { "GroundSword_stand", "GroundSword_stand 1" }.Where(l => Playing(s.gameObject, l)));
            }
        }
        Assert.Equal(2, looks.Count);
        // Takes the first weapon found and measures how far it moves in 0.02 s.
        Weapon weapon = Object.FindObjectsOfType<Weapon>()[0];
        Vector2 at = weapon.transform.position;
        Scene.Do("wait 0.02");
        // A launched weapon pushes along its flight, not its angle at spawn.
        Vector2 flight = ((Vector2)weapon.transform.position - at).normalized, kb = weapon.GetComponent<AttackPlayer>().kbDir;
        // For a unit kbDir, a dot product over 0.99 leaves under about 8 degrees between flight
        // and push.
        Assert.True(flight.x * kb.x + flight.y * kb.y > 0.99f);

        // The first kill does not end white: it turns to Sword_appear with 60 hp and moves over
        // 0.5 in 2.8 s.
        Kill(white);
        Scene.Do("wait 0.1");
        Assert.True(Playing(white, "Sword_appear"));
        Assert.Equal(60, white.GetComponent<EnemyController>().hp);
        Vector3 from = white.transform.position;
        Scene.Do("wait 2.8");
        Assert.True(Vector3.Distance(from, white.transform.position) > 0.5f);
        // The second kill removes white within 4 s, and the field of view ends at 74.3.
        Kill(white);
        Scene.Do("wait 4");
        Assert.True(white == null);
        Assert.Equal(74.3f, Camera.main.fieldOfView, 1);

        // Black is killed twice, 0.1 s apart, to cover both its forms.
        Kill(black);
        Scene.Do("wait 0.1");
        Kill(black);
        // Scene 3 comes only after more than 15 s, and by 18 s.
        Scene.Do("wait 15");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Scene.Do("wait 3");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }
}
