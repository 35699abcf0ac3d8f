// Stand-in for Unity Analytics (UnityEngine.Analytics): the standard events and the Data Privacy plugin.
// There is no network here: each event is logged in one line and not sent (answering Ok), and FetchPrivacyUrl
// answers through its failure callback.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class DataPrivacy
	{
		public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
		{
			Debug.Log("[analytics] privacy page address not fetched: no network");
			failure?.Invoke("no network");
		}
	}

	public static class AnalyticsEvent
	{
		public static AnalyticsResult AchievementUnlocked(string name, IDictionary<string, object> data) { return Log("achievement_unlocked", name, data); }
		public static AnalyticsResult Custom(string name, IDictionary<string, object> data) { return Log("custom", name, data); }
		public static AnalyticsResult CutsceneSkip(string name, IDictionary<string, object> data) { return Log("cutscene_skip", name, data); }
		public static AnalyticsResult FirstInteraction(string name, IDictionary<string, object> data) { return Log("first_interaction", name, data); }
		public static AnalyticsResult ScreenVisit(string name, IDictionary<string, object> data) { return Log("screen_visit", name, data); }
		public static AnalyticsResult TutorialComplete(string name, IDictionary<string, object> data) { return Log("tutorial_complete", name, data); }

		static AnalyticsResult Log(string eventName, string name, IDictionary<string, object> data)
		{
			string fields = data == null ? "" : " " + string.Join(", ", data.Select(kv => kv.Key + "=" + kv.Value));
			Debug.Log("[analytics] " + eventName + " " + name + fields + " (not sent)");
			return AnalyticsResult.Ok;
		}
	}
}
