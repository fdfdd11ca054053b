using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The start: builds the boot scene, runs frames, then reads the touch screen's commands from
	/// standard input, one a line, until "quit" or end of input.
	/// </summary>
	public static class Program
	{
		/// <summary>Where "event NAME" goes (the UI state machine, once the scene has one).</summary>
		public static Action<string> SendEvent = name => Console.WriteLine("no UI state machine to take " + name);

		public static void Main(string[] args)
		{
			BootScene.Build();
			Engine.RunFor(0.5f);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line == "quit") break;
				Console.WriteLine("> " + line);
				try { Run(line); }
				catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			}
		}

		static void Run(string line)
		{
			string[] parts = line.Split(' ', 2);
			string rest = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait":
					Engine.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "show":
					Console.Write(Show());
					break;
				case "tap":
					GameObject target = Find(rest);
					if (!ExecuteEvents.Execute(target, new PointerEventData { pointerPress = target }, ExecuteEvents.pointerClickHandler))
						Console.WriteLine("nothing to tap at " + rest);
					Engine.RunFrames(1);
					break;
				case "press":
					if (!ExecuteEvents.Execute(Find(rest), new PointerEventData(), ExecuteEvents.pointerDownHandler)) Console.WriteLine("nothing to press at " + rest);
					Engine.RunFrames(1);
					break;
				case "release":
					if (!ExecuteEvents.Execute(Find(rest), new PointerEventData(), ExecuteEvents.pointerUpHandler)) Console.WriteLine("nothing to release at " + rest);
					Engine.RunFrames(1);
					break;
				case "type":
				{
					int cut = rest.IndexOf(' ');
					string path = cut < 0 ? rest : rest.Substring(0, cut);
					string text = cut < 0 ? "" : rest.Substring(cut + 1);
					Find(path).GetComponent<InputField>().Type(text);
					Engine.RunFrames(1);
					break;
				}
				case "slide":
				{
					int cut = rest.LastIndexOf(' ');
					GameObject go = Find(rest.Substring(0, cut));
					float value = float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture);
					if (go.GetComponent<Slider>() is Slider slider) slider.value = value;
					else go.GetComponent<ScrollRect>().verticalNormalizedPosition = value;
					Engine.RunFrames(1);
					break;
				}
				case "touch":
				{
					float[] v = Floats(rest);
					Input.QueueTap(new Vector2(v[0], v[1]));
					Engine.RunFrames(3);
					break;
				}
				case "drag":
				{
					string[] a = rest.Split(' ');
					float[] v = Floats(string.Join(" ", a.Skip(1)));
					GameObject go = Find(a[0]);
					Input.DragOn(go, new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(v[0], v[1]), v.Length > 2 ? (int)v[2] : 5);
					break;
				}
				case "pinch":
				{
					float[] v = Floats(rest);
					Input.QueuePinch(new Vector2(Screen.width / 2f, Screen.height / 2f), v[0], v[1], 10);
					Engine.RunFrames(12);
					break;
				}
				case "event":
					SendEvent(rest);
					Engine.RunFrames(1);
					break;
				default:
					Console.WriteLine("commands: wait SECONDS, show, tap PATH, press PATH, release PATH, type PATH TEXT, slide PATH VALUE, touch X Y, drag PATH DX DY [FRAMES], pinch FROM TO, event NAME, quit");
					break;
			}
		}

		static float[] Floats(string text) => text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();

		static GameObject Find(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null) throw new ArgumentException("no active object at " + path);
			return go;
		}

		static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

		/// <summary>The display: every active object that shows a text, a button, a value or an image.</summary>
		public static string Show()
		{
			var sb = new StringBuilder();
			foreach (GameObject root in Engine.Roots()) Show(root.transform, sb);
			return sb.Length == 0 ? "(nothing on screen)\n" : sb.ToString();
		}

		static void Show(Transform t, StringBuilder sb)
		{
			if (!t.gameObject.activeInHierarchy) return;
			var items = t.gameObject.GetComponents<Component>().Select(Describe).Where(s => s != null).ToList();
			if (items.Count > 0) sb.Append(PathOf(t)).Append("  ").Append(string.Join("  ", items)).Append('\n');
			for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), sb);
		}

		static string Describe(Component c)
		{
			switch (c)
			{
				case Text text when text.enabled: return "text \"" + text.text.Replace("\n", "\\n") + "\"";
				case Button b when b.enabled: return b.interactable ? "[button]" : "[button, greyed]";
				case Toggle tg when tg.enabled: return "toggle " + (tg.isOn ? "on" : "off");
				case Slider s when s.enabled: return "slider " + s.value.ToString("0.##", CultureInfo.InvariantCulture);
				case InputField f when f.enabled: return "input \"" + f.text + "\"";
				case ScrollRect sr when sr.enabled && sr.content != null: return "scroll " + sr.verticalNormalizedPosition.ToString("0.##", CultureInfo.InvariantCulture);
				case Image img when img.enabled && img.GetComponent<Selectable>() == null: return "image";
				default: return null;
			}
		}
	}
}
