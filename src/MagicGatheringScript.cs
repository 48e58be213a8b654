using UnityEngine;

public class MagicGatheringScript : MonoBehaviour
{
    public Color ParticleEffectTint;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Children are fetched every frame, so particle renderers added later also get tinted.
        MeshRenderer[] AllParticleRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer TempRenderer in AllParticleRenderers)
        {
            // Accessing .material makes a per-renderer material instance.
            TempRenderer.material.SetColor("_TintColor", ParticleEffectTint);
        }
    }
}
