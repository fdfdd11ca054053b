/*
 * Draws read-only, collapsible views of JSON text, dictionaries and lists with Unity's
 * immediate-mode GUILayout, intended to be called on every GUI pass. DrawJson parses the text with
 * MiniJSON and passes the result to DrawJsonObject, which hands dictionaries to DrawDictionary and
 * lists to DrawList. Those two recurse into nested containers and show leaf values as a label plus
 * a text area. Each section's expanded state is stored in PlayerPrefs under the section's name, so
 * it persists between frames and sessions.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

public static class GUITools {
	public static bool DrawHeader (string text, string key,bool forceOn, bool minimalistic) {
		// The value is saved with bool.ToString ("True"/"False"), which bool.Parse reads back
		// regardless of case; the "false" default means a section starts collapsed.
		bool state = bool.Parse( PlayerPrefs.GetString( key, "false" ) );

		// Collapsed headers are tinted grey unless forceOn is set; the colour is reset to white at
		// the end of the method.
		if (!forceOn && !state)
			GUI.backgroundColor = new Color(0.8f, 0.8f, 0.8f);

		GUILayout.BeginHorizontal();
		// Clearing the flag here means the check below reacts only to the toggle button, so
		// PlayerPrefs is written only when the user clicks it.
		GUI.changed = false;

		GUILayout.BeginHorizontal();
		if (GUILayout.Button(state ? "-" : "+",GUILayout.MinHeight(30),GUILayout.MaxWidth(30)))
			state = !state;
		GUILayout.Label (text);
		GUILayout.EndHorizontal();


		if (GUI.changed)
			PlayerPrefs.SetString( key, state.ToString() );

		GUILayout.EndHorizontal();
		GUI.backgroundColor = Color.white;
		return state;
	}
	public static void DrawJson(string dictName,string jsonString, bool minimalistic) {
		if (string.IsNullOrEmpty(jsonString)) {
			// Null or empty text draws only a header with a "[null]" suffix and no contents.
			DrawHeader (dictName + " [null]",dictName,false,minimalistic);
		}
		else {
			DrawJsonObject (dictName, MiniJSON.Json.Deserialize (jsonString), minimalistic);
		}
	}
	public static void LableText(string lable,string type,String strValue){
		GUILayout.BeginHorizontal();
		GUILayout.Label("" + lable + ":" + type ,GUILayout.MinWidth(100));
		GUILayout.TextArea(strValue);
		GUILayout.EndHorizontal();
	}
	public static void DrawDictionary(string dictName,IDictionary dict, bool minimalistic) {
		if (dict == null) {
			DrawHeader (dictName + " {null}",dictName,false,minimalistic);
		} else if (DrawHeader (dictName + " {" + dict.Count + "}",dictName,false,minimalistic)) {
			BeginContents(minimalistic);
			if(dict!=null)
			{
				foreach(var k in dict.Keys)
				{
					// A key that is neither a string nor an enum is shown with an empty label.
					string keyStr =	string.Empty;
					if (k is string) 
					{
						keyStr = k as string;
					}
					else if(k is Enum)
					{
						keyStr = Enum.GetName(k.GetType(),k);
					}

                    // The checks run in order and the first match wins. Nested dictionaries and
                    // lists recurse with their key as both title and PlayerPrefs key, so nested
                    // sections with the same name share one expanded state.
                    if ( dict[ k ] is string)
                    {
						LableText(keyStr,dict[k].GetType().Name,(string)dict[k]);
					}
                    else if ( ClassExtensions.IsInt( dict[ k ] ) )
					{
						LableText(keyStr,dict[k].GetType().Name,Convert.ToInt32(dict[k]).ToString());
					}
                    else if ( ClassExtensions.IsLong( dict[ k ] ) )
					{
						LableText(keyStr,dict[k].GetType().Name,Convert.ToInt64(dict[k]).ToString());
					}
                    else if ( ClassExtensions.IsDecimal( dict[ k ] ) )
					{
						LableText(keyStr,dict[k].GetType().Name,Convert.ToDouble(dict[k]).ToString());
					}
                    else if ( ClassExtensions.IsType<bool>( dict[ k ] ) )
					{
						LableText(keyStr,dict[k].GetType().Name,((bool)dict[k]).ToString());
					}
                    else if ( ClassExtensions.IsType<IDictionary>( dict[ k ] ) )
					{
						DrawDictionary(keyStr, (IDictionary)dict[k],true);
					}
                    else if ( ClassExtensions.IsType<IList>( dict[ k ]) )
					{
						DrawList(keyStr, (IList)dict[k], true);
					}
                    else if ( ClassExtensions.IsType<UnityEngine.Object>( dict[ k ] ) )
					{
						LableText(keyStr,dict[k].GetType().Name,((UnityEngine.Object)dict[k]).name);
					}
					else
					{
						// Any other value goes to DrawJsonObject, which draws nothing unless the
						// value is a Dictionary<string,object> or a List<object>.
						DrawJsonObject(keyStr,dict[k], true);
					}

				}

			}
			EndContents();
		}
	}

	public static void DrawList(string listName, IList list, bool minimalistic) {
		if (list== null) {
			DrawHeader (listName + " [0]",listName,false,minimalistic);
			return;
		} else if (DrawHeader (listName + " [" + list.Count.ToString() + "]",listName,false,minimalistic)) {
			BeginContents(minimalistic);
			if(list!=null)
			{
				for(int i=0;i<list.Count;i++)
				{
					if (list[i] is string) 
					{
						LableText(i.ToString(),list[i].GetType().Name,(string)list[i]);
						continue;
					}
					else if (ClassExtensions.IsInt(list[i]))
					{
						LableText(i.ToString(),list[i].GetType().Name,Convert.ToInt32(list[i]).ToString());
						continue;
					}
					else if (ClassExtensions.IsLong(list[i]))
					{
						LableText(i.ToString(),list[i].GetType().Name,Convert.ToInt64(list[i]).ToString());
						continue;
					}
					else if (ClassExtensions.IsDecimal(list[i]))
					{
						LableText(i.ToString(),list[i].GetType().Name,Convert.ToDouble(list[i]).ToString());
						continue;
					}
					else if (ClassExtensions.IsBool(list[i]))
					{
						LableText(i.ToString(),list[i].GetType().Name,Convert.ToBoolean(list[i]).ToString());
						continue;
					}
					else {
						// A nested element's title, e.g. "2:items", is also its PlayerPrefs key,
						// which keeps elements of the same list from sharing an expanded state.
						DrawJsonObject(i + ":" + listName, list [i], true);
						continue;
					}
				}
			}
			EndContents();
		}
	}
		
	/// <summary>
	/// Dispatches on the exact container types MiniJSON produces; any other value, including null,
	/// draws nothing.
	/// </summary>
	static void DrawJsonObject(string valName,object jsonObj, bool minimalistic){

		if (ClassExtensions.IsType<Dictionary<string,object>>(jsonObj))
		{
			DrawDictionary(valName,(Dictionary<string,object>)jsonObj,minimalistic);
			
		}
		else if (ClassExtensions.IsType< List<object> >(jsonObj))
		{
			DrawList(valName,(List<object>)jsonObj,minimalistic);
		}
	}

	/// <summary>
	/// Opens a horizontal group, indents it by 20 pixels and opens a vertical group inside it;
	/// every call must be matched by EndContents, which closes both groups in reverse order.
	/// </summary>
	public static void BeginContents (bool minimalistic)
	{
		if (!minimalistic)
		{
			GUILayout.BeginHorizontal( GUILayout.MinHeight(16f));
		}
		else
		{
			GUILayout.BeginHorizontal();
		}
		GUILayout.Space(20f);
		GUILayout.BeginVertical();
	}
	
	public static void EndContents ()
	{
		GUILayout.EndVertical();

			GUILayout.EndHorizontal();

		// Restores the default content colour after a section's contents have been drawn.
		GUI.contentColor = Color.white;
	}
}
