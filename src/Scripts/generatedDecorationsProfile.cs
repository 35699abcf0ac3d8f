/*
 * Serializable data profile with a name and seven placeholder strings: six short ones for tree,
 * alternate tree, flower, flat, alternate flat and foreground kinds, plus one large.
 */
using UnityEngine;
using System;

[System.Serializable]
public class generatedDecorationsProfile {

	public string name;

	public string shortTreeTypePlaceholderString;
	public string shortTreeAlternateTypePlaceholderString;
	public string shortFlowerTypePlaceholderString;

	public string shortFlatOccasionalItemTypePlaceholderString;
	public string shortFlatOccasionalAlternateItemPlaceholderString;
	public string shortForegroundPlantTypePlaceholderString;

	public string largePlaceholderString;


}
