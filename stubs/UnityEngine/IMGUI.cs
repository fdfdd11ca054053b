// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): each drawing call prints what it draws,
// and a button answers true once when the host or a test pressed its label (GUI.Press).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string text;
		internal GUILayoutOption(string text) { this.text = text; }
	}

	public static class GUI
	{
		static readonly List<string> pressed = new List<string>();
		internal static int depth;

		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color color { get; set; } = Color.white;
		public static bool changed { get; set; }
		public static bool enabled { get; set; } = true;

		/// <summary>The next button drawn with this label answers true.</summary>
		public static void Press(string label) => pressed.Add(label);

		internal static bool TakePress(string label) => pressed.Remove(label);
		internal static void Draw(string what) => Console.WriteLine(new string(' ', depth * 2) + what);
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) => GUI.depth++;
		public static void EndHorizontal() => GUI.depth--;
		public static void BeginVertical(params GUILayoutOption[] options) => GUI.depth++;
		public static void EndVertical() => GUI.depth--;
		/// <summary>
		/// Space draws nothing and leaves no gap in the printed output.
		/// </summary>
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] options) => GUI.Draw(text);

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Draw("[" + text + "]");
			if (!GUI.TakePress(text)) return false;
			GUI.changed = true;
			return true;
		}

		/// <summary>
		/// The text comes back unchanged, since no typing reaches it here; Unity returns the text
		/// as the user edited it.
		/// </summary>
		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			GUI.Draw("\"" + text + "\"");
			return text;
		}

		public static GUILayoutOption MinHeight(float h) => new GUILayoutOption("minHeight " + h);
		public static GUILayoutOption MinWidth(float w) => new GUILayoutOption("minWidth " + w);
		public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption("maxWidth " + w);
		public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption("maxHeight " + h);
		public static GUILayoutOption Width(float w) => new GUILayoutOption("width " + w);
		public static GUILayoutOption Height(float h) => new GUILayoutOption("height " + h);
	}
}
