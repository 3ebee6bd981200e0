using UnityEngine;

/// <summary>
/// Sounds of an item in a scroll view: the tap sound when it is clicked, the slide sound once per
/// drag when it scrolls its view. Either clip may be null for silence.
/// </summary>
public class SlideSound : MonoBehaviour
{
    private UIScrollView scrollView;
    private AudioClip tapSound;
    private AudioClip slideSound;
    private bool isSliding;

    public void Init(UIScrollView scrollView, AudioClip tapSound, AudioClip slideSound)
    {
        this.scrollView = scrollView;
        this.tapSound = tapSound;
        this.slideSound = slideSound;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed) isSliding = false;
    }

    void OnDrag(Vector2 delta)
    {
        // A drag counts as a slide only where there is a scroll view to move.
        if (isSliding || scrollView == null) return;
        isSliding = true;
        if (slideSound != null) App.playSound(slideSound);
    }

    void OnClick()
    {
        // A press that ended a slide is no tap.
        if (!isSliding && tapSound != null) App.playSound(tapSound);
    }
}
