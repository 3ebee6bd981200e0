/*
 * Holds the three labels of one friendship row and fills them with the given text in SetData.
 */
using UnityEngine;

public class CardFriendshipChild : MonoBehaviour {
    public UILabel NameLbl;
    public UILabel EffectLbl;
    public UILabel ConditionLbl;

    public CardFriendshipChild() {
    }

    public void SetData(string name, string effect, string condition){
		NameLbl.text = name;
		EffectLbl.text = effect;
		ConditionLbl.text = condition;
	}
}
