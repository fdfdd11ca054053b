/*
 * Exposes the mod display, the content layer and the empty layer of an index button for callers to
 * show and fill.
 */
using UnityEngine;

public class ModeIndexButton : IndexButton
{
    [SerializeField]private ModDisplayPanel modDataDisplay;
    [SerializeField]private GameObject contentLayer;
    public GameObject ContentLayer { get {return contentLayer;} }
    [SerializeField]private GameObject emptyLayer;
    public GameObject EmptyLayer { get { return emptyLayer; } }

    public ModDisplayPanel ModDataDisplay { get { return modDataDisplay; } }
}
