/*
 * A story event that plays on a given GameObject.
 */
using UnityEngine;

public interface IStoryEvent 
{
    void Play(GameObject g);
}
