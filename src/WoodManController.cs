/*
 * A tutorial training dummy that refills its EnemyController hp every frame. Once the tutorial's
 * bubble has played, it marks the current quest complete when the matching spell clone touches it.
 * Which spell counts depends on tutorialController.tutorialStep. Step 4, and any step without a
 * case, ignores all hits. The first LightningUltra hit in step 9 also sets an 8.4-second ultra
 * countdown on the player and the cast area's end time.
 */
using UnityEngine;

public class WoodManController : MonoBehaviour
{
    [SerializeField]
    private EnemyController enemyController;

    [SerializeField]
    private TutorialController tutorialController;

    [SerializeField]
    private TutorialManController tutorialMan;

    private bool isFirstHitByLightningUltra = true;

    void Update()
    {
        // Reset every frame, so no amount of damage can bring the dummy down.
        enemyController.hp = 99999;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Hits that land before the bubble has played never count.
        if(tutorialMan.isPlaySeeTheBubble == false)
            return;

        switch (tutorialController.tutorialStep)
        {
            case 1:
                // Instantiate adds "(Clone)" to the names of spawned copies, so names are matched
                // with that suffix. A renamed spawn would not count.
                if (other.gameObject.name == "Fireball(Clone)")
                {
                    tutorialController.isCurrentQuestComplete = true;
                }
                break;
            case 2:
                if (other.gameObject.name == "Lavaball(Clone)")
                {
                    tutorialController.isCurrentQuestComplete = true;
                }
                break;
            case 3:
                if (other.gameObject.name == "Icetornado(Clone)")
                {
                    tutorialController.isCurrentQuestComplete = true;
                }
                break;
            case 4:
                break;
            case 5:
                // Either of the two lightning bolt clones completes this step.
                if (other.gameObject.name == "LightningBolt(Clone)" || other.gameObject.name == "LightningBoltFirst(Clone)")
                {
                    tutorialController.isCurrentQuestComplete = true;
                }
                break;
            case 9:
                if (other.gameObject.name == "LightningUltra(Clone)")
                {
                    tutorialController.isCurrentQuestComplete = true;

                    // Only the first ultra hit sets the timers. Later hits still complete the
                    // quest but leave the countdown running.
                    if(isFirstHitByLightningUltra == true)
                    {
                        isFirstHitByLightningUltra = false;
                        PlayerController.getInstance().lightningUltraCountDown = 8.4f;
                        // Both timers use the same 8.4 seconds; the end time is measured from the
                        // current Time.time.
                        CastLightningUltraArea.getInstance().ultraEndTime = Time.time + 8.4f;
                    }
                }
                break;
        }

    }
}
