// Stand-in for the PlayMaker plug-in: the PlayMakerFSM component (global namespace, as in PlayMaker), which
// runs an Fsm on its GameObject. Its FSM comes from data: AddComponent<PlayMakerFSM>() then Load(json).
// The FSM starts in Start (or on the first event sent), and each Update drives the active state's actions.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	/// <summary>The JSON the FSM was built from; Instantiate copies it and the copy builds its own FSM.</summary>
	[SerializeField] string fsmJson;
	[NonSerialized] Fsm fsm;
	[NonSerialized] bool componentStarted;

	public Fsm Fsm => fsm ?? (fsm = new Fsm("FSM", gameObject));
	public string FsmName { get { return Fsm.Name; } set { Fsm.Name = value; } }
	public string ActiveStateName => Fsm.ActiveStateName;

	/// <summary>Replaces the FSM with one built from JSON (format: see FsmLoader); throws on bad data.</summary>
	public void Load(string json)
	{
		Fsm built = Fsm.FromJson(json, gameObject);
		fsmJson = json;
		fsm = built;
		if (componentStarted) fsm.Start();
	}

	public void SendEvent(string eventName) => Fsm.Event(eventName);

	void Awake()
	{
		if (fsm == null && !string.IsNullOrEmpty(fsmJson)) fsm = Fsm.FromJson(fsmJson, gameObject);
	}

	void Start()
	{
		componentStarted = true;
		Fsm.Start();
	}

	void Update() => Fsm.Update();
}
