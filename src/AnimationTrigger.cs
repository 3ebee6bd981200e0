/*
 * Forwards a sound id from AniTrigger_PlaySound to ActPlaySound subscribers, when any exist.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour
{

    public event System.Action<int> ActPlaySound;

    public void AniTrigger_PlaySound(int id)
    {
        if (null != ActPlaySound)
            ActPlaySound(id);
    }
}
