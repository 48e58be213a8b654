/*
 * Shows the hero's or enemy's pre-placed arrow. Start finds both sides' communicators among
 * objects tagged CombatScape. SpawnArrow then points the chosen arrow at its shooter's
 * communicator, so the arrow's hit events reach that side. It also places this object at the
 * team's emitter, optionally swaps the sprite and activates the arrow.
 */
using UnityEngine;

public class ArrowHandlerScript : MonoBehaviour
{
    public GameObject HeroArrow;
    public GameObject EnemyArrow;


    private ArrowDamageScript ArrowSCR;
    private CombatAnimatorCommunicator HeroAnimatorSCR;
    private CombatAnimatorCommunicator EnemyAnimatorSCR;

    public GameObject HeroArrowEmitter;
    public GameObject EnemyArrowEmitter;
    
    // Start is called before the first frame update
    void Start()
    {
        foreach (GameObject Go in GameObject.FindGameObjectsWithTag("CombatScape"))
        {
            if (Go.GetComponent<Animator>() != null)
            {
                if (Go.name == "Hero")
                {
                    HeroAnimatorSCR = Go.GetComponent<CombatAnimatorCommunicator>();
                }
                if (Go.name == "Enemy")
                {
                    EnemyAnimatorSCR = Go.GetComponent<CombatAnimatorCommunicator>();
                }
            }
        }
    }

    public void SpawnArrow(int Team, UnityEngine.Object Visual)
    {
        GameObject Arrow = null;
        // Team 0 is the hero; any other value selects the enemy.
        if (Team == 0)
        {
            Arrow = HeroArrow;
            ArrowSCR = Arrow.GetComponent<ArrowDamageScript>();
            // Moves this handler's own transform, not the arrow's, to the emitter pose.
            this.gameObject.transform.SetPositionAndRotation(HeroArrowEmitter.transform.position, HeroArrowEmitter.transform.rotation);
            ArrowSCR.AttackerCAC = HeroAnimatorSCR;
        }
        else
        {
            Arrow = EnemyArrow;
            ArrowSCR = Arrow.GetComponent<ArrowDamageScript>();
            this.gameObject.transform.SetPositionAndRotation(EnemyArrowEmitter.transform.position, EnemyArrowEmitter.transform.rotation);
            ArrowSCR.AttackerCAC = EnemyAnimatorSCR;
        }

        SpriteRenderer arrowSpriteRenderer = Arrow.GetComponentInChildren<SpriteRenderer>(true);
        // Visual is cast to Sprite; a null reference or a missing renderer keeps the current
        // sprite.
        if (Visual && arrowSpriteRenderer)
        {
            arrowSpriteRenderer.sprite = (Sprite)Visual;
        }
        Arrow.SetActive(true);
    }
}
