using UnityEngine;

public class DamageNumberScript : MonoBehaviour
{
    public GameObject SpawnPointOBJ;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Jumps to the spawn point each time the object is re-enabled, so a pooled number starts at
    /// the right place.
    /// </summary>
    private void OnEnable()
    {
        if (SpawnPointOBJ)
        {
            gameObject.transform.SetPositionAndRotation(SpawnPointOBJ.transform.position, SpawnPointOBJ.transform.rotation);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Deactivates instead of destroying so the object can be enabled again; presumably an
    /// animation event target.
    /// </summary>
    private void KillSelf()
    {
        gameObject.SetActive(false);
    }
}
