/*
 * Holds the grid block whose treasure an item event grants.
 */
using UnityEngine;

public class EventItem
{
    public Vector2 treasure; // 要獲得寶物的格子
}
