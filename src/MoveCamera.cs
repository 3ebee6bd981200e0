using UnityEngine;

/// <summary>
/// Move camera.
/// </summary>
public class MoveCamera
{
    //===========================================
    // Public Attributes
    //===========================================
    public Vector2 block;
    public AudioClip sound;
    /// <summary>
    /// Duration of the camera move; sound is an optional clip played with it.
    /// </summary>
    public float time; // 執行的時間
}
