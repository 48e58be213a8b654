using System.Collections.Generic;
using UnityEngine;

public class VFXPoolManager : Singleton<VFXPoolManager>
{
    public List<GameObject> ExplosionObjects;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SpawnExplosion(Unit MyUnit)
    {
        SpawnExplosion(MyUnit.Location);
    }

    public void SpawnExplosion(MapTile MyPosition)
    {
        // When every pooled explosion is active, no further blast is shown, so the pool must be
        // large enough for overlapping blasts.
        GameObject ToSpawn = FindAFreeExplosion();
        if (!ToSpawn)
            return;
        ToSpawn.transform.SetPositionAndRotation(MyPosition.transform.position, MyPosition.transform.rotation);
        // An explosion counts as free again once it is deactivated.
        ToSpawn.SetActive(true);
    }

    GameObject FindAFreeExplosion()
    {
        return ExplosionObjects.Find(x => x.activeInHierarchy == false);
    }
}
