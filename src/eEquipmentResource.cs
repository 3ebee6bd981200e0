/// <summary>
/// Same values as eCardResource, except that EquipmentStore takes Tavern's place at 3.
/// </summary>
public enum eEquipmentResource
{
	None,
	Stage,
	Activities,
	EquipmentStore,
	FreeText
}
