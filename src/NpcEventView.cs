/*
 * Carries out the scene side of NPC events: it moves and releases the map camera, swaps tiles and
 * rebuilds the tile map, shows messages and item pickup animations, and spawns clickable event
 * triggers, treasure boxes and marsh triggers. Input goes out through three events: a click on the
 * view raises OnSceneEvent with a null callback, a click on a trigger raises OnNpcEventTrigger
 * with that trigger, and a treasure's OnOpen is passed on as OnOpenTreasure. Placement uses 72
 * units per tile, plus 36 to centre on the tile, and camera moves use blocks of 10 tiles.
 * ShowGetItem needs a trigger to have been clicked first, and ShowGetTreasureItem and GetTreasure
 * need CreateTreasures to have filled the box list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class NpcEventView : MonoBehaviour, INpcEventView {

    /// <summary>
    /// Sprite definition name checked in ReplaceTile; placing a tile whose sprite has this name
    /// plays useOpenDoorClip.
    /// </summary>
    private const string useOpenDoorStr = "dr_gtPushOff";

    public MapPlayController mapPlayController;

    public event Action<Action> OnSceneEvent;
    public event Action<GameObject> OnNpcEventTrigger;

    public event Action<TreasureKind, int, int> OnOpenTreasure;

    public AudioClip GetItemSoundEffect;


    public GameObject NpcEventTriggerPrefab;

    public GameObject MarshTriggerPrefab;
    public GameObject CircleAni;
    public GameObject TreasureRoot;
    public UILabel MessageLabel;
    public UITexture IconSprite;
    public AudioClip useOpenDoorClip;
    /// <summary>
    /// Delay read by waitCoroutine. MoveCamera sets it just before starting the coroutine, which
    /// builds its WaitForSeconds at once, so the value is taken when the coroutine starts.
    /// </summary>
    private float waitTime;

    public GameObject NpcEventTriggerRoot;
    /// <summary>
    /// Boxes built by the latest CreateTreasures call, searched by Row and Col when showing loot or
    /// answering GetTreasure.
    /// </summary>
    private List<Treasure> treasureBoxs = new List<Treasure>();
    /// <summary>
    /// Last clicked NPC event trigger; ShowGetItem starts its icon animation from here and does
    /// nothing while it is null.
    /// </summary>
    private GameObject npcEventTrigger;

    public GameObject treasurePrefab;

    private void Awake() {
        // The whole view is clickable, and each click raises OnSceneEvent with no callback.
        UIEventListener.Get(gameObject).onClick = OnClickView;
    }

    public void TrackPlayer(bool b) {
        if (mapPlayController.myCameraFollow != null) {
            mapPlayController.myCameraFollow.trackPlayer = b;
        }
    }

    private void OnClickView(GameObject g) {
        if (OnSceneEvent != null) {
            OnSceneEvent(null);
        }
    }

    /// <summary>
    /// With showAni true the circle animation follows the text, shown for non-empty text and hidden
    /// for null or empty; with showAni false it is always hidden.
    /// </summary>
    public void SetMessage(string s, bool showAni = true) {
        MessageLabel.text = s;
        if (showAni) {
            if (!string.IsNullOrEmpty(s)) {
                CircleAni.SetActive(true);
            } else {
                CircleAni.SetActive(false);
            }
        } else {
            CircleAni.SetActive(showAni);
        }
    }

    IEnumerator waitCoroutine() {
        yield return new WaitForSeconds(waitTime);
        TrackPlayer(true);
    }

    /// <summary>
    /// block.x is the block row and block.y the column; a block is 10 tiles of 72 units, and the
    /// 0.5 centres it, so block (1, 2) puts the camera at x 1800, y 1080. Tracking stays off after
    /// the jump, and only a positive time schedules it to turn back on.
    /// </summary>
    public void MoveCamera(Vector2 block, float time) {
        TrackPlayer(false);
        mapPlayController.myCameraFollow.transform.localPosition = new Vector3((block.y + 0.5f) * 10f * 72f, (block.x + 0.5f) * 10f * 72f, mapPlayController.myCameraFollow.transform.localPosition.z);

        if (time > 0) {
            waitTime = time;
            StartCoroutine(waitCoroutine());
        }
    }

    public void ReplaceTile(int layer, Vector2 pos, int tile, bool canPlaySound) {
        tk2dTileMap tileMap = mapPlayController.TileMap.GetComponent<tk2dTileMap>();
        if (tileMap) {
            tileMap.SetTile((int)pos.x, (int)pos.y, layer, tile);
            if (canPlaySound) {
                // Only a tile index inside the sprite collection is looked up, so a negative or
                // out-of-range tile is still set but never plays the door sound.
                if (tile >= 0 && tile < tileMap.SpriteCollectionInst.spriteDefinitions.Length) {
                    tk2dSpriteDefinition spriteDefin = tileMap.SpriteCollectionInst.spriteDefinitions[tile];
                    if (spriteDefin != null && spriteDefin.name == useOpenDoorStr) {
                        PlaySound(useOpenDoorClip);
                    }
                }
            }
        }
    }

    public void BuildMap() {
        tk2dTileMap tileMap = mapPlayController.TileMap.GetComponent<tk2dTileMap>();
        if (tileMap) {
            tileMap.Build();

            GameObject rdObj = tileMap.renderData;
            tk2dTileMapData tileData = tileMap.data;
            if (rdObj && tileData) {
                // Done after Build so the freshly built render object is moved back by the map's
                // tile origin.
                rdObj.transform.localPosition = -tileData.tileOrigin;
            }
        }
    }

    public void SetExit(int row, int col, int exit) {
        // Updates the small map sprite and the controller's exit state for the same block
        // together.
        mapPlayController.smallMapRoot.OpenExit(row, col, exit);
        mapPlayController.SetExit(row, col, exit);
    }

    public void PlaySound(AudioClip ac) {
        if (ac) {
            App.playSound(ac);
        }
    }

    public void ShowGetItem(int itemID) {
        if (npcEventTrigger == null) {
            return;
        }
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, IconSprite);
        IconSprite.alpha = 1;
        // The icon fades from full to zero over 2.5 seconds while rising 100 units from the
        // clicked trigger's position; both tweens act on the one shared IconSprite.
        TweenAlpha.Begin(IconSprite.gameObject, 2.5f, 0);
        IconSprite.transform.localPosition = npcEventTrigger.transform.localPosition;
        Vector3 moveTo = new Vector3(IconSprite.transform.localPosition.x, IconSprite.transform.localPosition.y + 100, IconSprite.transform.localPosition.z);
        TweenParms tp = new TweenParms().Prop("localPosition", moveTo);
        HOTween.To(IconSprite.transform, 2.5f, tp);

        PlaySound(GetItemSoundEffect);
    }

    public void ShowGetTreasureItem(TreasureKind kind, int itemID, int row, int col) {
        // Finds the box at the given row and column; with no match nothing is shown and no sound
        // plays.
        Treasure tb = null;
        for (int i = 0; i < treasureBoxs.Count; i++) {
            if (treasureBoxs[i].Row == row && treasureBoxs[i].Col == col) {
                tb = treasureBoxs[i];
                break;
            }
        }
        if (tb == null) {
            return;
        }
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, IconSprite);
        IconSprite.alpha = 1;
        TweenAlpha.Begin(IconSprite.gameObject, 2.5f, 0);
        IconSprite.transform.localPosition = tb.transform.localPosition;
        Vector3 moveTo = new Vector3(IconSprite.transform.localPosition.x, IconSprite.transform.localPosition.y + 100, IconSprite.transform.localPosition.z);
        TweenParms tp = new TweenParms().Prop("localPosition", moveTo);

        PlaySound(GetItemSoundEffect);
        // The fade and the sound start now, but the particle effect and the rise wait a frame; tp
        // is captured, so the rise still ends 100 units above the box.
        StartCoroutine(Util.runAtNextFrame(() => {
            this.ShowEffect(kind, tb.gameObject);
            HOTween.To(IconSprite.transform, 2.5f, tp);
        }));
    }

    private void ShowEffect(TreasureKind kind, GameObject g) {
        GameObject fx = null;
        // Only Rare and Normal kinds get an effect; any other kind leaves fx null and skips the
        // rest.
        if (kind == TreasureKind.Rare) {
            fx = EffectManager.CreateEffect(EffectManager.fX_Overstar_map_02Name, g);
        } else if (kind == TreasureKind.Normal) {
            fx = EffectManager.CreateEffect(EffectManager.fX_Overstar_map_01Name, g);
        }
        if (fx) {
            ParticleSystem[] pss = fx.GetComponentsInChildren<ParticleSystem>();
            foreach (var ps in pss) {
                // Each particle system's start size is multiplied by 360 and its local x and y are
                // halved, so a child at (4, 2) moves to (2, 1).
                ps.startSize *= 360;
                Vector3 pos = ps.gameObject.transform.localPosition;
                ps.gameObject.transform.localPosition = new Vector3(pos.x * 0.5f, pos.y * 0.5f, pos.z);
            }
            // The lifetime comes from the ParticleSystem on the effect's root object, not from its
            // children.
            Destroy(fx, fx.GetComponent<ParticleSystem>().duration);
        }
    }

    public void CreateNpcEventTrigger(int eventID, NpcEventData data) {
        GameObject eventTrigger = NGUITools.AddChild(NpcEventTriggerRoot, NpcEventTriggerPrefab);
        if (eventTrigger) {
            // Centre of tile (X, Y) at z -10, scaled to one 72-unit tile; X 3, Y 1 gives (252,
            // 108).
            eventTrigger.transform.localPosition = new Vector3(data.X * 72 + 36f, data.Y * 72 + 36f, -10);
            eventTrigger.transform.localScale = new Vector3(72f, 72f, 1);
            eventTrigger.GetComponent<NpcEventTrigger>().ID = eventID;
            UIEventListener.Get(eventTrigger).onClick = OnClickNpcEventTrigger;
        }
    }

    private void OnClickNpcEventTrigger(GameObject g) {
        npcEventTrigger = g;
        // The collider is turned off before the event is raised, so this trigger takes no further
        // clicks unless its collider is enabled again.
        npcEventTrigger.collider.enabled = false;
        if (OnNpcEventTrigger != null) {
            OnNpcEventTrigger(npcEventTrigger);
        }
    }

    public void SetColliderEnabled(bool b) {
        gameObject.collider.enabled = b;
    }

    public void SetMapColliderEnabled(bool b) {
        mapPlayController.m_allScreenCollider.enabled = b;
    }

    public void SetWeatherPanel(WeatherUIKind kind) {
        if (mapPlayController.weatherView != null) {
            mapPlayController.weatherView.SetPanelDepth(kind);
        }
    }

    public void CreateTreasures(IList<TreasureSpawn> ts) {
        // The list is cleared before the null check, so passing null leaves no boxes to find.
        treasureBoxs.Clear();
        if (ts == null) {
            return;
        }
        for (int i = 0; i < ts.Count; i++) {
            // NpcGet treasures get no box on the map.
            if (ts[i].Kind == TreasureKind.NpcGet) {
                continue;
            }
            GameObject treasureBox = NGUITools.AddChild(TreasureRoot, treasurePrefab);
            if (treasureBox) {
                // Centred on its tile at z -0.15 and enlarged to 1.3 times the prefab scale.
                treasureBox.transform.localPosition = new Vector3(ts[i].position.x * 72f + 36f, ts[i].position.y * 72f + 36f, -0.15f);
                treasureBox.transform.localScale *= 1.3f;
                Treasure tb = treasureBox.GetComponent<Treasure>();
                if (tb) {
                    tb.SetData(ts[i]);
                    tb.OnOpen += OnClickTreasure;
                    treasureBoxs.Add(tb);
                    // An ItemID of -1 means the box has nothing left, so it is created already
                    // open.
                    if (ts[i].ItemID == -1) {
                        tb.Open = true;
                    }
                }
            }
        }
    }

    private void OnClickTreasure(TreasureKind kind, int row, int col) {
        if (OnOpenTreasure != null) {
            OnOpenTreasure(kind, row, col);
        }
    }

    public void CreateMarsh(Vector2 marsh) {
        // Created with no parent and placed at the centre of its tile, keeping the prefab's z.
        GameObject marshTrigger = NGUITools.AddChild(null, MarshTriggerPrefab);
        if (marshTrigger) {
            marshTrigger.transform.localPosition = new Vector3(marsh.x * 72f + 36f, marsh.y * 72f + 36f, marshTrigger.transform.localPosition.z);
        }
    }

    // Update is called once per frame
    void Update() {
    }

    public Treasure GetTreasure(int x, int y) {
        // x is matched against Row and y against Col; returns null when no box is there.
        int index = treasureBoxs.FindIndex(t => t.Row == x && t.Col == y);
        if (index > -1) {
            return treasureBoxs[index];
        }
        return null;
    }

    public void PlayTreasureSound() {
        PlaySound(GetItemSoundEffect);
    }
}
