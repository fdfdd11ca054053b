/*
 * Fills a mod slot display with the localized type name, a color chosen by type, the subtype name
 * and up to one row per attribute. When typeNameColor is true, the color goes on the type text;
 * otherwise it goes on the background. A "NONE" subtype shows that literal and leaves the
 * attribute rows as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralmero.Localization;

public class ModDisplayPanel : MonoBehaviour
{
    [SerializeField]private Image bg;
    [SerializeField]private Text modTypeName;
    [SerializeField]private Text modSubTypeName;
    /// <summary>
    /// The three attribute arrays are indexed in parallel; the name and value arrays need at least
    /// attributes.Length entries.
    /// </summary>
    [SerializeField]private GameObject[] attributes;
    [SerializeField]private Text[] attributeNames;
    [SerializeField]private Text[] attributeValue;

    public void SetupModData(ModSlotData modSlot,bool typeNameColor = true)
    {
        modTypeName.text = RalmeroDynamicLocalizer.Get(modSlot.type.ToString());
        if (typeNameColor)
        {
            // Speed and stability have their own colors; every other type uses the function color.
            if (modSlot.type == ModSlotType.spd)
            {
                modTypeName.color = GameStaticSettings.UIStatics.DISPLAY_SPEED_COLOR;

            }
            else if (modSlot.type == ModSlotType.sta)
            {
                modTypeName.color = GameStaticSettings.UIStatics.DISPLAY_STABILITY_COLOR;
            }
            else
            {
                modTypeName.color = GameStaticSettings.UIStatics.DISPLAY_FUNCTION_COLOR;
            }
        }
        else 
        {
            if (modSlot.type == ModSlotType.spd)
            {
                bg.color = GameStaticSettings.UIStatics.DISPLAY_SPEED_COLOR;
            }
            else if (modSlot.type == ModSlotType.sta)
            {
                bg.color = GameStaticSettings.UIStatics.DISPLAY_STABILITY_COLOR;
            }
            else
            {
                bg.color = GameStaticSettings.UIStatics.DISPLAY_FUNCTION_COLOR;
            }
        }
        
        
        

        if (modSlot.subType == "NONE")
        {
            modSubTypeName.text = "NONE";
        }
        else
        {            
            modSubTypeName.text = RalmeroDynamicLocalizer.Get(modSlot.subType);
            // With null attributes the rows keep their earlier state. Rows past the attribute
            // count are hidden.
            if (modSlot.attributes != null)
            {
                for (int i = 0; i < attributes.Length; i++)
                {
                    if (i < modSlot.attributes.Length)
                    {
                        attributes[i].SetActive(true);
                        attributeNames[i].text = RalmeroDynamicLocalizer.Get(modSlot.attributes[i].type.ToString());
                        if (modSlot.attributes[i].valueType == ValueType.percent)
                        {
                            // Only values above zero use the positive format; zero and negatives
                            // use the negative format with the absolute value, so -5 percent is
                            // passed as 5 and 0 as 0.
                            if (modSlot.attributes[i].value > 0)
                            {
                                attributeValue[i].text = string.Format(GameStaticSettings.UIStatics.MOD_VALUE_FORMAT_POSITIVE_PERCENT, modSlot.attributes[i].value);
                            }
                            else
                            {
                                attributeValue[i].text = string.Format(GameStaticSettings.UIStatics.MOD_VALUE_FORMAT_NEGATIVE_PERCENT, Mathf.Abs(modSlot.attributes[i].value));
                            }         
                           
                        }
                        else
                        {
                            if (modSlot.attributes[i].value > 0)
                            {
                                attributeValue[i].text = string.Format(GameStaticSettings.UIStatics.MOD_VALUE_FORMAT_POSITIVE, modSlot.attributes[i].value);
                            }
                            else
                            {
                                attributeValue[i].text = string.Format(GameStaticSettings.UIStatics.MOD_VALUE_FORMAT_NEGATIVE, Mathf.Abs(modSlot.attributes[i].value));
                            }
                        }
                    }
                    else
                    {
                        attributes[i].SetActive(false);
                    }
                }
            }            
        }
    }
}
