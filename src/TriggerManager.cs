using UnityEngine;

/// <summary>The trigger of a maze block: when the player walks into it while active, the next blocks are
/// spawned at the block's anchors and the block the player came from is removed.</summary>
public class TriggerManager : MonoBehaviour {

    /// <summary>The kinds of block an anchor can take.</summary>
    public enum BlockAnchorType { Normal, Tunnel, Mixed }

    /// <summary>The kind of block this block's anchors take.</summary>
    public BlockAnchorType anchorType;
    /// <summary>If walking into the trigger grows the maze.</summary>
    private bool _isActive;
    /// <summary>The block whose trigger spawned this block.</summary>
    private GameObject _previousBlock;

    /// <summary>If walking into the trigger grows the maze.</summary>
    public bool IsActive {
        get { return _isActive; }
        set { _isActive = value; }
    }

    /// <summary>Spawns a block at each anchor of this block and removes the block the player came from.</summary>
    void OnTriggerEnter(Collider other) {
        if (!_isActive || other.gameObject.tag != "Player")
            return;
        _isActive = false;

        foreach (Transform child in transform.parent) {
            if (child.gameObject.name != "Anchor")
                continue;
            GameObject prefab = MapManager.Instance.GetRandomPrefab(anchorType);
            GameObject block = Instantiate(prefab, child.position, child.rotation) as GameObject;
            block.name = prefab.name;
            TriggerManager trigger = block.transform.FindChild("Trigger").GetComponent<TriggerManager>();
            trigger._previousBlock = transform.parent.gameObject;
            trigger.IsActive = true;
        }

        if (_previousBlock != null) {
            MapManager.Instance.RemoveBlock(_previousBlock.name);
            Destroy(_previousBlock);
        }
    }
}
