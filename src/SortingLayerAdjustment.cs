/// <summary>
/// Applies a sorting layer ID and order to every renderer under this object, inactive ones
/// included. When only the layer or only the order is set, that value is also stored.
/// </summary>
[UnityEngine.AddComponentMenu("Rendering/Sorting Layer Adjustment")]
public class SortingLayerAdjustment : UnityEngine.MonoBehaviour {
    [SortingLayer]
    public int sortingLayer = 0;

    public int sortingOrder = 0;

    public void setLayer(int layer) {
        this.sortingLayer = layer;
        this.setLayer(this.sortingLayer, this.sortingOrder);
    }
    /// <summary>
    /// Writes to the renderers without updating the stored fields, so a later setLayer(int) or
    /// setOrder reapplies the stored values.
    /// </summary>
    public void setLayer(int layer, int order) {
        var renderers = base.GetComponentsInChildren<UnityEngine.Renderer>(true);
        for (var i = 0; i < renderers.Length; ++i) {
            renderers[i].sortingLayerID = layer;
            renderers[i].sortingOrder = order;
        }
    }
    public void setOrder(int order) {
        this.sortingOrder = order;
        this.setLayer(this.sortingLayer, this.sortingOrder);
    }
}

public class SortingLayerAttribute : UnityEngine.PropertyAttribute {
}
