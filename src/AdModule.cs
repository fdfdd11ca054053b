/*
 * Event argument types for ad module events: a message with its placement, an availability flag,
 * and a reward's placement, name and whole-number quantity.
 */
using System;
using UnityEngine;

public class AdModuleEventArgs : EventArgs
{
	public string Message;
	public string PlacementId;
	/// <summary>
	/// Unset fields start as empty strings rather than null, so they can be compared or
	/// concatenated without null checks.
	/// </summary>
	public AdModuleEventArgs()
	{
		Message = string.Empty;
		PlacementId = string.Empty;
	}
	public AdModuleEventArgs(string msg)
	{
		Message = msg;
		PlacementId = string.Empty;
	}
	public AdModuleEventArgs(string msg, string placement)
	{
		Message = msg;
		PlacementId = placement;
	}
}

public class AdAvailabilityEventArgs : EventArgs
{
	public bool Available;
	public AdAvailabilityEventArgs(bool flag)
	{
		Available = flag;
	}
}
public class AdRewardEventArgs : EventArgs
{
	public string Placement;
	public string RewardName;
	public int Qty;
	public AdRewardEventArgs(string placement, string reward, int qty)
	{
		Placement = placement;
		RewardName = reward;
		Qty = qty;
	}
}
