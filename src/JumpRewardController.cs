/*
 * Shows one reward icon (card, gold or experience) that jumps from a start point and then slides
 * to a target. loadRewardIcons queues the three icon loads on a CallbackGroup, and ShowReward
 * reads those icons back from AssetLoader's cache. A Show call places the object, sets sprite,
 * scale and delay, and starts an animator state. OnJumpFinish then tweens the object to the stored
 * target, and OnMoveCompleted raises OnJumpRewardMoveCompleted and plays the flash state.
 */
using UnityEngine;

using System;

using Holoville.HOTween;
using Holoville.HOTween.Core;


public class JumpRewardController : MonoBehaviour
{
    public Action OnJumpRewardMoveCompleted;

    public SpriteRenderer myJumpSprite;
    public Animator myAnimator;

    public static readonly string cardSpriteName = "card";
    public static readonly string goldSpriteName = "gold";
    public static readonly string expSpriteName = "EXP";

    private Vector3 targetPosition;

    private float m_delayTime;

    public static void loadRewardIcons(CallbackGroup group)
    {
        // Each add returns the group, which lets the three loads chain; each lambda passes the
        // loaded sprite through unchanged.
        group.add<string, Sprite>(
            AssetLoader.loadJumpRewardIcon,
            cardSpriteName,
            s => { return s; })
        .add<string, Sprite>(
            AssetLoader.loadJumpRewardIcon,
            goldSpriteName,
            s => { return s; })
        .add<string, Sprite>(
            AssetLoader.loadJumpRewardIcon,
            expSpriteName,
            s => { return s; });
    }

    /// <summary>
    /// The scale is applied to the sprite child, not the root. Card and gold use 50 × 50 and
    /// experience uses 100 × 100.
    /// </summary>
    private void ShowReward(Vector3 sourcePos, Vector3 targetPos,
         string rewardSprite, Vector3 rewardScale, float delayTime, string animStateName)
    {
        this.transform.localPosition = sourcePos;
        targetPosition = targetPos;

        myJumpSprite.sprite = AssetLoader.getCachedJumpRewardIcon(rewardSprite);
        this.myJumpSprite.transform.localScale = rewardScale;
        m_delayTime = delayTime;
        myAnimator.Play(animStateName);
    }

    public void ShowCard(Vector3 sourcePos, Vector3 targetPos, float delayTime)
    {
        ShowReward(sourcePos, targetPos, 
            cardSpriteName, 
            new Vector3(50, 50, 1), delayTime, "JumpRewardCard");
    }

    public void ShowMoney(Vector3 sourcePos, Vector3 targetPos, float delayTime)
    {
        ShowReward(sourcePos, targetPos, 
            goldSpriteName, 
            new Vector3(50, 50, 1), delayTime, "JumpRewardMoney");
    }

    public void ShowExp(Vector3 sourcePos, Vector3 targetPos, float delayTime)
    {
        ShowReward(sourcePos, targetPos, 
            expSpriteName, 
            new Vector3(100, 100, 1),delayTime, "JumpRewardExp");
    }

    void OnIdle()
    {
    }

    void OnJumpFinish()
    {
        myAnimator.Play("Idle");
        // Adds the sprite's local offset, left by the jump, to the root's position before the move
        // starts.
        this.transform.localPosition += myJumpSprite.transform.localPosition;
        // The tween waits m_delayTime seconds, then moves the root to targetPosition over 0.5
        // seconds, then calls OnMoveCompleted.
        var move = new TweenParms().
                    Prop("localPosition", targetPosition).
                    OnComplete(new TweenDelegate.TweenCallback( OnMoveCompleted ) ).Delay(m_delayTime);
        HOTween.To(transform, 0.5f, move);
    }
    void OnMoveCompleted()
    {
        // The null check lets the move finish when no handler is attached.
        if (OnJumpRewardMoveCompleted != null) OnJumpRewardMoveCompleted();

        myAnimator.Play("FlashReward");
    }
}
