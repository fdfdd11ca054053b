/*
 * Fits a sprite into a frame rect by sizing and maybe rotating an Image. When the sprite's and
 * frame's orientations differ, the image is turned 90 degrees; it is then scaled to fit inside the
 * frame keeping the sprite's aspect, or kept at the sprite's pixel size when
 * isConstraintSprOriSize is on and the sprite already fits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralmero.UI
{
    public class RalmeroPhotoFrame : RalmeroObject
    {
        [SerializeField]
        protected bool isConstraintSprOriSize;
        [SerializeField]
        protected RectTransform frame;
        [SerializeField]
        protected Image spriteHolder;
        [SerializeField]
        protected Sprite sprite;

        public Image SpriteHolder { get { return spriteHolder; } }
        public Sprite Sprite
        {
            get
            {
				return sprite;
            }
			set
			{
                sprite = value;
			}
        }

		/// <summary>
		/// Every fit starts unrotated at the frame's size, so the size checks below compare the
		/// sprite against the frame.
		/// </summary>
		public void ResetSpriteHolder(RectTransform _frame, Image _spriteHolder)
		{
            _spriteHolder.rectTransform.localEulerAngles = new Vector3(0, 0, 0);
            _spriteHolder.rectTransform.sizeDelta = _frame.sizeDelta;
        }

        /// <summary>
        /// With no sprite given, the stored one is framed again.
        /// </summary>
        public void FrameSprite(Sprite _sprite = null)
        {
            if (_sprite != null)
            {
                sprite = _sprite;
            }

            ResetSpriteHolder(frame, spriteHolder);

            var spriteSize = new Vector2(sprite.rect.width, sprite.rect.height);
            spriteHolder.sprite = sprite;


            float frameRatio = frame.rect.width / frame.rect.height;

			// Orientations match when both are taller than wide, or both are not; a square sprite
			// counts as wide.
			if ((frame.rect.height > frame.rect.width) == (spriteSize.y > spriteSize.x))
			{
                float sprRatio = spriteSize.x / spriteSize.y;

                // Frame 400x300 (ratio 1.33) and sprite 200x100 (ratio 2) take the else branch:
                // 400x200. With the constraint on, that sprite fits inside 400x300 and stays
                // 200x100.
                if (!isConstraintSprOriSize || (isConstraintSprOriSize && (spriteSize.x > spriteHolder.rectTransform.sizeDelta.x
					|| spriteSize.y > spriteHolder.rectTransform.sizeDelta.y)))
                {
                    if (frameRatio > sprRatio)
                    {
                        spriteHolder.rectTransform.sizeDelta = new Vector2(frame.rect.height * sprRatio, frame.rect.height);
                    }
                    else
                    {
                        spriteHolder.rectTransform.sizeDelta = new Vector2(frame.rect.width, frame.rect.width / sprRatio);
                    }
                }
                else
				{
                    spriteHolder.rectTransform.sizeDelta = spriteSize;
				}

			}
			else // sprite need to rotate
			{
                spriteHolder.rectTransform.localEulerAngles = new Vector3(0, 0, 90);

                // Size is set in the image's unrotated space, so the sprite's width runs along the
                // frame's height. Frame 300x400 (ratio 0.75) and sprite 200x100 (ratio 0.5) give
                // 400x200, which covers 200 wide and 400 tall once turned.
                float sprRatio = spriteSize.y / spriteSize.x;

                // Axes are swapped here for the same reason: the sprite's width is checked against
                // the holder's height.
                if (!isConstraintSprOriSize || (isConstraintSprOriSize && (spriteSize.x > spriteHolder.rectTransform.sizeDelta.y
					|| spriteSize.y > spriteHolder.rectTransform.sizeDelta.x)))
				{
                    if (frameRatio > sprRatio)
                    {
                        spriteHolder.rectTransform.sizeDelta = new Vector2(frame.rect.height, frame.rect.height * sprRatio);
                    }
                    else
                    {
                        spriteHolder.rectTransform.sizeDelta = new Vector2(frame.rect.width / sprRatio, frame.rect.width);
                    }
                }
                else
				{
                    spriteHolder.rectTransform.sizeDelta = spriteSize;
				}
			}
		}
    }
}
