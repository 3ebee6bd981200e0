/*
 * Fills one illustration icon according to how the player knows the card. Never shows the unknown
 * icon with a rank-0 frame and returns early without reading data, Own shows the portrait, and
 * Meet shows the portrait with the black overlay on. Only Own and Meet set a click handler, which
 * opens the card hint for data.ID.
 */
using UnityEngine;

public class IllustrationIconChild : MonoBehaviour {
	public GameObject 	BlackSpObj;
	public UITexture 	IconTexture;
	public UISprite		IconFrame;
	
	public void SetData(IllustrationKind kind, CardData data)
	{
		switch (kind) {
		case IllustrationKind.Never:
			BlackSpObj.SetActive(false);
			ResourceMgr.SetUnknowIcon(IconTexture);
			CardDataController.SetFrame(eFrameSpKind.card, 0, IconFrame);
			return;
		case IllustrationKind.Own:
			BlackSpObj.SetActive(false);
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.RoleTextureName, IconTexture);
			CardDataController.SetFrame(eFrameSpKind.card, data.Rank, IconFrame);
			break;
		case IllustrationKind.Meet:
			BlackSpObj.SetActive(true);
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.RoleTextureName, IconTexture);
			CardDataController.SetFrame(eFrameSpKind.card, data.Rank, IconFrame);
			break;
		default:
			return;
		}
		
		// Reached only for Own and Meet, so a reused icon set to Never keeps any handler it
		// already had.
		UIEventListener.Get (gameObject).onClick = (go) => {
			CardDataController.ShowCardHintByID(data.ID, 0, 1, null, false);
		};
	}
}
