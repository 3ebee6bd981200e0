/*
 * Drives one character portrait in a story scene. SetCharacter fills the name, body sprite and
 * optional emotion overlay from a StoryData entry, Play slides the portrait sideways, and
 * OffsetDepth, SetColor and SortingOrder adjust layering and tint. SortingOrder and Update both
 * use the UIPanel cached in Awake, so they depend on Awake having run first.
 */
using UnityEngine;

public class StoryCharacter : MonoBehaviour
{
    public UI2DSprite Character;
    public UI2DSprite Emotion;
    public UILabel NameLabel;
    public UISprite NameBg;
    UIPanel panel;

    public int SortingOrder
    {
        set
        {
            panel.sortingOrder = value;
        }
    }

    void Awake()
    {
        panel = GetComponentInChildren<UIPanel>();
    }

    void Start()
    {

    }

    void Update()
    {
        if (panel.cachedGameObject.activeInHierarchy)
        {
            // Deactivating and reactivating the panel object every frame runs its components'
            // OnDisable and OnEnable again each frame.
            panel.cachedGameObject.SetActive(false);
            panel.cachedGameObject.SetActive(true);
        }
    }

    public void SetCharacter(StoryData storyData)
    {
        NameLabel.text = storyData.CharacterName;

        // With no texture name only the label changes, and the previous sprite and emotion state
        // are left as they were.
        if (!string.IsNullOrEmpty(storyData.TextureName)) {
            Character.sprite2D = AssetLoader.getCachedCutinSprite(storyData.TextureName, storyData.SpriteName);
            Character.MakePixelPerfect();

            // Scale is applied after MakePixelPerfect, so the portrait shows at 1.8 times the
            // sprite's native size.
            Character.gameObject.transform.localScale = new Vector3(1.8f, 1.8f, 1f);

            if (storyData.Emotion > 0)
            {
                Emotion.sprite2D = AssetLoader.getCachedCutinSprite(storyData.EmotionTextureName, storyData.EmotionSpriteName);
                Emotion.MakePixelPerfect();
                Emotion.transform.localPosition = new Vector3(storyData.EmotionPosition.x, storyData.EmotionPosition.y, Emotion.transform.localPosition.z);
                Emotion.gameObject.SetActive(true);
            }
            else
            {
                Emotion.gameObject.SetActive(false);
            }
		}
    }

    public void Play(float from, float to, System.Action OnComplete = null)
    {
        // The x position is snapped to from before tweening, so the 0.5 second slide always starts
        // there, while y and z are kept.
        transform.localPosition = new Vector3(from, transform.localPosition.y, transform.localPosition.z);

        var parms = new Holoville.HOTween.TweenParms()
            .Prop("localPosition", new Vector3(to, transform.localPosition.y, transform.localPosition.z))
            .OnComplete(() =>
            {

                if (OnComplete != null)
                {
                    OnComplete();
                }
            });

        Holoville.HOTween.HOTween.To(transform, 0.5f, parms);
    }

    public void OffsetDepth(int depth)
    {
        UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            // A negative shift skips widgets shallower than its size, and a positive shift skips
            // widgets deeper than it. With -5, a widget at 7 becomes 2 and one at 3 stays. With 5,
            // a widget at 3 becomes 8 and one at 7 stays.
            if (depth < 0 && widget.depth < -depth || depth > 0 && widget.depth > depth)
            {
                continue;
            }

            widget.depth += depth;
        }
    }

    public void SetColor(Color color)
    {
        Character.color = color;
        Emotion.color = color;
        NameLabel.color = color;
        NameBg.color = color;
    }
}
