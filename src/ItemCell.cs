using UnityEngine;

/// <summary>
/// One cell of a list that an ItemCellSetter fills; the subclasses hold what each kind of cell
/// shows.
/// </summary>
public class ItemCell : MonoBehaviour
{
}
