using UnityEngine;

/// <summary>
/// A scene object shown through a camera: the points the camera takes to show it, and the object
/// it shows.
/// </summary>
public class ObjectWithCamersPoint : MonoBehaviour
{
    public Transform[] cameraPoint;

    public GameObject targetObject;
}
