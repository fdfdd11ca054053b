/*
 * Applies the color stored for the current state index to a UI Graphic, and looks that Graphic up
 * on the same GameObject when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralmero.UI
{
    public class RalmeroImageColorChanger : RalmeroChanger
    {
        [SerializeField]
        protected Color[] colorStateAry;

        [SerializeField]
        protected Graphic img;

        public Graphic Img
        {
            get
            {
                if(this.img == null)
                {
                    this.img = this.gameObject.GetComponent<Graphic>();
                }

                return this.img;
            }
        }

        protected override void ReportState()
        {
            // An empty color array leaves the graphic untouched. Otherwise the current index must
            // lie inside the array.
            if(this.colorStateAry.Length != 0)
            {
                this.Img.color = this.colorStateAry[this.CurrentStateIndex];
            }
        }
    }
}
