using UnityEngine;

/// <summary>
/// Scroll view item.
/// </summary>
public class ScrollViewItem : MonoBehaviour
{
}
