/*
 * Drives one enemy's status widget. Create instantiates the UI prefab under a parent at a given
 * position, Start hides the skill round, HP bar and tombstone, and the other methods toggle those
 * parts and update the HP bar. SetAsBoss restyles the bar with a larger foreground and a taller
 * bar.
 */
using UnityEngine;

public class EnemyStatusObj : MonoBehaviour {

	private static string bossSpriteName = "boss_bar_item";
	private static Vector3 bossSpritePos = new Vector3 (0, 5);
	private static Vector2 bossSpriteSize = new Vector2(122, 30);
	private static int bossBarHeight = 20;

	public GameObject bossSkillRound;
	public GameObject enemyHPBar;
	public GameObject enemyTombstone;

	public UISprite hpBar;
	public UISprite hpForeGround;
	public UISprite hpBackGround;

	public UILabel bossSkillRoundNum;

	// Use this for initialization
	void Start () {
		bossSkillRound.SetActive (false);
		enemyHPBar.SetActive (false);
		enemyTombstone.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns null with a logged error if the prefab cannot be loaded or instantiated.
	/// </summary>
	public static EnemyStatusObj Create (GameObject parent, Vector3 position) {
		GameObject prefab = Resources.Load<GameObject> ("UI/BattlePlay/EnemyStatusObj");
		if (prefab == null) {
			Util.LogError ("Can't load prefab: EnemyStatusObj");
			return null;
		}
		GameObject obj = NGUITools.AddChild (parent, prefab);
		if (obj == null) {
			Util.LogError ("Can't Instantiate object: EnemyStatusObj");
			return null;
		}
		obj.transform.localPosition = position;
		EnemyStatusObj enemyStatusObj = obj.GetComponent<EnemyStatusObj> ();
		return enemyStatusObj;
	}

	public void SetAsBoss () {
		hpForeGround.spriteName = bossSpriteName;
		hpForeGround.width = (int)bossSpriteSize.x;
		hpForeGround.height = (int)bossSpriteSize.y;
		hpForeGround.transform.localPosition = bossSpritePos;

		hpBar.height = bossBarHeight;
		hpBackGround.height = bossBarHeight;
	}
	
	public void ShowBossSkillRound (bool show) {
		bossSkillRound.SetActive (show);
	}
	
	public void SetBossSkillRoundNum (int num) {
		bossSkillRoundNum.text = num.ToString();
	}
	
	public void ShowHPBar (bool show) {
		enemyHPBar.SetActive (show);
	}

	public void SetHPValue (int currentValue, int maxValue) {
		// Fill is current over max as floats, and the sprite follows the fill: 30/100 gives 0.3,
		// which is above 0.25 but not above 0.5, so the middle sprite is used. Exactly 0.5 also
		// gets the middle sprite.
		hpBar.fillAmount = ((float)currentValue) / ((float)maxValue);
		if(hpBar.fillAmount > 0.5f) {
			hpBar.spriteName = CharacterItemObjController.HPSpriteName;
		} else if(hpBar.fillAmount > 0.25f) {
			hpBar.spriteName = CharacterItemObjController.HPMiddleSpriteName;
		} else {
			hpBar.spriteName = CharacterItemObjController.HPLowSpriteName;
		}
	}

    public void ShowTombStone(bool show)
    {
        enemyTombstone.SetActive(show);
    }
	
}
