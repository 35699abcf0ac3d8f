/*
 * A named text setting for the player, serializable so Unity can save it.
 */
using UnityEngine;
using System;

[System.Serializable]
public class playerStringSetting
{
	public string name;
	public string value;

	public playerStringSetting(string inputName, string inputValue)
	{
		name = inputName;
		value = inputValue;
	}
}
