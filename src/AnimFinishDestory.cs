/*
 * Lets a GameObject destroy itself after awakeDestroyDelay seconds when destroyOnAwake is set, and
 * raises OnEffectKilled from OnDestroy so subscribers learn the object is gone.
 */
using UnityEngine;

public class AnimFinishDestory : MonoBehaviour
{
    public event DelegateDefine.DelegateVoidReturnVoid OnEffectKilled;

    public bool destroyOnAwake = false;
    public float awakeDestroyDelay = 0;

    void Start()
    {

    }
    void Awake()
    {
        if (destroyOnAwake)
        {
            GameObject.Destroy(gameObject, awakeDestroyDelay);
        }
    }
    void OnDestroy()
    {
        if (OnEffectKilled != null)
            OnEffectKilled();
    }
    void Update()
    {

    }

    void DestoryMySelf()
    {
        GameObject.Destroy(gameObject);
    }


}
