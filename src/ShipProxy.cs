using UnityEngine;

/// <summary>
/// Stands on a ship slot of the ship screen and puts the ship's model under it once the model's
/// bundle has loaded; a slot with no ship data, or whose model fails to load, stays empty.
/// </summary>
public class ShipProxy : MonoBehaviour
{
	public ShipData shipData;

	GameObject model;

	/// <summary>
	/// The ShipProxy of go, added when missing, showing data's ship.
	/// </summary>
	public static ShipProxy Get(GameObject go, ShipData data)
	{
		ShipProxy proxy = Util.getOrAddComponent<ShipProxy>(go);
		proxy.SetShip(data);
		return proxy;
	}

	public void SetShip(ShipData data)
	{
		if (model != null)
		{
			Destroy(model);
			model = null;
		}
		shipData = data;
		if (data == null || string.IsNullOrEmpty(data.ShipInstanceName))
			return;

		AssetLoader.loadShip(data.ShipInstanceName, true, (prefab) => {
			// The slot may have been destroyed or given another ship while the bundle loaded.
			if (this == null || shipData != data || prefab == null)
				return;
			model = NGUITools.AddChild(gameObject, prefab);
		});
	}
}
