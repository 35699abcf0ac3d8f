/*
 * Serializable string key and value pair, both set by its constructor.
 */
using UnityEngine;
using System;

[System.Serializable]
public class genericKeyValueStringPairTR {
	public string Key;
	public string Value;

	public genericKeyValueStringPairTR(string key, string value){
		Key = key;
		Value = value;
	}
}
