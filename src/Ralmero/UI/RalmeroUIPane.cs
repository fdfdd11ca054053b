using UnityEngine;
namespace	Ralmero.UI
{
	/// <summary>
	/// This is a class return a pane object that will be a 
	/// drawing frame for a component. One pane should be
	/// either a pane for left, right, upper or lower pane.
	/// </summary>
	public class RalmeroUIPane : RalmeroObject
	{
		[SerializeField]
		protected RectTransform rectTransform;

		protected override void Set()
		{
			base.Set();
		}

		/// <summary>
		/// Sets on Awake regardless of isAutoSet.
		/// </summary>
		protected void Awake()
		{
			ReportSet();
		}
	}
}
