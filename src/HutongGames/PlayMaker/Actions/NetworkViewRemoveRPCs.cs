/*
 * Defines a PlayMaker state action that, on entering its state, removes the buffered RPC calls
 * tied to the target GameObject's NetworkView view ID and then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Network)]
	[Tooltip("Remove the RPC function calls accociated with a Game Object.\n\nNOTE: The Game Object must have a NetworkView component attached.")]
	public class NetworkViewRemoveRPCs : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(NetworkView))]
		[Tooltip("Remove the RPC function calls accociated with this Game Object.\n\nNOTE: The GameObject must have a NetworkView component attached.")]
		public FsmOwnerDefault gameObject;

		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void OnEnter()
		{
			DoRemoveRPCsFromViewID();
			
			Finish();
		}
		
		void DoRemoveRPCsFromViewID()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			// Does nothing when there is no target or it has no NetworkView; OnEnter still calls
			// Finish, so the state does not stall.
			if (go == null || go.networkView == null)
			{
				return;
			}	
				
			Network.RemoveRPCs(go.networkView.viewID);
		}
	}
}
