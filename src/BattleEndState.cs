/*
 * Finishes a battle by reporting the result and showing the matching result screen, with the path
 * chosen by which inspector views are assigned. With a PvP result view, it reports through
 * ServerProxy.exitPVP and fills that view from the reply. With both trial views, it reports
 * through exitBattle and shows either the victory view or the final rank. Otherwise it tears down
 * the play menu and shows the local win or lose ranking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleEndState : BattleState
{
	public event Action<bool> OnBattleEnd;

	public PvpResultView pvpResultView;
    public TrialVictoryView trialVictoryView;
    public GameObject TrialEndView;

	public RankingBoardUIController myRankingBoardUIController;

	public bool isWinner = false;

	public override void Init()
	{
		base.Init();
	}
	
	public override void Begin()
	{
		base.Begin();

		// Resets to normal speed, because the init state sets timeScale to the chosen play speed.
		Time.timeScale = 1.0f;
		
		myBattleController.battleUIController._EnableBattleCommand(false);

		// A Unity object tests false when it is unassigned, so an empty field falls through to the
		// next branch.
		if ( pvpResultView ) {
			ServerProxy.exitPVP ( isWinner, delegate(Result result, object data) {
				PvpResultData d = new PvpResultData();
				Dictionary<string, object> dic = data as Dictionary<string, object>;

				// Each missing key leaves the matching field as PvpResultData constructs it.
				object outObject = 0;
				if ( dic.TryGetValue("earnPrestige", out outObject) ) {
					d.prestige = Convert.ToInt32(outObject);
				}
				if ( dic.TryGetValue("oldRank", out outObject) ) {
					d.rank = Convert.ToInt32(outObject);
				}
				if ( dic.TryGetValue("newRank", out outObject) ) {
					d.newRank = Convert.ToInt32(outObject);
				}
				if ( dic.TryGetValue("earnScore", out outObject) ) {
					d.score = Convert.ToInt32(outObject);
				}
				if ( dic.TryGetValue("earnPirateCoin", out outObject) ) {
					d.pirateCoin = Convert.ToInt32(outObject);
				}

				if ( dic.TryGetValue("playInPVPResetTime", out outObject) ) {
					d.playInPvpResetTime = Convert.ToBoolean(outObject);
				}

				// Example: oldRank 12 and newRank 15 outside the reset window post a marquee with
				// 15, while an equal or lower newRank posts nothing.
				if ( !d.playInPvpResetTime && d.rank < d.newRank ) {
					MarqueeView.AddMarqueeMySelf( MarqueeType.ContestRank10, d.newRank, 0 );
				}

				bool win = false;
				if ( dic.TryGetValue("win", out outObject) ) {
					win = Convert.ToBoolean(outObject);
				}
				Util.Log("Server Rtn Win: " + win);
				// The win flag shown here comes from the server reply rather than from isWinner,
				// and it defaults to false when the key is absent.
				pvpResultView.SetData ( win, d );
			});
		}
        else if (trialVictoryView && TrialEndView) {
            ServerProxy.exitBattle(true, delegate(Result result, object data) {
				if (result == Result.SUCCESS) {
					UpdatedItemData getItemData = null;
					int getCrystal = 0;
					object outObject = 0;
					Dictionary<string, object> dic = data as Dictionary<string, object>;
					
					bool win = false;
					if ( dic.TryGetValue("win", out outObject) ) {
						win = Convert.ToBoolean(outObject);
					}
					Util.Log("Server Rtn Win: " + win);
					if (win) {
						if (dic.TryGetValue("gotItem", out outObject)) {
							getItemData = Util.convertObject<UpdatedItemData>(outObject);
						}
						if (dic.TryGetValue("gotCrystal", out outObject)) {
							getCrystal = Convert.ToInt32(outObject);
						}
						trialVictoryView.SetData(getCrystal, getItemData);
						trialVictoryView.gameObject.SetActive(true);
					}
                    else {
                        // On a loss, the end view appears only if the reply includes selfRank.
                        if (dic.TryGetValue("selfRank", out outObject)) {
                            TrialEndView.SetActive(true);
                            TrialEndView.GetComponent<TrialEndView>().SetData(Convert.ToInt32(outObject));
                        }
                    }
				}
				else if (result != Result.ERR_HANDLED) {
					SimpleMsgBox.ShowMsg(result);
				}
			});
        }
		else {
			PlayMenuUI.DestroyUI();

			SimpleMsgBox.HideMsgBox();

			// The upgrade hint is enabled only after a loss.
			UpgradeHintView.ShowUpgradeHint = !isWinner;

			if ( isWinner ) {
				myBattleController.battleUIController.WinRankingBegin();
			} else {
				RankingBoardUIController.CreateUI( myBattleController, (controller) => {
					controller. ShowLose();
				});
			}
		}
	}

	
	public override void Run()
	{
		base.Run();
	}
	
	public override void End()
	{
		base.End();
	}
}
