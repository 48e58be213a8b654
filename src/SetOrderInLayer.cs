/*
 * Each frame, sets the object's sorting group order from its depth, so objects with larger z draw
 * behind nearer ones, shifted by an animator float.
 */
using UnityEngine;

public class SetOrderInLayer : MonoBehaviour
{
    private UnityEngine.Rendering.SortingGroup SG;
    private Animator Ani;
    /// <summary>
    /// Both components are optional; a missing one stays null and Update skips its part.
    /// </summary>
    void Start()
    {
        if (gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>() != null)
        {
            SG = gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>();
        }
        if (gameObject.GetComponent<Animator>() != null)
        {
            Ani = gameObject.GetComponent<Animator>();

        }
        
    }

    void Update()
    {
        if (SG)
        {
            int adjust = 0;
            if (Ani)
            {
                adjust = Mathf.FloorToInt(Ani.GetFloat("Activated"));
            }

            // Scaling z by 10 before rounding up separates depths 0.1 apart, e.g. z = 0.25 gives
            // ceil(2.5) = 3, so order -3 plus the adjustment.
            SG.sortingOrder =  - Mathf.CeilToInt(gameObject.transform.position.z*10) + adjust;
        }
    }
}
