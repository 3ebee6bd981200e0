/// <summary>
/// Sets the UIRoot manual height so a targetWidth by targetHeight layout fits the screen. It runs
/// each frame, in edit mode too, unless runOnce disables the component at the end of the first
/// frame.
/// </summary>
[UnityEngine.AddComponentMenu("NGUI/UI/Root Adjustment")]
[UnityEngine.RequireComponent(typeof(UIRoot))]
[UnityEngine.ExecuteInEditMode]
public class UIRootAdjustment :  UnityEngine.MonoBehaviour {
    UIRoot root;
    public int targetWidth = 640;
    public int targetHeight = 960;
    public bool runOnce = true;

    void Awake() {
        this.root = base.GetComponent<UIRoot>();
    }

    void Update () {
        var ratio = (float)UnityEngine.Screen.height / UnityEngine.Screen.width;
        var targetratio = (float)this.targetHeight / this.targetWidth;
        // Example: a 640x960 target on a 1080x1920 screen gives ratio 1.78, which exceeds 1.5, so
        // height becomes round(640 × 1.78) = 1138. Screens wider than the target keep 960.
        if (UnityEngine.Screen.height == this.targetHeight || targetratio > ratio) {
            this.root.manualHeight = this.targetHeight;
        } else {
            this.root.manualHeight = UnityEngine.Mathf.RoundToInt(this.targetWidth * ratio);
        }
        if (this.runOnce) {
            base.StartCoroutine(Util.runAtEndOfFrame(() => {
                this.enabled = false;
            }));
        }
    }
}
