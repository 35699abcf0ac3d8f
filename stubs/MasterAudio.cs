// Stand-in for Dark Tonic's Master Audio (DarkTonic.MasterAudio), the game's sound and music manager.
// It keeps what would be heard, with no sound device: the sounds started (and by name stopped or faded), the bus
// volumes, and the playlist that plays, paused or muted. Playlists are the ones the scene's MasterAudio object lists in
// musicPlaylists; the playing one lives on the scene's PlaylistController. Each change is logged in one short line.
// It loads and plays no audio, knows no sound groups or clip lengths, and does no fades over time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		public class Playlist
		{
			public string playlistName;
		}

		// Every sound group of the game is routed to its one bus, the one its sound option turns off.
		const string soundBus = "SoundFX";

		public List<Playlist> musicPlaylists = new List<Playlist>();
		Dictionary<string, float> busVolumes = new Dictionary<string, float>();
		List<string> soundsPlayed = new List<string>();

		static MasterAudio instance;

		void Awake() { instance = this; }

		static MasterAudio Live(bool logError)
		{
			if (instance == null)
				instance = GameObject.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<MasterAudio>()).FirstOrDefault(m => m != null);
			if (instance == null && logError) Debug.LogError("[audio] no MasterAudio in the scene");
			return instance;
		}

		static PlaylistController Controller(bool logError)
		{
			var c = GameObject.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<PlaylistController>()).FirstOrDefault(p => p != null);
			if (c == null && logError) Debug.LogError("[audio] no PlaylistController in the scene");
			return c;
		}

		public static string CurrentPlaylistName { get { return Controller(false)?.CurrentPlaylist?.playlistName; } }
		public static bool PlaylistsPaused { get { return Controller(false)?.paused ?? false; } }
		public static bool PlaylistsMuted { get { return Controller(false)?.muted ?? false; } }
		public static List<string> SoundsPlayed { get { return Live(false)?.soundsPlayed ?? new List<string>(); } }

		public static PlaylistController OnlyPlaylistController { get { return Controller(true); } }

		public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			var ma = Live(true);
			if (ma == null) return false;
			if (ma.busVolumes.TryGetValue(soundBus, out float busVolume) && busVolume <= 0f) return false;
			string details = (volumePercentage != 1f ? " volume " + volumePercentage : "") + (pitch != null ? " pitch " + pitch : "")
				+ (delaySoundTime != 0f ? " after " + delaySoundTime + "s" : "") + (variationName != null ? " variation " + variationName : "");
			ma.soundsPlayed.Add(sType);
			Debug.Log("[audio] play sound " + sType + details);
			return true;
		}

		public static void StopAllOfSound(string sType) { Debug.Log("[audio] stop sound " + sType); }

		public static void FadeOutAllOfSound(string sType, float fadeTime) { Debug.Log("[audio] fade out sound " + sType + " over " + fadeTime + "s"); }

		public static void StopEverything()
		{
			var c = Controller(false);
			if (c != null) c.CurrentPlaylist = null;
			Debug.Log("[audio] stop everything");
		}

		public static void SetBusVolumeByName(string busName, float newVolume)
		{
			var ma = Live(true);
			if (ma == null) return;
			ma.busVolumes[busName] = newVolume;
			Debug.Log("[audio] bus " + busName + " volume " + newVolume);
		}

		public static Playlist GrabPlaylist(string playlistName, bool logErrorIfNotFound = true)
		{
			var ma = Live(true);
			Playlist p = ma == null ? null : ma.musicPlaylists.Find(x => x.playlistName == playlistName);
			if (p == null && logErrorIfNotFound) Debug.LogError("[audio] could not find playlist '" + playlistName + "'");
			return p;
		}

		public static void StartPlaylist(string playlistName)
		{
			Playlist p = GrabPlaylist(playlistName);
			var c = Controller(true);
			if (p == null || c == null) return;
			c.CurrentPlaylist = p;
			c.paused = false;
			Debug.Log("[audio] start playlist " + playlistName + (c.muted ? " (muted)" : ""));
		}

		public static void StopPlaylist(string playlistControllerName = null)
		{
			var c = Controller(true);
			if (c == null) return;
			c.CurrentPlaylist = null;
			Debug.Log("[audio] stop playlist");
		}

		public static void StopAllPlaylists()
		{
			var c = Controller(true);
			if (c == null) return;
			c.CurrentPlaylist = null;
			Debug.Log("[audio] stop all playlists");
		}

		public static void PauseAllPlaylists() { SetPlaylistFlags(true, null, "pause playlists"); }
		public static void UnpauseAllPlaylists() { SetPlaylistFlags(false, null, "unpause playlists"); }
		public static void MuteAllPlaylists() { SetPlaylistFlags(null, true, "mute playlists"); }
		public static void UnmuteAllPlaylists() { SetPlaylistFlags(null, false, "unmute playlists"); }

		static void SetPlaylistFlags(bool? paused, bool? muted, string change)
		{
			var c = Controller(true);
			if (c == null) return;
			c.paused = paused ?? c.paused;
			c.muted = muted ?? c.muted;
			Debug.Log("[audio] " + change);
		}
	}

	public class PlaylistController : MonoBehaviour
	{
		internal bool paused, muted;

		public MasterAudio.Playlist CurrentPlaylist { get; internal set; }
	}
}
