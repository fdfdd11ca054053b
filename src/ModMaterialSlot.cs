/*
 * Gives read-only access to a material slot's rank star image, icon image and quantity text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModMaterialSlot : MonoBehaviour
{
	[SerializeField]private Image rankStarImage;
	public Image RankStarImage { get { return rankStarImage; } }
	[SerializeField]private Image iconImage;
    public Image IconImage { get { return iconImage; } }
    [SerializeField]private Text qtyText;
    public Text QtyText { get { return qtyText; } }

}
