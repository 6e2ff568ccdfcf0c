// Host standing in for Unity's part: the tutorial scene (1) with the guide, the dummy, the finger and the bubble.
using UnityEngine;
using UnityEngine.UI;
using static Common;

static class TutorialScene
{
    static GameObject broFireball, broGroundFire, darkLight;

    /// <summary>
    /// Layout (world units): player starts at (0,-4) and walks in; the guide stands at (0,0.5), the dummy at
    /// (2.5,1.5); step 6's fire wall runs along y = 5 and the guide flashes to (0,6) behind it, where the
    /// zone the player must reach lies (in view from the wall: the camera sees 1.7 up). One active area covers the
    /// field so the flash works anywhere.
    /// </summary>
    public static void Build()
    {
        Prefabs();
        var player = LevelBase(new Vector3(0, -4, 0));
        var start = Obj("PlayerStartPoint", null, new Vector3(0, -4, 0));
        var light = Obj("Directional Light").AddComponent<Light>();
        Box(Obj("FlashArea", null, new Vector3(0, 2, 0)), new Vector2(14, 16), true).gameObject.AddComponent<ActiveArea>();

        // The zone behind the fire wall (step 6) and the wall itself, both off until needed.
        var zone = Obj("FlashTargetZone", null, new Vector3(0, 6, 0));
        Box(zone, new Vector2(6, 1.5f), true);
        var isPlayerIn = Add<ColliderControl>(zone, ("targetTag", "Player"));
        zone.SetActive(false);
        var wall = Obj("GroundFireCollider", null, new Vector3(0, 5, 0));
        Box(wall, new Vector2(6, 0.5f), false);
        wall.SetActive(false);

        var controllerGo = Obj("TutorialController");
        var bgm = controllerGo.AddComponent<AudioSource>();
        bgm.clip = Sound("TutorialTheme", 120f);
        bgm.loop = true;
        bgm.Play();
        var controller = controllerGo.AddComponent<TutorialController>();

        // The speech bubble on a world canvas; its clips are the steps' lessons.
        var canvas = Obj("TutorialCanvas");
        var bubbleGo = Obj("TutorialBubble", canvas.transform);
        var bubble = Add<TutorialBubbleController>(bubbleGo, ("tutorialBubbleGroup", Group(bubbleGo, 0f)),
            ("animator", Anim(bubbleGo, Loops("Small Fire Ball", "LavaBall", "Ice Tornado", "Ice Shield", "Lightning Bolt",
                "Flash", "Fire Sign", "Ice Sign", "Lightning Sign"))), ("nextAnimation", "Small Fire Ball"));

        // The finger on the HUD, pointing at world points or at markers beside it on the HUD (it copies their
        // anchored positions), over the bottles and the draw button.
        var hud = Hud.transform;
        var finger = UiObj("Finger", hud, new Vector2(Screen.width * 0.7f, Screen.height * 0.5f), new Vector2(100, 100));
        Img(finger, Color.white);
        var fc = new AnimatorController("Hidden");
        fc.State("Hidden", 1f);
        fc.State("Show", 0.5f).Event(0.5f, "CanChangePos");
        fc.State("Close", 0.3f, "Hidden");
        foreach (var s in new[] { "Drag", "Stay and Drag", "KeepStay", "Click" })
        {
            fc.State(s, 1f, s);
        }
        fc.Trigger("Close", "Close");
        fc.Trigger("Show", "Show");
        var attackPos = UiObj("TeachAttackSkillPos", hud, new Vector2(Screen.width * 0.7f, Screen.height * 0.5f), new Vector2(10, 10));
        var dummy = Enemy("WoodMan", new Vector3(2.5f, 1.5f, 0), 99999f);
        dummy.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var fingerCtl = Add<FingerController>(finger, ("myRect", finger.transform), ("ultraPos", Mark("DrawUltraButton")),
            ("iceBottlePos", Mark("IceBottle")), ("lightningBottlePos", Mark("LightningBottle")),
            ("teachAttackSkillPos", attackPos.transform), ("teachShieldPos", Obj("TeachShieldPos", player.transform, new Vector3(0.6f, 0.6f, 0)).transform),
            ("teachFlashPos", Obj("TeachFlashPos", null, new Vector3(0, 6, 0)).transform), ("lightningUltraPos", dummy.transform),
            ("animator", Anim(finger, fc)), ("tutorialController", controller));

        // The guide ("brother").
        var bro = Obj("Brother", null, new Vector3(0, 0.5f, 0));
        Box(bro, new Vector2(3, 3), true);
        bro.AddComponent<AudioSource>();
        var broSprite = SpriteChild(bro, "Brother");
        var thumb = Obj("Thumb", bro.transform, new Vector3(0, 1, 0));
        thumb.AddComponent<SpriteRenderer>();
        thumb.transform.localScale = Vector3.zero;
        var mark = Obj("ShockMark", bro.transform, new Vector3(0, 1.3f, 0));
        var markSprite = mark.AddComponent<SpriteRenderer>();
        markSprite.color = new Color(1, 1, 1, 0);
        Add<ShockMarkController>(mark, ("sprite", markSprite));
        var man = Add<TutorialManController>(bro, ("moveSpeed", 3f), ("objThumb", thumb), ("objDarkLight", darkLight),
            ("objGroundFire", broGroundFire), ("objGroundFireCollider", wall), ("objColliderController", zone),
            ("dura", 0.3f), ("str", 0.05f), ("vibrato", 10), ("rand", 90f), ("fadeOut", true), ("fireball", broFireball),
            ("shockMark", mark), ("tutorialBubble", bubble), ("showBubblePoint", Obj("ShowBubblePoint", bro.transform, new Vector3(0, 1.5f, 0)).transform),
            ("tutorialController", controller), ("finger", fingerCtl), ("animator", Anim(bro, BrotherClips())),
            ("directionLight", light), ("mySprite", broSprite), ("woosh", Sound("Woosh", 0.5f)), ("woodHit", Sound("WoodHit", 0.5f)),
            ("brotherExplode", Sound("BrotherExplode", 2f)));

        var dummyCtl = Add<WoodManController>(dummy, ("enemyController", dummy.GetComponent<EnemyController>()),
            ("tutorialController", controller), ("tutorialMan", man));

        // A test object for the inspector's `sw` switch (TestScript's tween move).
        Obj("TestObject", null, new Vector3(-4, 0, 0)).AddComponent<TestScript>();
        var heart = Obj("Heart");
        heart.AddComponent<SpriteRenderer>();
        heart.transform.localScale = Vector3.zero;
        Set(controller, "tutorialCanvas", canvas.AddComponent<Canvas>());
        Set(controller, "sceneCenter", Obj("SceneCenter", null, new Vector3(0, 2, 0)).transform);
        Set(controller, "tutorialMan", man);
        Set(controller, "finger", fingerCtl);
        Set(controller, "tutorialBubble", bubble);
        Set(controller, "isPlayerIn", isPlayerIn);
        Set(controller, "playerStartPoint", start.transform);
        Set(controller, "myAudioSource", bgm);

        Add<Level0Director>(Obj("Director"), ("cameraMovePoint", Obj("CameraMovePoint", null, new Vector3(0, 4.5f, 0)).transform),
            ("brotherMovePoint", Obj("BrotherMovePoint", null, new Vector3(0, 3.5f, 0)).transform),
            ("brotherBackPoint", Obj("BrotherBackPoint", null, new Vector3(0, 3, 0)).transform),
            ("brotherFlashPoint", Obj("BrotherFlashPoint", null, new Vector3(0, 6, 0)).transform),
            ("brother", man), ("heart", heart),
            ("groundFireStartPoint", Obj("GroundFireStartPoint", null, new Vector3(-2.75f, 5, 0)).transform),
            ("groundFireEndPoint", Obj("GroundFireEndPoint", null, new Vector3(2.75f, 5, 0)).transform),
            ("directionLight", light));
    }

