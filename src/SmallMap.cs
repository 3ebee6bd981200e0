/*
 * Draws the level's small map as a fixed 9 by 9 grid of block sprites, created hidden in Awake and
 * shown as blocks are opened. CreateSmallMap sets up a fresh map, LoadSmallMap restores one from
 * saved IsOpen flags, and both end in ChangeBlock, which opens and shows a block, moves the player
 * marker and recentres the camera. Each block's sprite name encodes its exits, and
 * UpdateSmallMapHint rebuilds the icons under a block (shortcut road, transport, boss, enemy,
 * chest) from the shared map data in MapPlayCommonDefine.StaticDatas. The zoom flag also lives
 * there, so it is shared rather than kept per instance.
 */
using UnityEngine;

/**
 * 关卡中的小地图
 */
public class SmallMap : MonoBehaviour {
	//小地图尺寸
	private const uint rowBlock = 9;//块行数
	private const uint colBlock = 9;//块列数

	public UIButton zoomButton; //缩放按钮
	public UILabel zoomButtonLabel; //缩放按钮UI.Label

	//小地图相机
	public Camera smallMapCamera;

	public GameObject playerPos;

	//当前块行列数
	private uint myRowNum;
	private uint myColNum;

	/// <summary>
	/// Column j sits at x blockWidth*j and row i at y blockWidth*i, so row 0 has the lowest y.
	/// </summary>
	public float blockWidth = 50; //块宽度
	public float cameraMinSize = 0.3f; //缩小时相机尺寸
	public float cameraMaxSize = 1.0f; //放大时相机尺寸

	GameObject[, ] allBlocks = new GameObject[rowBlock, colBlock]; //块对象

	GameObject prefabBlock;
	GameObject prefabShortCut;
	GameObject prefabSmallMapHint;

	void Awake() {
		string smallMapBlock = "UI/MapPlay/SmallMapBlock";
		string smallMapPath = "UI/MapPlay/SmallMapPath";
		string smallMapHint = "UI/MapPlay/SmallMapHint";
		prefabBlock = Resources.Load<GameObject>(smallMapBlock);
		prefabShortCut = Resources.Load<GameObject>(smallMapPath);
		prefabSmallMapHint = Resources.Load<GameObject>(smallMapHint);

		//初始化块
		for (uint i = 0; i < rowBlock; i++) {
			for (uint j = 0; j < colBlock; j++) {
				Vector3 pos = Vector3.zero;
				pos.x += blockWidth * j;
				pos.y += blockWidth * i;

				// Every cell gets a block up front, hidden until a map opens it; the name joins
				// row and column, as in Block34.
				allBlocks[i, j] = NGUITools.AddChild(gameObject, prefabBlock);
				allBlocks[i, j].transform.localPosition = pos;
				allBlocks[i, j].name = string.Format("Block{0}{1}", i, j);
				allBlocks[i, j].SetActive(false);
			}
		}
	}

	// Use this for initialization
	void Start() {
		UIEventListener.Get(zoomButton.gameObject).onClick = OnZoomButtonClick;

		SetZoomIn();
	}
	
	// Update is called once per frame
	void Update() {
	}

	//缩放
	void OnZoomButtonClick(GameObject obj) {
		// Flipping the static flag keeps the choice for any SmallMap that reads it later.
		MapPlayCommonDefine.StaticDatas.smallMapZoomIn = !MapPlayCommonDefine.StaticDatas.smallMapZoomIn;

		SetZoomIn();
	}

	//根据缩放标志设置
	void SetZoomIn() {
		// Zoomed in uses the smaller orthographic size and offers "-" to zoom back out.
		if (MapPlayCommonDefine.StaticDatas.smallMapZoomIn) {
			smallMapCamera.orthographicSize = cameraMinSize;
			zoomButtonLabel.text = "-";
		} else {
			smallMapCamera.orthographicSize = cameraMaxSize;
			zoomButtonLabel.text = "+";
		}
	}

	public void ResetSmallMap() {
		// Only hides the blocks; their sprite names and hint children stay until something
		// rewrites them.
		foreach(var block in this.allBlocks) {
			block.SetActive(false);
		}
	}

