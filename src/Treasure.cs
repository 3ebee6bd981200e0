using System;
using UnityEngine;

/// <summary>
/// A chest on the map at its spawn's tile (Row is the spawn's x, Col its y, as the repository
/// looks chests up). A tap opens a closed chest once and raises OnOpen with its kind and place.
/// </summary>
public class Treasure : MonoBehaviour {

    public event Action<TreasureKind, int, int> OnOpen;

    public UISprite ChestSprite;

    private TreasureKind kind;
    private bool open;

    public int Row { get; private set; }
    public int Col { get; private set; }

    public bool Open {
        get {
            return open;
        }
        set {
            open = value;
            ChestSprite.spriteName = open ? "Chest_Open" : (kind == TreasureKind.Rare ? "Chest_Good" : "Chest_Normal");
        }
    }

    void Awake() {
        UIEventListener.Get(gameObject).onClick = OnClickTreasure;
    }

    public void SetData(TreasureSpawn spawn) {
        Row = (int)spawn.position.x;
        Col = (int)spawn.position.y;
        kind = spawn.Kind;
        Open = false;
    }

    private void OnClickTreasure(GameObject g) {
        if (open) {
            return;
        }
        Open = true;
        if (OnOpen != null) {
            OnOpen(kind, Row, Col);
        }
    }
}
