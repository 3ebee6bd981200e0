/*
 * An experience table tagged with a type byte, listing the experience needed per level.
 */
using UnityEngine;

public class CardExpData
{
    public byte Type = 0;
    /** リストの２つ目以降が繰り返されます */
    public int[] ExpToNextLevel = null;
}
