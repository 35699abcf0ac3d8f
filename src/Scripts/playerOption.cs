/*
 * A named on/off player option, serializable so Unity can save it.
 */
using UnityEngine;
using System;

[System.Serializable]
public class playerOption
{
	public string name;
	public bool enabled;

	public playerOption(string inputName, bool inputEnabled)
	{
		name = inputName;
		enabled = inputEnabled;
	}
}
