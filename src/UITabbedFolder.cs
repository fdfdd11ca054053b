using UnityEngine;

/// <summary>
/// The folder tabs over a panel's lists (the mail box has one list: system mail).
/// </summary>
public class UITabbedFolder : MonoBehaviour
{
}
