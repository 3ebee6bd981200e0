/*
 * Decides at the start of this battle state whether a ship burst skill fires before a role acts.
 * Begin first checks the ship of the side whose role is current, then the other side. The first
 * ship whose current AP reaches its Burst cost sets UseShipSkill and moves the controller to
 * BS_ROLE_ACTION. If neither ship qualifies, control passes to SwitchToPlayerOrEnemy. The chosen
 * side, ship info and ship data stay in public static fields.
 */
using UnityEngine;

public class BattleChooseActiveRoleState : BattleState
{

    //全体
    public static bool UseShipSkill;

    //私用
    public static bool IsPlayerShip;

    public static ShipInfo shipInfo;
    public static ShipData shipData;

    public BattleChooseActiveRoleState()
        : base()
    {
    }

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Checks the ship skill.
    /// </summary>
    /// <returns><c>true</c>, if ship skill was checked, <c>false</c> otherwise.</returns>
    /// <param name="isPlayerShip">If set to <c>true</c> is player ship.</param>
    private bool CheckShipSkill(bool isPlayerShip)
    {

        shipInfo = myBattleController.GetBattleDataProvider().GetShipInfo(isPlayerShip);

        // Reset on every check, so the flag is true only when a ship actually fires.
        UseShipSkill = false;

        if (shipInfo != null)
        {
            int currentAP = 0;

            if (isPlayerShip)
            {
                currentAP = PlayDataMgr.Instance.CurrentShipAP;
            }
            else
            {
                currentAP = PlayDataMgr.Instance.EnemyCurrentShipAP;
            }

            shipData = shipInfo.shipData;

            // Equal AP is enough: with Burst 100, an AP of 100 fires the skill.
            if (currentAP >= shipData.Burst)
            {//AP equal require AP

                UseShipSkill = true;

                myBattleController.allBattleStates[3].
                    GetComponent<BattleRoleActionState>().myRoleController = null;

                myBattleController.ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
                return true;
            }
        }
        return false;
    }

    public override void Begin()
    {
        base.Begin();

        IsPlayerShip = myBattleController.GetCurrentRoleData().bIsPlayer;
        if (CheckShipSkill(IsPlayerShip))
        {
            return;
        }

        IsPlayerShip = !IsPlayerShip;
        if (CheckShipSkill(IsPlayerShip))
        {
            return;
        }

        //パッシブしかスキルがない場合はこっち
        myBattleController.SwitchToPlayerOrEnemy();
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
