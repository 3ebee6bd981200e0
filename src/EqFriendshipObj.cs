/*
 * Holds one row of friendship card slots, filled by the presenter.
 */
using UnityEngine;

public class EqFriendshipObj : MonoBehaviour
{
    public EqFriendshipSubChild[] SubChild;
}