	//根据地图数据和地图定义创建小地图
	public void CreateSmallMap(MapPlayCommonDefine.MapData data) {
		for (uint i = 0; i < data.uiRowNum; i++) {
			for (uint j = 0; j < data.uiColNum; j++) {
				if (data.oMapBlocks[i, j] != null) {
					Vector3 pos = Vector3.zero;
					pos.x += blockWidth * j;
					pos.y += blockWidth * i;

					string sSpriteName = GetBlockSpriteName(data.oMapBlocks[i, j].iExits);
					if (allBlocks[i, j]) {
						allBlocks[i, j].GetComponent<UISprite>().spriteName = sSpriteName;

						// With ShowAll set, unopened blocks are hidden and no hints are drawn
						// here, and opened blocks keep their current active state; otherwise any
						// block with an exit or an exit trigger is marked open, shown and given
						// its hints.
						if (MapPlayCommonDefine.StaticDatas.questStageData.ShowAll == 1) {
							if (!data.oMapBlocks[i, j].IsOpen) {
								allBlocks[i, j].SetActive(false);
							}
						} else {
							if (data.oMapBlocks[i, j].iExits != 0 || HasExitTrigger(i, j)) {
								data.oMapBlocks[i, j].IsOpen = true;
								allBlocks[i, j].SetActive(true);
								UpdateSmallMapHint(i, j);
							}
						}
					}
				}
			}
		}

		myRowNum = data.uiRowNum;
		myColNum = data.uiColNum;

		// Always finishes at the start block, which opens and shows it even if nothing above did.
		ChangeBlock(data.uiStartRow, data.uiStartCol);
	}

	public void LoadSmallMap(MapPlayCommonDefine.MapData data) {
		for (uint row = 0; row < data.uiRowNum; row++) {
			for (uint col = 0; col < data.uiColNum; col++) {
				if (data.oMapBlocks[row, col] != null) {
					Vector3 pos = Vector3.zero;
					pos.x += blockWidth * col;
					pos.y += blockWidth * row;

					string blockSpriteName = GetBlockSpriteName(data.oMapBlocks[row, col].iExits);
					if (allBlocks[row, col]) {
						allBlocks[row, col].GetComponent<UISprite>().spriteName = blockSpriteName;
						// Visibility comes straight from the saved IsOpen flag, so blocks opened
						// earlier reappear.
						allBlocks[row, col].SetActive(data.oMapBlocks[row, col].IsOpen);

						if (MapPlayCommonDefine.StaticDatas.questStageData.ShowAll == 0) {
							UpdateSmallMapHint(row, col);
						}
					}
				}
			}
		}

        myRowNum = data.uiRowNum;
        myColNum = data.uiColNum;

        ChangeBlock(data.uiStartRow, data.uiStartCol);
	}

	/// <summary>
	/// exit is the block's new exit bit mask; only the sprite changes, not IsOpen or visibility.
	/// </summary>
	public void OpenExit(int iRow, int iCol, int exit) {
		string spriteName = GetBlockSpriteName(exit);
		if (allBlocks[iRow, iCol]) {
			allBlocks[iRow, iCol].GetComponent<UISprite> ().spriteName = spriteName;
		}
	}

	//更改块并将对应的地图置于其中
	public void ChangeBlock(uint uiRow, uint uiCol) {

		// Opens the block in the shared StaticDatas map, not in the data passed to CreateSmallMap
		// or LoadSmallMap.
		if (!MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[uiRow, uiCol].IsOpen) {
			MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[uiRow, uiCol].IsOpen = true;
		}

		if(allBlocks[uiRow, uiCol] != null) {
			allBlocks[uiRow, uiCol].SetActive(true);
		}
		Vector3 pos = playerPos.transform.localPosition;
		pos.x = blockWidth * uiCol;
		pos.y = blockWidth * uiRow;
		playerPos.transform.localPosition = pos;

		// The camera centre is kept one block in from each edge: with 9 rows, row 8 becomes 7 and
		// row 0 becomes 1, while row 4 stays 4. Columns follow the same rule.
		uint row = 0;
		uint col = 0;
		if (uiRow == myRowNum - 1) {
			row = myRowNum - 2;
		} else if (uiRow == 0) {
			row = 1;
		} else {
			row = uiRow;
		}
		if (uiCol == myColNum - 1) {
			col = myColNum - 2;
		} else if (uiCol == 0) {
			col = 1;
		} else {
			col = uiCol;
		}

		Vector3 cameraPos = Vector3.zero;
		cameraPos.x = blockWidth * col;
		cameraPos.y = blockWidth * row;
		smallMapCamera.transform.localPosition = cameraPos;
	}