    static Transform Mark(string target) =>
        UiObj(target + "Pos", Hud.transform, Ui[target].transform.position, new Vector2(10, 10)).transform;

    /// <summary>
    /// The guide's clips: walking, the ground fire cast (shakes), the fireball at the player (step 4), the flash
    /// (moves him at ChangePos) and the ending's darken (dark lights, shakes, the blast that knocks the player,
    /// the screen flash), after which he is gone.
    /// </summary>
    static AnimatorController BrotherClips()
    {
        var c = Loops("Bro_Idle", "Bro_Walk");
        c.State("Bro_GroundFire", 1.5f, "Bro_Idle").Event(0.2f, "PlayWoodHit").Event(1.2f, "StartShakeCamera");
        c.State("Bro_Fireball", 0.8f, "Bro_Idle").Event(0.3f, "PlayWooshSound").Event(0.4f, "SpellFireBallToPlayer");
        c.State("Bro_Flash", 0.8f, "Bro_Idle").Event(0f, "PlayWooshSound").Event(0.3f, "ChangePos");
        var d = c.State("Bro_Darken", 2.6f, "Bro_Gone");
        for (int i = 0; i < 5; i++)
        {
            d.Event(0.2f + 0.4f * i, "GenDarkLight").Event(0.2f + 0.4f * i, "StartShakeCamera");
        }
        d.Event(1.2f, "IEDarkTheScreen")
            .Event(2.2f, "PlayBrotherExplodeClip").Event(2.3f, "HurtPlayer").Event(2.4f, "DarkTheScreen")
            .Event(2.6f, go => go.GetComponentInChildren<SpriteRenderer>().enabled = false);
        c.State("Bro_Gone", 1f);
        return c;
    }

    static void Prefabs()
    {
        if (broFireball != null)
        {
            return;
        }
        // The guide's fireball: hurts the player, completes step 4 when it meets the ice shield.
        broFireball = Prefab("BroFireball", false);
        Body(broFireball, 0f);
        Box(broFireball, new Vector2(0.3f, 0.3f), true);
        Add<AttackPlayer>(broFireball, ("damage", 10f));
        Add<ColliderControl>(broFireball, ("targetTag", "IceShield"));
        var fc = Loops("Fly");
        fc.State("Explode", 0.4f).Event(0.35f, "KillSelf");
        fc.Trigger("Explode", "Explode");
        Anim(broFireball, fc);
        Add<SmallFireBall>(broFireball, ("moveSpeed", 3f), ("lifeTime", 4f), ("mAudio", broFireball.AddComponent<AudioSource>()),
            ("isAttackEnemy", false));
        SpriteChild(broFireball);

        broGroundFire = Prefab("BroGroundFire", false);
        SpriteChild(broGroundFire);
        var gc = new AnimatorController("Bro_GroundFire_Open");
        gc.State("Bro_GroundFire_Open", 0.3f, "Bro_GroundFire_Burn");
        gc.State("Bro_GroundFire_Burn", 1f, "Bro_GroundFire_Burn");
        gc.State("Bro_GroundFire_Close", 0.85f);
        Anim(broGroundFire, gc);

        darkLight = Prefab("DarkLight", false);
        Add<DarkLightController>(darkLight, ("darklightSprite", SpriteChild(darkLight)));
    }
}
