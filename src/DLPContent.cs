using UnityEngine;

/// <summary>
/// A content area of a panel (the team area is one).
/// </summary>
public class DLPContent : MonoBehaviour
{
}
