using UnityEngine;
using System;

// how a character, outfit or trophy (a "COT object") can be unlocked
[System.Serializable]
public class cotObjectInformation
{
	public bool hidden;
	public bool secret;
	public bool buyOnly;

	public cotObjectInformation(bool inputHidden, bool inputSecret, bool inputBuyOnly)
	{
		hidden = inputHidden;
		secret = inputSecret;
		buyOnly = inputBuyOnly;
	}
}
