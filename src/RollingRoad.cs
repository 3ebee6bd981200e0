/*
 * One start-to-end direction pair for a rolling road.
 */
using UnityEngine;

public class RollingRoad
{
    public MapPlayCommonDefine.eMAP_DIR_DEFINE start; // 起始空洞
    public MapPlayCommonDefine.eMAP_DIR_DEFINE end; // 轉接終點
}