	//得到块背景字符串
	string GetBlockSpriteName(int iExits) {
		string sSpriteName = string.Empty;
		// Counts down from MD_LEFT to MD_BOTTOM, adding "1" for each direction with an exit and
		// "0" otherwise, so the digit for the highest direction value comes first.
		for (MapPlayCommonDefine.eMAP_DIR_DEFINE eDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT; eDir >= MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_BOTTOM; eDir--) {
			if (IsExit(iExits, eDir)) {
				sSpriteName += "1";
			} else {
				sSpriteName += "0";
			}
		}
		return sSpriteName;
	}

	//已知某一地图的四向通道状态，判断此地图某一方向是否存在通道
	bool IsExit(int iExits, MapPlayCommonDefine.eMAP_DIR_DEFINE eDir) {
		// Direction value n selects bit n: with exits 5 (binary 101), directions 0 and 2 are exits
		// and 1 is not.
		int iDir = 1 << (int)eDir;

		if ((iExits & iDir) != 0) {
			return true;
		}
		return false;
	}
	
	void AddShortCutHint(GameObject blockRoot, MapPlayCommonDefine.MapBlockData blockData) {
		ShortCutDirection startPoint = blockData.shortCutStart;
		ShortCutDirection endPoint = blockData.shortCutEnd;
		// The difference between end and start values picks the road piece: 2 apart is straight, 1
		// or -3 is one turn and -1 or 3 the other, so a difference of 3 counts as one step the
		// opposite way.
		int spinFlag = (int)endPoint - (int)startPoint;
		GameObject shortCutHint;
		string spriteName = null;
		float angle = 0;
		// A start without an end draws RoadShortB turned toward the start, and an end without a
		// start draws RoadShortA turned toward the end; any direction not listed keeps angle 0.
		if (startPoint != ShortCutDirection.Invalid && endPoint == ShortCutDirection.Invalid) {
			spriteName = "RoadShortB";
			if (startPoint == ShortCutDirection.Up) {
				angle = 90;
			} else if (startPoint == ShortCutDirection.Left) {
				angle = 180;
			} else if (startPoint == ShortCutDirection.Down) {
				angle = 270;
			}
		} else if (blockData.shortCutStart == ShortCutDirection.Invalid && blockData.shortCutEnd != ShortCutDirection.Invalid) {
			spriteName = "RoadShortA";
			if (endPoint == ShortCutDirection.Up) {
				angle = 90;
			} else if (endPoint == ShortCutDirection.Left) {
				angle = 180;
			} else if (endPoint == ShortCutDirection.Down) {
				angle = 270;
			}
		} else if (System.Math.Abs(spinFlag) == 2) {
			spriteName = "RoadA";
			if (startPoint == ShortCutDirection.Up) {
				angle = 270;
			} else if (startPoint == ShortCutDirection.Right) {
				angle = 180;
			} else if (startPoint == ShortCutDirection.Down) {
				angle = 90;
			}
		} else if (spinFlag == 1 || spinFlag == -3) {
			spriteName = "RoadTurnA";
			if (startPoint == ShortCutDirection.Left) {
				angle = 90;
			} else if (startPoint == ShortCutDirection.Down) {
				angle = 180;
			} else if (startPoint == ShortCutDirection.Right) {
				angle = 270;
			}
		} else if (spinFlag == -1 || spinFlag == 3) {
			spriteName = "RoadTurnB";
			if (startPoint == ShortCutDirection.Left) {
				angle = 90;
			} else if (startPoint == ShortCutDirection.Down) {
				angle = 180;
			} else if (startPoint == ShortCutDirection.Right) {
				angle = 270;
			}
		}
		// When both ends are Invalid the difference is 0, nothing matches and no road is added;
		// depth 2 keeps a road under the icons at 4 and 5.
		if (spriteName != null) {
			shortCutHint = NGUITools.AddChild(blockRoot, prefabShortCut);
			UISprite sprite = shortCutHint.GetComponent<UISprite>();
			if (sprite != null) {
				sprite.spriteName = spriteName;
				shortCutHint.transform.localEulerAngles = new Vector3(0, 0, angle);
				sprite.depth = 2;
			}
		}
	}
	
