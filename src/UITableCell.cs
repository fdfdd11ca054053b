using UnityEngine;

/// <summary>
/// A row of a table of panel buttons, cloned from a prefab for each row.
/// </summary>
public class UITableCell : MonoBehaviour
{
}
