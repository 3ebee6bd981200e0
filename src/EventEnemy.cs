using UnityEngine;

/// <summary>
/// Event enemey.
/// </summary>
public class EventEnemy
{
    //===========================================
    // Public Attributes
    //===========================================
    public int ID;
    /// <summary>
    /// Enemy ID and count; fold only tracks whether the inspector panel is collapsed.
    /// </summary>
    public int quantity;
    public bool fold;
}
