using UnityEngine;
using UnityEngine.UI;

namespace Ralmero.UI
{
    /// <summary>
    /// Shows one sprite per state on an Image; IsVisible shows or hides the Image whatever the
    /// state.
    /// </summary>
    public class RalmeroSpriteChanger : RalmeroChanger
    {
        [SerializeField]
        protected Sprite[] spriteStateAry;

        [SerializeField]
        protected Image img;

        protected Image Img
        {
            get
            {
                // When no Image is assigned, the one on this GameObject is looked up lazily and
                // cached.
                if (this.img == null)
                {
                    this.img = this.gameObject.GetComponent<Image>();
                }

                return this.img;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.Img.enabled;
            }

            set
            {
                this.Img.enabled = value;
            }
        }

        protected override void ReportState()
        {
            // An empty array turns this into a no-op; otherwise it needs an entry for each state.
            if (this.spriteStateAry != null && this.spriteStateAry.Length != 0)
            {
                this.Img.sprite = this.spriteStateAry[this.CurrentStateIndex];
            }
        }
    }
}
