/*
 * Each frame this sets the beam sprite's sorting order from its world height and tints it with the
 * colour of the linked casting circle.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightBeamSortOrder : MonoBehaviour
{
    public GameObject MyCastingCircle;
    private SpriteRenderer SprRen;
    public int SortOrderFar =16;
    public int SortOrderClose=31;
    private CastingCircleScripter ColorRef;
    // Start is called before the first frame update
    void Start()
    {
        // Components are looked up once in Start, and Update uses both of them.
        if (gameObject.GetComponentInChildren<SpriteRenderer>())
        {
            SprRen = gameObject.GetComponentInChildren<SpriteRenderer>();
        }

        if (MyCastingCircle)
        {
            if (MyCastingCircle.GetComponent<CastingCircleScripter>())
            {
                ColorRef = MyCastingCircle.GetComponent<CastingCircleScripter>();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        SprRen.sortingOrder = SortOrderFar;
        
        // With the defaults, y = 1.2 gives order 31 and y = 0.5 gives order 16.
        if (transform.position.y>=1)
        {
            SprRen.sortingOrder = SortOrderClose;
        }
        
        // Only RGB comes from CastingCircleTint; the sprite keeps its own alpha, so alpha set
        // elsewhere is kept.
        Color NewBeamColor = new Color(ColorRef.CastingCircleTint.r, ColorRef.CastingCircleTint.g, ColorRef.CastingCircleTint.b, SprRen.color.a);
        SprRen.color = NewBeamColor;
    }
}
