/*
 * Keeps every child SpriteRenderer, inactive ones included, at SpriteColor's alpha, leaving each
 * child's RGB unchanged.
 */
using UnityEngine;

public class SpriteChildrenBatchController : MonoBehaviour
{
    public Color SpriteColor;

    void OnEnable()
    {
        // Passing true includes children that are currently inactive.
        SpriteRenderer[] ChildRenderArray = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer RefToChild in ChildRenderArray)
        {
            Color NewChildColor = new Color(RefToChild.color.r, RefToChild.color.g, RefToChild.color.b, SpriteColor.a);
            RefToChild.color = NewChildColor;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Repeated every frame, so children added later and changes to SpriteColor.a are picked
        // up.
        SpriteRenderer[] ChildRenderArray = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer RefToChild in ChildRenderArray)
        {
            Color NewChildColor = new Color(RefToChild.color.r, RefToChild.color.g, RefToChild.color.b, SpriteColor.a);
            RefToChild.color = NewChildColor;
        }
    }
}
