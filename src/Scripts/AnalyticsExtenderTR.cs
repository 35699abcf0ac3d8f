/*
 * Six static pass-throughs with the same signature, a name and a dictionary of event parameters,
 * each returning nothing and dropping the AnalyticsResult that the Unity call gives back.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

// the game's analytics calls, each handed on to the Unity Analytics event of the same name
public static class AnalyticsExtenderTR
{
	public static void AchievementUnlocked(string name, IDictionary<string, object> data)
	{
		AnalyticsEvent.AchievementUnlocked(name, data);
	}

	/// <summary>
	/// Here name is the custom event's own name; in the other five it names the achievement,
	/// cutscene, interaction, screen or tutorial the event concerns.
	/// </summary>
	public static void Custom(string name, IDictionary<string, object> data)
	{
		AnalyticsEvent.Custom(name, data);
	}

	public static void CutsceneSkip(string name, IDictionary<string, object> data)
	{
		AnalyticsEvent.CutsceneSkip(name, data);
	}

	public static void FirstInteraction(string name, IDictionary<string, object> data)
	{
		AnalyticsEvent.FirstInteraction(name, data);
	}

	public static void ScreenVisit(string name, IDictionary<string, object> data)
	{
		AnalyticsEvent.ScreenVisit(name, data);
	}

	public static void TutorialComplete(string name, IDictionary<string, object> data)
	{
		AnalyticsEvent.TutorialComplete(name, data);
	}
}
