// The tutorial (scene 1) played from the start through examples/Play: its ten steps, the finger, the ending.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Looked up again on every access, so each assertion sees the current tutorial step.
    /// </summary>
    static TutorialController T => Object.FindObjectOfType<TutorialController>();

    /// <summary>
    /// Cast to Vector2, so comparisons with the finger ignore z.
    /// </summary>
    static Vector2 Finger => GameObject.Find("Finger").transform.position;

    /// <summary>
    /// Checks only the state playing now on animator layer 0, not a state being blended into.
    /// </summary>
    static bool Playing(string obj, string state) =>
        GameObject.Find(obj).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    static Vector2 OnScreen(string obj)
    {
        // The target's world position is turned into screen coordinates for comparing with the
        // finger. A target above or below the screen fails here first.
        Vector2 p = Camera.main.WorldToScreenPoint(GameObject.Find(obj).transform.position);
        Assert.InRange(p.y, 0, Screen.height);
        return p;
    }

    // Animation_1 walks the player in; the stick takes him on to the brother, whose bubble opens (step 1).
    static readonly string[] ToStep3 = { "wait 2", "stick 0 1", "wait 0.7", "stick 0 0", "wait 1.5",
        "press cast 0 0", "release cast 2.5 1.5", "wait 3",
        "press cast 0 1.2", "wait 1.5", "release cast 2.5 1.5", "wait 2" };

    /// <summary>
    /// An ice drag, then a tap at one point, which raises a shield. The closing four seconds leave
    /// time for the brother's fireball to arrive.
    /// </summary>
    static readonly string[] Step3To5 = { "press cast 0 0", "release cast 2.5 1.5", "wait 2",
        "press cast 0 0", "release cast 0 0", "wait 4" };

    [Fact]
    public void TheTutorialPlaysThroughItsTenStepsAndTheEndingThenLevel1Loads()
    {
        Scene.Load(1);
        Scene.Do("wait 2");
        // Two seconds in, the entrance has brought the tutorial to step 1 with the player above y
        // = -2.
        Assert.Equal(1, T.tutorialStep);
        Assert.True(Scene.Player.transform.position.y > -2);
        Scene.Do(ToStep3);
        Assert.Equal(3, T.tutorialStep);
        // At step 3 the finger must point at the ice bottle.
        Assert.Equal((Vector2)Common.Ui["IceBottle"].transform.position, Finger);
        Scene.Do("click ice", "wait 1.5");
        Scene.Do(Step3To5);
        // Step 4 ends when the brother's fireball meets the shield, which takes the blow.
        Assert.Equal(5, T.tutorialStep);
        Assert.Equal(Scene.Player.maxHP, Scene.Player.hp);
        // At step 5 the finger moves on to the lightning bottle.
        Assert.Equal((Vector2)Common.Ui["LightningBottle"].transform.position, Finger);
        Scene.Do("click lightning", "wait 1", "stick 0 1", "wait 0.7", "stick 0 0", "wait 1.5",
            "press cast 0.5 1.4", "release cast 2.5 1.5", "wait 1.5");
        Assert.Equal(6, T.tutorialStep);

        // The ground fire walls off the zone; from the wall the finger shows the zone to flash into.
        Scene.Do("wait 14", "stick 0 1", "wait 1.5", "stick 0 0", "wait 1");
        Assert.True(Scene.Player.transform.position.y < 5);
        Assert.Equal(OnScreen("TeachFlashPos"), Finger);
        Scene.Do("press cast 0 6", "release cast 0 6", "wait 1");
        Assert.Equal(7, T.tutorialStep);

        Scene.Do("wait 1");
        Assert.Equal((Vector2)Common.Ui["DrawUltraButton"].transform.position, Finger);
        // The zigzag is the fire sign, the three-point corner that follows is ice, and the later
        // four-point Z is lightning. These are the same shapes the recogniser tests use.
        Scene.Do("click ultra", "draw 600 700 750 300 900 700 1050 300 1200 700", "wait 2");
        Assert.Equal(8, T.tutorialStep);
        Scene.Do("wait 7", "click ultra", "draw 600 700 1200 700 1200 300", "wait 2");
        Assert.Equal(9, T.tutorialStep);

        // The lightning ultimate holds until it strikes the wooden man, at whom the finger points.
        Scene.Do("wait 12", "click ultra", "draw 600 700 1200 700 600 300 1200 300", "wait 2",
            "stick 0 -1", "wait 3.3", "stick 0 0", "wait 0.5");
        Assert.Equal(OnScreen("WoodMan"), Finger);
        Scene.Do("press cast 2.5 1.5", "wait 1", "release cast 2.5 1.5", "wait 8.5");
        Assert.Equal(10, T.tutorialStep);
        EnemyController man = GameObject.Find("WoodMan").GetComponent<EnemyController>();
        // The wooden man must end the lesson still at 99999 hp and not dead.
        Assert.Equal(99999, man.hp);
        Assert.NotEqual(Magink.CharacterState.Death, man.state);

        // The ending, once back at the brother: thumb, heart, darken, the light fades, level 1.
        Scene.Do("stick 0 1", "wait 0.8", "stick 0 0", "wait 2.5");
        Assert.True(GameObject.Find("Thumb").transform.localScale.y > 1);
        Scene.Do("wait 1.5");
        Assert.True(GameObject.Find("Heart").transform.localScale.y > 1);
        Scene.Do("wait 2");
        Assert.True(Playing("Brother", "Bro_Darken"));
        Scene.Do("wait 5");
        // With the light faded to black, the tutorial scene is still active. Five seconds later,
        // build index 2 is.
        Assert.Equal(Color.black, Object.FindObjectOfType<Light>().color);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Scene.Do("wait 5");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheFirstSwitchInSteps3And5SwapsTheLessonAndTheFingerWithoutAdvancing()
    {
        Scene.Load(1);
        Scene.Do(ToStep3);
        TutorialBubbleController bubble = Object.FindObjectOfType<TutorialBubbleController>();
        Scene.Do("click ice", "wait 1.5");
        Assert.Equal(3, T.tutorialStep);
        // The first switch in step 3 changes the bubble's lesson and moves the finger to the cast
        // spot showing a drag, while the step stays at 3.
        Assert.Equal("Ice Tornado", bubble.nextAnimation);
        Assert.True(Playing("TutorialBubble", "Ice Tornado"));
        Assert.Equal((Vector2)GameObject.Find("TeachAttackSkillPos").transform.position, Finger);
        Assert.True(Playing("Finger", "Drag"));
        // A second switch to ice changes nothing: the finger keeps showing the drag.
        Scene.Do("click fire", "wait 0.2", "click ice", "wait 0.2");
        Assert.True(Playing("Finger", "Drag"));

        Scene.Do(Step3To5);
        Scene.Do("click lightning", "wait 1", "stick 0 1", "wait 0.7", "stick 0 0", "wait 1.5");
        Assert.Equal(5, T.tutorialStep);
        Assert.True(Playing("TutorialBubble", "Lightning Bolt"));
        Assert.Equal((Vector2)GameObject.Find("TeachAttackSkillPos").transform.position, Finger);
        Assert.True(Playing("Finger", "Drag"));
    }

    [Fact]
    public void TheFirstUltimateHitOnTheWoodenManInStep9LetsTheHeldUltimateRunOut()
    {
        Scene.Load(1);
        // Step 8 completed, as its ice ultimate leaves it: the next quest comes.
        Scene.Do("set TutorialController TutorialController.tutorialStep 8", "set Brother TutorialManController.isNextQuestCome true",
            "set TutorialController TutorialController.isCurrentQuestComplete true", "wait 2",
            "stick 0 1", "wait 0.7", "stick 0 0", "wait 2", "click ultra", "draw 600 700 1200 700 600 300 1200 300", "wait 2");
        PlayerController p = Scene.Player;
        Assert.Equal(9, T.tutorialStep);
        // Until the wooden man is hit, the countdown stays above 9999, so ten more seconds must
        // not bring it down.
        Assert.True(p.lightningUltraCountDown > 9999);

        Scene.Do("wait 10");
        Assert.True(p.lightningUltraCountDown > 9999);
        Scene.Do("press cast 2.5 1.5", "wait 0.5");
        Assert.Equal(10, T.tutorialStep);
        // The hit moves the tutorial to step 10 and turns the countdown into a real one. Half a
        // second later it must be between 7.5 and 8.4.
        Assert.InRange(p.lightningUltraCountDown, 7.5f, 8.4f);
        Scene.Do("release cast 2.5 1.5", "wait 8.5");
        // Once the countdown reaches zero, the ultimate is over and lightning is locked.
        Assert.Equal(0, p.lightningUltraCountDown);
        Assert.True(p.fLightningMpCantUseTime > 0);
    }
}
