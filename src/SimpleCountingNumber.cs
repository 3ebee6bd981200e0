using UnityEngine;

/// <summary>
/// A label that counts up (or down) to the number it is given, over stopTime seconds.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class SimpleCountingNumber : MonoBehaviour
{
	/// <summary>
	/// Seconds one count takes from the number shown to the number set.
	/// </summary>
	public float stopTime = 1f;

	private UILabel myLabel;
	private int targetNumber;
	private float startNumber;
	private float shownNumber;
	private float passedTime;
	private bool counting;

	private UILabel label
	{
		get
		{
			if (myLabel == null)
			{
				myLabel = GetComponent<UILabel>();
			}
			return myLabel;
		}
	}

	public void SetNumber(int number)
	{
		startNumber = shownNumber;
		targetNumber = number;
		passedTime = 0f;
		counting = true;
		if (stopTime <= 0f)
		{
			StopCounting();
		}
	}

	/// <summary>
	/// Counts on from the number being counted to, so quick additions all arrive.
	/// </summary>
	public void AddNumber(int number)
	{
		SetNumber(targetNumber + number);
	}

	/// <summary>
	/// Shows the number set at once.
	/// </summary>
	public void StopCounting()
	{
		counting = false;
		shownNumber = targetNumber;
		label.text = targetNumber.ToString();
	}

	/// <summary>
	/// Shows a text in place of the number.
	/// </summary>
	public void SetText(string text)
	{
		counting = false;
		label.text = text;
	}

	void Update()
	{
		if (!counting)
		{
			return;
		}
		passedTime += Time.deltaTime;
		if (passedTime >= stopTime)
		{
			StopCounting();
			return;
		}
		shownNumber = startNumber + (targetNumber - startNumber) * passedTime / stopTime;
		label.text = ((int)shownNumber).ToString();
	}
}
