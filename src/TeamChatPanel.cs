using UnityEngine;

/// <summary>
/// The team area's chat part.
/// </summary>
public class TeamChatPanel : MonoBehaviour
{
}
