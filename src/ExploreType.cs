/*
 * Puts a localized name for the configured ExploreFuncKind on a label, falling back to the first
 * child UILabel when none is assigned.
 */
using UnityEngine;

public class ExploreType : MonoBehaviour
{
	public ExploreFuncKind explore;
	public UILabel exploreTypeName;

	private void Awake()
	{
		if( exploreTypeName == null )
		{
			exploreTypeName = GetComponentInChildren<UILabel>();
		}
	}

	// Use this for initialization
	void Start()
	{
		SetExploreName(explore);
	}

	private void SetExploreName(ExploreFuncKind eType)
	{
		if( exploreTypeName == null )
		{
			return;
		}
		
		// Other kinds leave the label text as it is.
		switch( eType )
		{
		case ExploreFuncKind.Tavern:			exploreTypeName.text = GlobalString.Tavern;					break;
		case ExploreFuncKind.EquipmentVendor:	exploreTypeName.text = GlobalString.EquipmentVendor;		break;
		case ExploreFuncKind.Myst:				exploreTypeName.text = GlobalString.ExploreMystQuest;		break;
		case ExploreFuncKind.Explore:			exploreTypeName.text = GlobalString.Explore;				break;
		}
	}
}
