/*
 * One grid block and the rolling road pairs placed on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class RollingBlock
{
    public Vector2 block;
    public IList<RollingRoad> rollingRoads = new List<RollingRoad>();
}
