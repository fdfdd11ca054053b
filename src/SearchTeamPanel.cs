using UnityEngine;

/// <summary>
/// The team area's search part.
/// </summary>
public class SearchTeamPanel : MonoBehaviour
{
}
