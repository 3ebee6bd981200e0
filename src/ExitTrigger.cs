/*
 * A block, an exit number, four direction flags and a fold flag.
 */
using UnityEngine;

public class ExitTrigger
{
    public Vector2 block;
    public int exit; // 進入地圖會trigger的入口
    public bool up;
    public bool down;
    public bool left;
    public bool right;
    public bool fold;
}
