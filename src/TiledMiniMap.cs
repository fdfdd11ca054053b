/*
 * Builds a 2D UI minimap from track part records. Each record becomes a child Image whose sprite
 * is chosen by the record's type, placed from its x and z scaled by posScale, and rotated by its y
 * angle. BuildTrack destroys the previous images, creates new ones, then reorders them among their
 * siblings by depth. FindCenter reads the built images to give their combined extent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TiledMiniMap : MonoBehaviour
{
    public TrackPartsData[] partsDataList;
    [SerializeField]
    Sprite[] trackPartsSprites;

    public float posScale = 1;
    private float mapScale = 1;

    public List<Image> partsList;

    public bool Visible {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive (value); }
    }

    public float MapScale {
        get { return mapScale;  }
        set {
            mapScale = value;
            transform.localScale = Vector3.one * mapScale;
        }
    }

    #region Bounds

    public Bounds FindCenter()
    {
        // With no parts, the result is a default Bounds of zero center and size.
        if (partsList.Count == 0) { return new Bounds(); }

        // The limits start at zero rather than at the first rect, so the origin always falls
        // inside the result; for example, parts spanning x 10 to 30 give min 0, max 30 and center
        // 15.
        float minX = 0, maxX = 0;
        float minY = 0, maxY = 0;
        foreach (var parts in partsList) {
            Rect rect = parts.rectTransform.rect;
            rect.position += (Vector2)parts.rectTransform.localPosition;
            if (minX > rect.min.x) {
                minX = rect.min.x;
            }

            if (minY > rect.min.y) {
                minY = rect.min.y;
            }

            if (maxX < rect.max.x) {
                maxX = rect.max.x;
            }

            if (maxY < rect.max.y) {
                maxY = rect.max.y;
            }
        }

        return new Bounds (
            new Vector3((maxX + minX) / 2, (maxY + minY) / 2),
            new Vector3(maxX - minX, maxY - minY)
        );
    }
    #endregion

    public void BuildTrack()
    {
        #region Cleanup
        if (partsList != null && partsList.Count > 0) {
            while (partsList.Count > 0) {
                DestroyImmediate (partsList[0].gameObject);
                partsList.RemoveAt(0);
            }
        }
        #endregion

        if (trackPartsSprites == null || trackPartsSprites.Length == 0) { return; }

        partsList = new List<Image>();
        foreach (var partsData in partsDataList) {
            InstantiateParts (partsData);
        }

        // The negated comparison sorts by z in descending order, and z holds the negated track
        // height, so the lowest part comes first.
        partsList.Sort((Image x, Image y) => { return -x.rectTransform.anchoredPosition3D.z.CompareTo(y.rectTransform.anchoredPosition3D.z); });

        if (partsList.Count > 0) {
            // New sibling indices count up from the first sorted image's current index; for
            // example, 3 with three parts gives 3, 4 and 5.
            int firstIndex = partsList[0].rectTransform.GetSiblingIndex();
            for (int i = 0; i < partsList.Count; i++) {
                partsList[i].rectTransform.SetSiblingIndex(firstIndex + i);
            }
        }
    }

    void InstantiateParts(TrackPartsData data)
    {
        GameObject objParts = new GameObject(System.Enum.GetName(typeof(TrackPartsType), data.type));
        objParts.transform.SetParent(transform);
        objParts.transform.localScale = objParts.transform.localScale * transform.lossyScale.x;
        // Track x and z become map x and y, while the track height becomes the negated z that the
        // sort reads.
        objParts.transform.localPosition = new Vector3(data.position.x * posScale, data.position.z * posScale, data.position.y * -1);
        objParts.transform.eulerAngles = Vector3.forward * (data.eulerAngles.y * -1);

        Image image = objParts.AddComponent<Image>();
        // The enum value indexes the sprite array directly, so the sprite order must match the
        // enum order.
        image.sprite = trackPartsSprites[(int)data.type];
        image.SetNativeSize();

        partsList.Add (image);
    }
}
