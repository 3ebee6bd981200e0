/// <summary>
/// On enable, copies the sorting layer and order of the SortingLayerAdjustment that
/// NGUITools.FindInParents finds into this object, through Util.setSortingLayer.
/// </summary>
[UnityEngine.AddComponentMenu("Rendering/Sorting Layer Inheritance")]
public class SortingLayerInheritance : UnityEngine.MonoBehaviour {
    
    void OnEnable() {
        int l;
        int o;
        if (this.findParentSortingLayer(out l, out o)) {
            Util.setSortingLayer(base.gameObject, l, o);
        }
    }

    public bool findParentSortingLayer(out int layer, out int order) {
        SortingLayerAdjustment adjustment = NGUITools.FindInParents<SortingLayerAdjustment>(base.gameObject);
        if (!adjustment) {
            // Outputs zeros when nothing is found; the false result tells callers to ignore them.
            layer = order = 0;
            return false;
        }
        layer = adjustment.sortingLayer;
        order = adjustment.sortingOrder;
        return true;
    }
}
