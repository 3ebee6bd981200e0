/*
 * Fills the attached UILabel with the text GlobalString.getString returns for ParseString,
 * formatted with the value given to SetData. Before Awake the label reference is unset, so SetData
 * does nothing.
 */
using UnityEngine;

[RequireComponent (typeof (UILabel))]
public class ParseStringLabel : MonoBehaviour
{
    public string ParseString;
    UILabel dataLabel;

    public void SetData(object data)
    {
        if (dataLabel)
        {
            dataLabel.text = string.Format(GlobalString.getString(ParseString), data);
        }
    }

	void Awake ()
    {
        dataLabel = GetComponent<UILabel>();
	}

	void Start ()
    {
	
	}
}
