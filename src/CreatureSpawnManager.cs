using UnityEngine;

/// <summary>Keeps the creature that a maze block's room holds.</summary>
public class CreatureSpawnManager : MonoBehaviour {

    /// <summary>The creature the room holds.</summary>
    public GameObject spawnedCreature;
}
