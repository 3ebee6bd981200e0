/*
 * Holds UI and event sound clips assigned in the Unity inspector and exposes the component through
 * a static field, so other code can reach the clips without a scene reference.
 */
using UnityEngine;

public class AudioBox : MonoBehaviour
{
    public AudioClip MainBtnSound;
    public AudioClip Btn01Sound;
    public AudioClip Btn02Sound;
    public AudioClip Btn03Sound;
    public AudioClip Btn04Sound;
    public AudioClip BackBtnSound;
    public AudioClip AdventureSound;
    public AudioClip Slide01Sound;
    public AudioClip Slide02Sound;
    public AudioClip Slide03Sound;
    public AudioClip Slide04Sound;
    public AudioClip Magic01Sound;
    public AudioClip Magic02Sound;
    public AudioClip Put01Sound;
    public AudioClip Take01Sound;
    public AudioClip Sure01Sound;
    public AudioClip Erase01Sound;
    public AudioClip Buy01Sound;
    public AudioClip Buy02Sound;
    public AudioClip Check01Sound;
    public AudioClip Close01Sound;
    public AudioClip Special01Sound;
    public AudioClip Error01Sound;
    public AudioClip Explore01Sound;
    public AudioClip Catch01Sound;
    public AudioClip Cheer01Sound;
    public AudioClip Cheer02Sound;
    public AudioClip Cheer03Sound;
    public AudioClip Get01Sound;
    public AudioClip Get02Sound;
    public AudioClip Get03Sound;
    public AudioClip Upgrade01Sound;
    public AudioClip Upgrade02Sound;
    public AudioClip Upgrade03Sound;
    public AudioClip Award03Sound;
    public AudioClip Award04Sound;
    public AudioClip Event04Sound;
    public AudioClip Success01Sound;

    /// <summary>
    /// Null until the first AudioBox wakes; each Awake overwrites it, so with several AudioBox
    /// objects the last one to wake is the one reached.
    /// </summary>
    public static AudioBox instance = null;
    void Awake()
    {
        instance = this;
    }
}
