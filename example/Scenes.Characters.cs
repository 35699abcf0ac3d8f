/*
 * Holds the per-character data table and registers factories for the character, outfit and trophy
 * prefabs. CharacterEntry turns one RGB triple into four colours by permuting its channels, and
 * splits the outfit list. RegisterCharacters walks the table and registers one character resource,
 * one resource per outfit (the "<name>Default" outfit first) and one per trophy. CharacterRig
 * builds the ragdoll that CharacterPrefab and OutfitPrefab both start from. CharacterPrefab copies
 * the settings into a CharacterInformationScript and derives the profile and playlist names from
 * the character name.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using static characterScoringType;

public static partial class Scenes
{
	// Each playable character's prefab settings (its CharacterInformationScript), by its hard name. Its level choices
	// profile, generated decorations profile and playlist are named after it.
	class CharacterSettings
	{
		public characterScoringType scoring;
		public float countdownSeconds;
		public Color rope, core, alternate, alternate2;
		/// <summary>
		/// An empty mysteryItem means the character has none. LevelChoicesFor then leaves its
		/// power-ups/mystery-items choice empty.
		/// </summary>
		public string coreMat = "grass", mysteryItem = "";
		public string[] outfits = { };
	}

	/// <summary>
	/// The colours come from permuting the channels: moneyCat (1, 0.8, 0) gives rope (1, 0.8, 0),
	/// core (g,b,r) = (0.8, 0, 1), alternate (b,r,g) = (0, 1, 0.8) and alternate2 (r,b,g) = (1, 0,
	/// 0.8). Outfits are split on spaces with empty entries dropped, so "" gives an empty array.
	/// </summary>
	static CharacterSettings CharacterEntry(characterScoringType scoring, float r, float g, float b, string coreMat, string mysteryItem, string outfits = "", float countdownSeconds = 0f)
	{
		return new CharacterSettings
		{
			scoring = scoring, countdownSeconds = countdownSeconds, coreMat = coreMat, mysteryItem = mysteryItem,
			rope = new Color(r, g, b), core = new Color(g, b, r), alternate = new Color(b, r, g), alternate2 = new Color(r, b, g),
			outfits = outfits.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
		};
	}

	// As ropeGameConstants lists them (characters, each one's outfits after its default one, trophies). A mystery item is
	// a trophy that no achievement awards.
	static readonly System.Collections.Generic.Dictionary<string, CharacterSettings> CharacterTable = new System.Collections.Generic.Dictionary<string, CharacterSettings>
	{
		["cow"] = CharacterEntry(maxDistance, 1f, 1f, 1f, "grass", "bottomLeftMystery"),
		["moneyCat"] = CharacterEntry(timeTrial, 1f, 0.8f, 0f, "city", "bottomRightMystery"),
		["orangutan"] = CharacterEntry(timeTrial, 1f, 0.5f, 0f, "jungle", "goldenBanana", "orangutanBusinessSuit orangutanRainbowHat orangutanMarioSuit orangutanFrogSuit"),
		["toucan"] = CharacterEntry(timeTrial, 1f, 0.9f, 0.1f, "jungle", "", "toucanTopHat"),
		["robot"] = CharacterEntry(maxDistance, 0.6f, 0.6f, 0.7f, "city", "", "robotPX robotGarden robotFruity robotWoz"),
		["astronaut"] = CharacterEntry(timeTrial, 0.9f, 0.9f, 1f, "space", ""),
		["toothpaste"] = CharacterEntry(timeTrial, 0.2f, 0.6f, 1f, "city", "printer", "toothpasteGrillz toothpasteRed toothpasteBlue"),
		["bland"] = CharacterEntry(timeTrial, 0.5f, 0.5f, 0.5f, "grass", "", "blandBlander blandEvenBlander blandBlandest"),
		["penguin"] = CharacterEntry(maxDistance, 0.1f, 0.1f, 0.2f, "ice", "", "penguinBirthdayHat penguinGlasses penguinKillerWhale"),
		["tiger"] = CharacterEntry(numberOfRopesThrown, 1f, 0.6f, 0.1f, "jungle", ""),
		["sweet"] = CharacterEntry(numberOfRopesThrown, 1f, 0.4f, 0.7f, "grass", ""),
		["diver"] = CharacterEntry(countdown, 0f, 0.4f, 1f, "sea", "", "", 240f),
		["eightBall"] = CharacterEntry(numberOfRopesThrown, 0f, 0f, 0f, "city", ""),
		["eagle"] = CharacterEntry(timeTrial, 0.5f, 0.3f, 0.1f, "grass", "keaFeather"),
		["kea"] = CharacterEntry(maxDistance, 0.3f, 0.6f, 0.2f, "grass", ""),
		["hiker"] = CharacterEntry(timeTrial, 0.6f, 0.4f, 0.2f, "grass", "boomerang"),
		["bushman"] = CharacterEntry(maxDistance, 0.8f, 0.5f, 0.2f, "grass", ""),
		["vaporwave"] = CharacterEntry(numberOfRopesThrown, 0.8f, 0.3f, 1f, "city", "", "vaporwaveStatue"),
		["eighties"] = CharacterEntry(timeTrial, 1f, 0.2f, 0.6f, "city", "floppyDisk", "eightiesBrown eightiesLightBrown eightiesPink"),
		["mystery"] = CharacterEntry(timeTrial, 0.3f, 0.3f, 0.3f, "space", ""),
	};

	/// <summary>
	/// Every non-empty mysteryItem in CharacterTable is listed here. A new mystery item must be
	/// added too, or no "Trophies/" resource is registered for it.
	/// </summary>
	static readonly string[] TrophyHardNames = { "saturn", "floppyDisk", "goldenBanana", "keaFeather", "boomerang", "raspberrypi", "printer", "camperVanBig", "blackKnightSatellite", "bottomLeftMystery", "bottomRightMystery", "topRightMystery", "topLeftMystery" };

	// Each playable character's playlist (its CharacterInformationScript.audioPlaylistName).
	public static readonly string[] CharacterPlaylists = CharacterTable.Keys.Select(n => n + "Playlist").ToArray();

	/// <summary>
	/// This registers factories only. The lambdas capture each iteration's name, settings, outfit
	/// and index, and use them whenever they run.
	/// </summary>
	static void RegisterCharacters()
	{
		foreach (var c in CharacterTable)
		{
			string name = c.Key;
			Player.RegisterResource("RiggedCharacterPrefabs/" + name, () => CharacterPrefab(name, c.Value));
			int i = 0;
			// The default outfit comes first at index 0, then the listed ones. For toucan that
			// gives toucanDefault at 0 and toucanTopHat at 1. The index picks the outfit's colour
			// and whether it gets an accessory.
			foreach (string outfit in new[] { name + "Default" }.Concat(c.Value.outfits))
			{
				// i is declared outside the loop and keeps changing, so the lambda captures the
				// copy n. Capturing i would give every outfit the final count.
				int n = i++;
				Player.RegisterResource("RiggedCharacterPrefabs/Outfits/" + outfit, () => OutfitPrefab(outfit, name, n));
			}
		}
		foreach (string trophy in TrophyHardNames)
		{
			Player.RegisterResource("Trophies/" + trophy, () =>
			{
				var go = Obj(trophy);
				// Each trophy's renderer material is named after the trophy.
				go.AddComponent<MeshRenderer>().material.name = trophy;
				go.AddComponent<trophyInformationScript>();
				return go;
			});
		}
	}

	// The ragdoll every character and outfit shares: a torso (CharacterRoot) with pelvis, head, arms and legs, each a
	// box with a body, a collider and a joint to the torso; the rope leaves from the left arm's connect point.
	static GameObject CharacterRig(string name, Color colour)
	{
		int runner = LayerMask.NameToLayer("Runner");
		var root = Obj(name);
		root.layer = runner;
		GameObject Part(string partName, GameObject parent, string tag, float x, float y, float size)
		{
			var part = Obj(partName, parent);
			part.tag = tag;
			part.layer = runner;
			part.transform.localPosition = new Vector3(x, y, 0f);
			part.transform.localScale = new Vector3(size, size, size);
			// Reading MeshRenderer.material gives this renderer its own material instance, so each
			// part's name and colour stay separate.
			Material m = part.AddComponent<MeshRenderer>().material;
			m.name = name + partName;
			m.color = colour;
			part.AddComponent<BoxCollider>();
			part.AddComponent<Rigidbody>();
			part.AddComponent<BodyCollider>();
			// Every part below the torso is jointed to its parent's Rigidbody, which already
			// exists because the parent was built first. The torso hangs from root, so it gets no
			// joint and the limbs hang from it.
			if (parent != root) part.AddComponent<CharacterJoint>().connectedBody = parent.GetComponent<Rigidbody>();
			return part;
		}
		// Positions are local to the torso, which has scale 1. The head sits 0.8 above it and the
		// legs 1.2 below it.
		var torso = Part("CharacterRoot", root, "CharacterRoot", 0f, 0f, 1f);
		Part("CharacterPelvis", torso, "CharacterPelvis", 0f, -0.7f, 0.6f);
		Part("Head", torso, "Untagged", 0f, 0.8f, 0.6f);
		var leftArm = Part("LeftArm", torso, "Untagged", -0.7f, 0.3f, 0.4f);
		Part("RightArm", torso, "Untagged", 0.7f, 0.3f, 0.4f);
		Part("LeftLeg", torso, "Untagged", -0.3f, -1.2f, 0.4f);
		Part("RightLeg", torso, "Untagged", 0.3f, -1.2f, 0.4f);
		var connect = Obj("LeftArmRopeConnectPoint", leftArm);
		connect.tag = "LeftArmRopeConnectPoint";
		connect.layer = runner;
		// The point is local to the left arm (scale 0.4), so the offset of 1 puts it 0.4 above the
		// arm's centre.
		connect.transform.localPosition = new Vector3(0f, 1f, 0f);
		connect.AddComponent<Rigidbody>().isKinematic = true;
		connect.AddComponent<CharacterJoint>().connectedBody = leftArm.GetComponent<Rigidbody>();
		return root;
	}

	static GameObject CharacterPrefab(string name, CharacterSettings s)
	{
		// The character rig is always white; outfits bring their own colours. The spawn x of 5
		// matches the run's start.
		var go = CharacterRig(name, Color.white);
		go.transform.position = new Vector3(5f, 8f, 0f);
		var info = go.AddComponent<CharacterInformationScript>();
		info.charScoringType = s.scoring;
		info.startTimeForCountdownSeconds = s.countdownSeconds;
		info.ropeColor = s.rope;
		info.coreLevelMat = s.coreMat;
		info.coreLevelColor = s.core;
		info.coreLevelAlternateColor = s.alternate;
		info.AlternateColor2 = s.alternate2;
		// These three names must match the profiles built by LevelChoicesFor and DecorationsFor
		// and the entries of CharacterPlaylists.
		info.levelChoicesProfileName = name + "LevelChoices";
		info.generatedDecorationsProfileName = name + "Decorations";
		info.audioPlaylistName = name + "Playlist";
		info.mysteryItemTrophyName = s.mysteryItem;
		go.AddComponent<LineRenderer>();
		go.AddComponent<Runner>();
		var swing = go.AddComponent<SwingController>();
		// The mask holds Default (bit 0) and the two core-level layers. The platform LevelPrefab
		// puts on coreLevelAlternatelyColored falls inside it; boxes on "Ignore Raycast" do not.
		swing.acceptableLayers = (1 << 0) | (1 << LayerMask.NameToLayer("coreLevelDontOverrideTexture")) | (1 << LayerMask.NameToLayer("coreLevelAlternatelyColored"));
		// This is a single-bit mask on the layer that LevelCollectibles gives coins.
		swing.collectibleLayer = 1 << LayerMask.NameToLayer("Collectibles");
		// the chameleon's hue cycles from this core level colour
		if (name == "vaporwave") info.coreLevelColor = new Color(0x57 / 255f, 0xF0 / 255f, 0x4A / 255f);
		return go;
	}

	// An outfit: the rig in its own colours; the others than the default add an accessory on the head, which
	// applyOutfit copies onto a character that lacks it.
	static readonly Color[] OutfitColours = { Color.white, new Color(0.2f, 0.2f, 0.3f), new Color(1f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.9f, 0.8f, 0.2f) };

	static GameObject OutfitPrefab(string outfit, string character, int index)
	{
		// The colour index wraps at five. With at most four extra outfits per character
		// (orangutan, robot), indexes run from 0 to 4, and index 0 gives the same white as the
		// plain character.
		var go = CharacterRig(outfit, OutfitColours[index % OutfitColours.Length]);
		go.AddComponent<OutfitInformationScript>().parentCharacterHardName = character;
		if (index > 0)
		{
			// The accessory is looked up by path, so it relies on the part names CharacterRig
			// uses. If "Head" is renamed, Find returns null and reading .gameObject throws.
			var accessory = Obj(outfit + "Accessory", go.transform.Find("CharacterRoot/Head").gameObject);
			accessory.transform.localPosition = new Vector3(0f, 0.7f, 0f);
			accessory.AddComponent<MeshRenderer>().material.name = outfit + "Accessory";
		}
		return go;
	}
}
