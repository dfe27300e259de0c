// Stand-in for the ad SDK class Maio (an ad service, not rebuilt): no ad is ever fetched. Start reports the SDK
// initialised; every zone can show an ad unless a test made it not ready (SetReady); Show on a ready zone reports
// at once the ad finished and closed, or the result a test set (SetShowResult). Test state is cleared on
// PlayerLoopHost.Reset; the handlers registered on the events stay.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Maio
{
	public enum FailReason
	{
		Unknown
	}

	public static event Action OnInitialized;
	// zone id, play time in seconds, skipped, reward parameter
	public static event Action<string, int, bool, string> OnFinishedAd;
	public static event Action<string> OnClosedAd;
	public static event Action<string, FailReason> OnFailed;

	static readonly HashSet<string> s_UnreadyZones = new HashSet<string>();
	static bool s_Skipped;
	static FailReason? s_Failure;

	static Maio()
	{
		PlayerLoopHost.OnReset += () =>
		{
			s_UnreadyZones.Clear();
			s_Skipped = false;
			s_Failure = null;
		};
	}

	public static void Start(string mediaId)
	{
		if (OnInitialized != null)
			OnInitialized();
	}

	public static bool CanShow(string zoneId)
	{
		return !s_UnreadyZones.Contains(zoneId);
	}

	// Nothing happens for a zone that is not ready.
	public static void Show(string zoneId)
	{
		if (!CanShow(zoneId))
			return;
		if (s_Failure.HasValue)
		{
			if (OnFailed != null)
				OnFailed(zoneId, s_Failure.Value);
			return;
		}
		if (OnFinishedAd != null)
			OnFinishedAd(zoneId, 0, s_Skipped, string.Empty);
		if (OnClosedAd != null)
			OnClosedAd(zoneId);
	}

	// Test hook (the stand-in's own): makes a zone ready to show an ad, or not.
	public static void SetReady(string zoneId, bool ready)
	{
		if (ready)
			s_UnreadyZones.Remove(zoneId);
		else
			s_UnreadyZones.Add(zoneId);
	}

	// Test hook (the stand-in's own): what Show reports from now on: the ad finished (skipped or not), or it
	// failed with the reason given (not null).
	public static void SetShowResult(bool skipped, FailReason? failure)
	{
		s_Skipped = skipped;
		s_Failure = failure;
	}
}
