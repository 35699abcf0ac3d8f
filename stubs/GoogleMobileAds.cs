// Stand-in for the Google Mobile Ads (AdMob) plugin (GoogleMobileAds.Api, with its Unity Ads and Vungle mediation calls).
// No ad network is reached and no ad is shown. Initialisation, the requests built and the consent calls are logged.
// The rewarded video answers as a fill would: LoadAd raises OnAdLoaded on the next frame (the plugin's main-thread
// executer, as the real one has), and Show raises OnAdOpening, OnAdRewarded (1 "coins") and OnAdClosed, so the game's
// own reward code runs. OnAdFailedToLoad is never raised.
using System;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		public static void Initialize(string appId) { Debug.Log("[ads] initialize " + appId); }

		public static void SetiOSAppPauseOnBackground(bool pause) { Debug.Log("[ads] pause app while an ad shows: " + pause); }
	}

	public class AdRequest
	{
		internal string description;

		public class Builder
		{
			readonly List<string> settings = new List<string>();

			public Builder AddExtra(string key, string value) { settings.Add(key + "=" + value); return this; }

			public Builder AddMediationExtras(MediationExtras extras) { settings.Add(extras.Describe()); return this; }

			public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment)
			{
				settings.Add("child-directed=" + tagForChildDirectedTreatment);
				return this;
			}

			public AdRequest Build() { return new AdRequest { description = string.Join(", ", settings) }; }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class RewardBasedVideoAd
	{
		internal static RewardBasedVideoAd instance;
		bool loaded;

		public static RewardBasedVideoAd Instance
		{
			get
			{
				if (instance == null) instance = new RewardBasedVideoAd();
				return instance;
			}
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			Debug.Log("[ads] load rewarded video " + adUnitId + " (" + request.description + ")");
			MobileAdsEventExecutor.ExecuteInUpdate(() =>
			{
				loaded = true;
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded)
			{
				Debug.Log("[ads] no rewarded video loaded to show");
				return;
			}
			loaded = false;
			Debug.Log("[ads] rewarded video shown and watched to the end");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public string MediationAdapterClassName() { return "AdMob stand-in (no ad network)"; }
	}

	// Runs the plugin's callbacks on the main thread in a later frame, as the plugin's own executer object does.
	class MobileAdsEventExecutor : MonoBehaviour
	{
		static MobileAdsEventExecutor executor;
		readonly List<Action> queue = new List<Action>();

		internal static void ExecuteInUpdate(Action action)
		{
			if (executor == null)
			{
				var go = new GameObject("MobileAdsMainThreadExecuter");
				DontDestroyOnLoad(go);
				executor = go.AddComponent<MobileAdsEventExecutor>();
			}
			executor.queue.Add(action);
		}

		void Update()
		{
			var due = new List<Action>(queue);
			queue.Clear();
			foreach (var action in due) action();
		}
	}
}

namespace GoogleMobileAds.Api.Mediation
{
	public abstract class MediationExtras
	{
		internal abstract string Describe();
	}
}

namespace GoogleMobileAds.Api.Mediation.UnityAds
{
	public class UnityAds
	{
		public static void SetGDPRConsentMetaData(bool consent) { Debug.Log("[ads] Unity Ads GDPR consent: " + consent); }
	}
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
	public enum VungleConsent
	{
		ACCEPTED,
		DENIED
	}

	public class Vungle
	{
		public static void UpdateConsentStatus(VungleConsent consentStatus) { Debug.Log("[ads] Vungle consent: " + consentStatus); }
	}

	public class VungleRewardedVideoMediationExtras : MediationExtras
	{
		string[] placements = new string[0];

		public void SetAllPlacements(string[] placements) { this.placements = placements; }

		internal override string Describe() { return "vungle placements=" + string.Join("/", placements); }
	}
}