	public void UpdateSmallMapHint(uint iRow, uint iCol) {
		// With ShowAll set no hints are drawn, so the block's old children are left in place.
		if (MapPlayCommonDefine.StaticDatas.questStageData.ShowAll == 1) {
			return;
		}
		GameObject blockRoot = this.allBlocks[iRow, iCol];
		MapPlayCommonDefine.MapBlockData blockData = MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[iRow, iCol];
		//先清除
		foreach (Transform child in blockRoot.transform) {
            Destroy(child.gameObject);
        }
		//重新设置
		this.AddShortCutHint(blockRoot, blockData);
		TreasureSpawn treasureSpawn = this.HasTreasure(iRow, iCol);
		var hasElite = blockData.eliteEnemys.Count > 0;
		var hasEnemy = blockData.enemys.Count > 0;
		GameObject hint;
		// Transport icon at depth 5: Start, End shown as Exit, and any type other than NO shown as
		// Transport.
		if (blockData.TransType == TransportType.Start) {
			hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
			UISprite sprite = hint.GetComponent<UISprite>();
			if (sprite != null) {
				sprite.spriteName = "Start";
				sprite.depth = 5;
			}
		} else if (blockData.TransType == TransportType.End) {
			hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
			UISprite sprite = hint.GetComponent<UISprite>();
			if (sprite != null) {
				sprite.spriteName = "Exit";
				sprite.depth = 5;
			}
		} else if (blockData.TransType != TransportType.NO) {
			hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
			UISprite sprite = hint.GetComponent<UISprite>();
			if (sprite != null) {
				sprite.spriteName = "Transport";
				sprite.depth = 5;
			}
		}
		if (blockData.boss.Count > 0) {//先确定是不是Boss怪,Boss怪只需要显示Boss合适就可以了
			hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
			UISprite sprite_n = hint.GetComponent<UISprite>();
			if (sprite_n != null) {
				sprite_n.spriteName = "Boss";
				sprite_n.depth = 5;
			}
		} else {
			// With enemies present, a chest shows as a combined enemy-and-chest icon; without a
			// chest, an elite outranks plain enemies, so at most one of these icons is drawn. Any
			// kind other than Rare uses the normal chest art.
			if (hasElite || hasEnemy) {//先确定是不是没怪
				if (treasureSpawn != null) {//确定有没有宝箱
					 hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
					 UISprite sprite = hint.GetComponent<UISprite>();
								if (sprite != null) {
										sprite.depth = 4;
										if (treasureSpawn.Kind == TreasureKind.Rare) {//稀有晶石箱子
												sprite.spriteName = "Enemy_ChestGood";
										} else {//普通晶石箱子
												sprite.spriteName = "Enemy_ChestNormal";
										}
								}	
				} else {
					if (hasElite) {//如果有精英怪
				       hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
						UISprite sprite = hint.GetComponent<UISprite>();
								if (sprite != null) {
										sprite.spriteName = "Elite";
										sprite.depth = 4;
							}
					} else if (hasEnemy) {//如果是普通怪
					   hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
						UISprite sprite = hint.GetComponent<UISprite>();
								if (sprite != null) {
										sprite.spriteName = "Enemy";
										sprite.depth = 4;
								}
				}	 
				}			
			} else {//显示标签，可有可无
				if (treasureSpawn != null) {
					hint = NGUITools.AddChild(blockRoot, prefabSmallMapHint);
					UISprite sprite = hint.GetComponent<UISprite>();
					if (sprite != null) {
						sprite.depth = 4;
						if (treasureSpawn.Kind == TreasureKind.Rare) {
							sprite.spriteName = "Chest_Good";
						} else {
							sprite.spriteName = "Chest_Normal";
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first spawn not yet taken whose tile lies in the block; dividing the tile
	/// position by 10 gives the block, with y giving the row, so position (23, 47) falls in row 4,
	/// column 2.
	/// </summary>
	TreasureSpawn HasTreasure(uint row, uint col) {
		var treasures = MapPlayCommonDefine.StaticDatas.treasureSpawns;
		foreach (var t in treasures) {
			if (!t.got) {
				int px = (int)t.position.x;
				int py = (int)t.position.y;
				int r = py / 10;
				int c = px / 10;
				if (r == row && c == col) {
					return t;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Unlike treasure positions, exit triggers hold block indices directly, with x as the row and
	/// y as the column.
	/// </summary>
	bool HasExitTrigger(uint row, uint col) {
		var ts = MapPlayCommonDefine.StaticDatas.exitTriggers;
		foreach (var t in ts) {
			int px = (int)t.x;
			int py = (int)t.y;
			if (row == px && col == py) {
				return true;
			}
		}
		return false;
	}
}
