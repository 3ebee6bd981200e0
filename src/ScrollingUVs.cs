/*
 * Scrolls a material's texture offset over time. Start and InitUVOffset capture the starting
 * offset, and OnEnable resets the running offset to it. LateUpdate adds uvAnimationRate times the
 * elapsed time and writes the result to the chosen material. In the editor the elapsed time comes
 * from differences in realtimeSinceStartup. In a build it comes from deltaTime, or from
 * unscaledDeltaTime when ignoreTimeScale is set.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
    //由原點開始偏移的速度
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public int materialIndex = 0;
    string textureName = "_MainTex";
    public bool ignoreTimeScale = false;

    //原始偏移
    Vector2 orgUVOffset = Vector2.zero;

    Vector2 uvOffset = Vector2.zero;
    float timeSinceStartup = 0.0f;

    void Start()
    {
        if (renderer)
        {
            orgUVOffset = renderer.materials[materialIndex].GetTextureOffset(textureName);
        }

        if (Application.isEditor)
        {
            timeSinceStartup = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Lets the starting offset be captured again from the component's context menu.
    /// </summary>
    [ContextMenu("Init UV offset")]
    public void InitUVOffset()
    {
        if (renderer)
        {
            orgUVOffset = renderer.materials[materialIndex].GetTextureOffset(textureName);
        }
    }

    void OnEnable()
    {
        uvOffset = orgUVOffset;

        if (Application.isEditor)
        {
            timeSinceStartup = Time.realtimeSinceStartup;
        }
    }

    void LateUpdate()
    {
        // While an attached particle system has no particles, scrolling pauses. The time stamp
        // keeps moving forward, so the next frame does not jump by the paused time.
        if (particleSystem && particleSystem.particleCount == 0)
        {
            timeSinceStartup = Time.realtimeSinceStartup;
            return;
        }

        if (Application.isEditor)
        {
            // For example, rate (1,0) and 0.5 s since the last stamp adds (0.5,0).
            uvOffset += uvAnimationRate * (Time.realtimeSinceStartup - timeSinceStartup);
            timeSinceStartup = Time.realtimeSinceStartup;
        }
        else
        {
            if (ignoreTimeScale)
            {
                uvOffset += uvAnimationRate * Time.unscaledDeltaTime;
            }
            else
            {
                uvOffset += uvAnimationRate * Time.deltaTime;
            }
        }

        if (renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
