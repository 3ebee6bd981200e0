/*
 * Receives PVP report entries for the report tab to list.
 */
using System.Collections.Generic;

public interface IPvpReportTabView
{
    void AddDatas(IList<PvpReportInfoData> datas);
}
