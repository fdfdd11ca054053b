// Stand-in for the TouchScript plug-in's TapGesture (TouchScript.Gestures): the game's files only hold
// it in a serialized field.
using UnityEngine;

namespace TouchScript.Gestures
{
	/// <summary>A tap gesture component; nothing in the built files calls it.</summary>
	public class TapGesture : MonoBehaviour
	{
	}
}
