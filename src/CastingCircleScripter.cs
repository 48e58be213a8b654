using UnityEngine;

public class CastingCircleScripter : MonoBehaviour
{
    /// <summary>
    /// Tint that LightBeamSortOrder copies, RGB only, onto its beam sprite each frame.
    /// </summary>
    public Color CastingCircleTint;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
