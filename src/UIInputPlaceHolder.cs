/// <summary>
/// Shows placeholder text in the UIInput label while the input is empty and not selected. This is
/// rechecked on enable, Start, selection changes and the input's onChange. While the placeholder
/// shows, the input type is forced to Standard, and the type read at Start is restored when it
/// hides.
/// </summary>
[UnityEngine.RequireComponent(typeof(UIInput))]
public class UIInputPlaceHolder : UnityEngine.MonoBehaviour {
    public string placeHolder;
    UIInput input;
    UIInput.InputType inputType;
    bool started;
    bool focused;
    bool placeHolderDisplayed;

    void OnEnable() {
        this.placeHolderDisplayed = false;
        this.updateTarget();
    }
    
    void Start() {
        this.started = true;
        this.input = GetComponent<UIInput>();
        if (this.input) {
            this.inputType = this.input.inputType;
            EventDelegate.Add(this.input.onChange, this.updateTarget);
        }
        this.updateTarget();
    }

    void OnDestroy() {
        if (this.input) {
            EventDelegate.Remove(this.input.onChange, this.updateTarget);
        }
    }

    void OnSelect(bool isSelected) {
        this.focused = isSelected;
        this.updateTarget();
    }

    public void updateTarget() {
        // Does nothing before Start has cached the input, since OnEnable runs earlier than Start.
        if (!NGUITools.GetActive(this) || !this.started || !this.input || !this.input.label)
            return;
        var str = this.input.value;
        var showPlaceholder = string.IsNullOrEmpty(str) && !this.focused;
        // Only a change of state calls show, so the label is not rewritten on every check.
        if (this.placeHolderDisplayed) {
            if (!showPlaceholder)
                this.show(false);
        } else {
            if (showPlaceholder)
                this.show(true);
        }
    }

    public void show(bool show = true, bool updateLabel = false) {
        if (!this.input)
            return;
        if (show) {
            this.input.inputType = UIInput.InputType.Standard;
            this.input.label.text = this.placeHolder;
            this.placeHolderDisplayed = true;
        } else {
            this.input.inputType = this.inputType;
            // updateTarget never passes true, so by default hiding leaves refreshing the label to
            // the input.
            if (updateLabel)
                this.input.UpdateLabel();
            this.placeHolderDisplayed = false;
        }
    }
}
