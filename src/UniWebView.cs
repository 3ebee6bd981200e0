using UnityEngine;
using System.Collections.Generic;

/*!
 * @brief A wrapper class of margins of WebView.
 * Being serializable, it can be edited as an object in the Unity inspector.
 * Each property presents the margin in that direction.
 */
[System.Serializable]
public class UniWebViewEdgeInsets
{
	/*!
	 * @brief Creating a inset object with 4 edges.
	 * @param aTop Top margin.
	 * @param aLeft Left margin.
	 * @param aBottom Bottom margin.
	 * @param aRight Right margin.
	 * @return A newly created inset object with 4 edges.
	 */
	public UniWebViewEdgeInsets (int aTop,int aLeft,int aBottom,int aRight) {
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
	
	/*!
	 * @brief Top margin in point.
	 */
	public int top;

	/*!
	 * @brief Left margin in point.
	 */
	public int left;

	/*!
	 * @brief Bottom margin in point.
	 */
	public int bottom;

	/*!
	 * @brief Right margin in point.
	 */
	public int right;

	/// <summary>
	/// Sums the four edges, so insets that compare equal always share a hash. Different insets with
	/// the same total also collide: (1,2,3,4) and (4,3,2,1) both hash from 10.
	/// </summary>
	public override int GetHashCode()
	{
		return (this.top+this.left+this.bottom+this.right).GetHashCode();
	}

	public override bool Equals(object obj)
	{
		// Requires the exact same runtime type, so an instance of a derived type never equals a
		// base instance with the same edges.
		if (obj == null || this.GetType() != obj.GetType())
        {
         	return false;
        }

        UniWebViewEdgeInsets other = (UniWebViewEdgeInsets)obj;

        return this.top == other.top &&
        	this.left == other.left &&
        	this.bottom == other.bottom &&
        	this.right == other.right;
	}

	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		// ReferenceEquals keeps this check from calling the operator again. Two nulls compare
		// equal, and null against an instance does not.
		if (ReferenceEquals(inset1, null)) {
			return ReferenceEquals(inset2, null);
		}
		return inset1.Equals(inset2);
	}

	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		if (ReferenceEquals(inset1, null)) {
			return !ReferenceEquals(inset2, null);
		}
		return !inset1.Equals(inset2);
	}
}

/*!
 * @brief A message sent from web content, parsed from a url-like raw string.
 * The raw string looks like "scheme://path?key1=value1&key2=value2".
 */
public struct UniWebViewMessage
{
	/*!
	 * @brief Parse a raw message into scheme, path and arguments.
	 * @param rawMessage The raw string received from web content.
	 */
	public UniWebViewMessage(string rawMessage) : this() {
		// A null rawMessage throws at the Split below.
		this.rawMessage = rawMessage;
		string[] schemeParts = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
		// Without "://" the message only logs an error. scheme, path and args keep their defaults,
		// so args is null rather than empty.
		if (schemeParts.Length >= 2) {
			this.scheme = schemeParts[0];
			string pathAndQuery = string.Empty;
			for (int i = 1; i < schemeParts.Length; i++) {
				pathAndQuery += schemeParts[i];
			}
			// Only the text between the first and second '?' is read as the query.
			string[] pathParts = pathAndQuery.Split(new char[]{'?'});
			this.path = pathParts[0];
			this.args = new Dictionary<string, string>();
			if (pathParts.Length > 1) {
				foreach (string pair in pathParts[1].Split(new char[]{'&'})) {
					string[] keyValue = pair.Split(new char[]{'='});
					// Pairs with no '=' are dropped, and keys are not unescaped. A repeated key
					// keeps its last value.
					if (keyValue.Length > 1) {
						this.args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
					}
				}
			}
		} else {
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	/*!
	 * @brief The raw string of the message.
	 */
	public string rawMessage { get; private set; }

	/*!
	 * @brief The scheme part of the message.
	 */
	public string scheme { get; private set; }

	/*!
	 * @brief The path part of the message.
	 */
	public string path { get; private set; }

	/*!
	 * @brief The key-value arguments of the message, with unescaped values.
	 */
	public Dictionary<string, string> args { get; private set; }
}
