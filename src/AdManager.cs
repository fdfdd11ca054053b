using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's ads: starts after login with the player's id and runs the ad modules' coroutines
/// (the modules are no MonoBehaviours).
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager Instance { get; private set; }

    private static string playerId;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void Initialize(string _playerId, Action<bool> _callback)
    {
        playerId = _playerId;
        _callback(Instance != null);
    }

    public static void RequestAd(string _placement)
    {
    }
}
