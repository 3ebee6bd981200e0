/// <summary>
/// Replaces the UILabel text with the string a subclass resolves for stringName. This happens at
/// Start and, outside play mode, on each inspector validation.
/// </summary>
[UnityEngine.RequireComponent(typeof(UILabel))]
public abstract class StringBinding : UnityEngine.MonoBehaviour {
    public string stringName;

    public abstract string[] stringNames {
        get;
    }

    public abstract string getString(string name);

    void Start() {
        this.updateToLabel();
    }

    protected void updateToLabel() {
        var label = this.GetComponent<UILabel>();
        if ((UnityEngine.Object)label == (UnityEngine.Object)null)
            return;
        // With no name set, the label's current text becomes the name, so the key can be typed
        // straight into the label.
        if (string.IsNullOrEmpty(this.stringName))
            this.stringName = label.text;
        label.text = this.getString(this.stringName);
    }

    void OnValidate() {
        if (!UnityEngine.Application.isPlaying)
            this.updateToLabel();
    }
}
