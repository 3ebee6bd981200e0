/*
 * Each frame, while tracking is on and a target is attached, this object takes on the target
 * transform's local position.
 */
using UnityEngine;

/* 
 * カメラが追いかける対象を指定できる
 */

public class CameraFollow : MonoBehaviour
{
    private Transform player;                   //追っかけ
    public bool trackPlayer = true;
    
    void Awake() {
    }

    public void AttachPlayerTransform(Transform playerTransform)
    {
        player = playerTransform;
    }
    
    // Update is called once per frame
    void Update()
    {
        TrackPlayer();
    }

    void TrackPlayer()
    {
        if (!trackPlayer || player == null)
        {
            return;
        }

        // This copies local, not world, position, so the two only line up when they share a parent
        // space.
        transform.localPosition = player.localPosition;
    }
}
