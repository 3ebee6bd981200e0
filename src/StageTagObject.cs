/*
 * Fills one stage entry in a quest list from a QuestStageTag: the name, the level requirement
 * label and its color, and the clear, perfect and new-stage markers.
 */
using UnityEngine;

public class StageTagObject : MonoBehaviour 
{
    public int ID;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UISprite NewStageSprite;
	//百分之百clear的標誌
	public GameObject ClearSprite;
	//perfect的標誌
	public GameObject PerfectSprite;
    public Color32 LevelColor = Color.yellow;
    public Color32 WarningColor = Color.red;

    void Start()
    {
    }

	
	public void SetNewStageSprite(bool b){
		NewStageSprite.gameObject.SetActive(b);
	}
	
    /// <summary>
    /// Resets the clear and perfect flags to their off sprites and hides the new-stage marker, so
    /// callers must set those after this call, not before.
    /// </summary>
    public void SetData(QuestStageTag stageTag)
    {
        ID = stageTag.ID;
        NameLabel.text = stageTag.Name;
		SetClearActive(false);
		SetPerfectActive(false);
		NewStageSprite.gameObject.SetActive(false);
		
        if (stageTag.StageLevel > 0)
        {
            // A level of 999 shows the lock text instead of a level limit, and the color check
            // below still runs for it.
            if (stageTag.StageLevel == 999)
                LevelLabel.text = string.Format(GlobalString.Text_StageLock);
            else
                LevelLabel.text = string.Format(GlobalString.Text_LevelLimit, stageTag.StageLevel);
            LevelLabel.gameObject.SetActive(true);
            // For example, at player level 10 a stage needing 12 gets WarningColor, and one
            // needing 10 gets LevelColor.
            if (DataStore.player.Level >= stageTag.StageLevel)
                LevelLabel.color = LevelColor;
            else
                LevelLabel.color = WarningColor;
        }
        else
        {
            LevelLabel.gameObject.SetActive(false);
        }
    }

  	/// <summary>
  	/// The clear marker stays visible either way; only its sprite switches between the on and off
  	/// images.
  	/// </summary>
  	public void SetClearActive(bool b){
  		string spriteName = string.Empty; ;
		if(b)
		{
			spriteName =  "icon_stageclean_on";
				
		}
		else
		{
			spriteName = "icon_stageclean_off";
		}
		ClearSprite.GetComponent<UISprite>().spriteName = spriteName;
	}

    public void SetPerfectActive(bool b)
    {
        string spriteName = string.Empty; ;
        if (b)
        {
            spriteName = "icon_flag_on";

        }
        else
        {
            spriteName = "icon_flag_off";
        }
        PerfectSprite.GetComponent<UISprite>().spriteName = spriteName;
    }
}
