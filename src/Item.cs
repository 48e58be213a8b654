/*
 * Abstract, serializable base asset type shared by consumables and equipment.
 */
using UnityEngine;

[System.Serializable]
public abstract class Item : ScriptableObject
{
}
