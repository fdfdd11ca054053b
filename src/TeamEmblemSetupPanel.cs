/*
 * A Unity UI panel that shows a team emblem made of frame, pattern and core images plus up to
 * three character images. SetChars turns a string into character sprites and hides any slot whose
 * character is not a digit or an ASCII letter. GetCharsPos then reports the rounded positions of
 * the visible slots as strings. Frame and core colours are the Image tints, while the pattern
 * colour lives on its material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamEmblemSetupPanel : MonoBehaviour
{
	[SerializeField]
	Image frame;
	[SerializeField]
	Image pattern;
	[SerializeField]
	Image core;
	[SerializeField]
	RectTransform charHolder;
	[SerializeField]
	Image[] charImgs;

	public void Init()
	{
	}

	public List<object> GetCharsPos(){
		List<object> lst = new List<object>();
		for (int i = 0; i < charImgs.Length; i++) {
			if(charImgs[i].enabled){
                // Only x adds the holder and character offsets; y comes from the holder alone.
                // Example: holder (100, 20) and character x 30.4 give (130, 20).
                Vector2 vec = new Vector2(Mathf.RoundToInt(charHolder.anchoredPosition.x + charImgs[i].rectTransform.anchoredPosition.x), Mathf.RoundToInt(charHolder.anchoredPosition.y));
                lst.Add(Util.Vector2ToString(vec));
			}
		}
		return lst;
	}

    public void SetChars(string chars)
    {
        // Only the first three characters are read, so charImgs must hold at least three images.
        for (int i = 0; i < 3; i++)
        {
            if (i < chars.Length)
            {
                int id = (int)chars[i];
                string charToShow = chars[i].ToString();
                if (id > 47 && id < 58)
                {
                    // is number
                }
                else
                {
                    // Lowercase letters are upper-cased, so "a" and "A" show the same sprite.
                    // Anything else hides the slot and skips loading a sprite.
                    if (id > 64 && id < 91)
                    {
                        // is valid
                    }
                    else if (id > 96 && id < 123)
                    {
                        // is lower case letter
                        charToShow = charToShow.ToUpper();
                    }
                    else
                    {
                        charImgs[i].enabled = false;
                        continue;
                    }
                }
                charImgs[i].enabled = true;
                charImgs[i].sprite = EmblemManager.GetSprite(charToShow);
            }
            else
            {
                charImgs[i].enabled = false;
            }
        }
    }

	public void SetFrame(Sprite sp){
		frame.sprite = sp;
	}
	public void SetPattern(Sprite sp){
		pattern.sprite = sp;
	}
	public void SetCore(Sprite sp){
		core.sprite = sp;
	}

    public string Frame
    {
        get
        {
            // A sprite must be assigned, because its name is read directly.
            return frame.sprite.name;
        }
    }

    public string Pattern
    {
        get
        {
            return pattern.sprite.name;
        }
    }

    public string Core
    {
        get
        {
            return core.sprite.name;
        }
    }

	public Color FrameColor {
        get
        {
            return frame.color;
        }
		set{
		    frame.color = value;
		}
	}
	public Color PatternColor{
		get{
		    // This reads the material's "_Color", not the Image tint that the frame and core use.
		    return pattern.material.GetColor("_Color");
		}
		set{
		    pattern.material.SetColor("_Color", value);
		}
	}
    public Color CoreColor {
        get
        {
            return core.color;
        }
	    set{
            core.color = value;
		}
	}
}
