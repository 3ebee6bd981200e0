using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Report tab of the arena: one line per fight, newest first, with its time, both names and who won.
/// </summary>
public class PvpReportTabView : MonoBehaviour, IPvpReportTabView
{
    public UIGrid grid;
    public UILabel ReportPrefab;

    public void AddDatas(IList<PvpReportInfoData> datas)
    {
        // The list comes oldest first, as PlayerInfo.HasNewPvpReport reads it.
        for (int i = datas.Count - 1; i >= 0; --i)
        {
            var data = datas[i];
            var label = NGUITools.AddChild(grid.gameObject, ReportPrefab.gameObject).GetComponent<UILabel>();
            label.text = string.Format(data.win ? GlobalString.Text_PvpReportWin : GlobalString.Text_PvpReportLose,
                Util.longToDateTime(data.createTime).ToString("MM/dd HH:mm"), data.masterName, data.targetName);
        }
        grid.repositionNow = true;
    }
}
