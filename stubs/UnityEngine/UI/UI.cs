// Stand-in for UnityEngine.UI: graphics (Image, Text) that store what they show, controls (Button,
// Toggle, Slider, InputField, ScrollRect) that store their values and raise their events when the host's
// input changes them, the Canvas, and the layout pass that drives ILayoutController components.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>A blank sprite with a name and a size (art is a placeholder).</summary>
	public class Sprite : Object
	{
		[SerializeField] Rect m_Rect = new Rect(0, 0, 100, 100);
		public Rect rect => m_Rect;
		public Vector2 pivot => m_Rect.size * 0.5f;
		public Bounds bounds => new Bounds(Vector3.zero, m_Rect.size / 100f);
		public static Sprite Create(string name, float width, float height) => new Sprite { name = name, m_Rect = new Rect(0, 0, width, height) };
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source) { if (source != null) { name = source.name; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
		public void SetColor(string property, Color value) => colors[property] = value;
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	/// <summary>The root of a UI tree: its rect is the screen.</summary>
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		void Awake()
		{
			var rt = gameObject.AddComponent<RectTransform>();
			if (!(transform.parent is RectTransform))
			{
				rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero; rt.pivot = Vector2.zero;
				rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			}
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main { get; set; }
		[SerializeField] float m_OrthographicSize = 5f;
		[SerializeField] bool m_Orthographic = true;
		[SerializeField] float m_FieldOfView = 60f;
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public Color backgroundColor { get; set; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;

		/// <summary>Orthographic: the screen's height spans 2 × orthographicSize world units around the camera.</summary>
		float UnitsPerPixel => 2f * orthographicSize / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// This stub does only the orthographic mapping and ignores the camera's rotation.
			// Unity's ScreenToWorldPoint also handles perspective cameras, taking z as the
			// distance from the camera.
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			if (!orthographic)
			{
				Vector3 v = Quaternion.Inverse(transform.rotation) * (p - c);
				return new Vector3(v.x / v.z / PerspectiveSlope + Screen.width / 2f, v.y / v.z / PerspectiveSlope + Screen.height / 2f, v.z);
			}
			// The orthographic branch ignores the camera's rotation, unlike Unity, which takes it
			// into account.
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		/// <summary>Perspective: the view's slope per pixel from the screen's centre (fieldOfView spans the height).</summary>
		float PerspectiveSlope => 2f * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f) / Screen.height;

		/// <summary>The ray from the camera through a screen point (orthographic: along the camera's forward from that point).</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float dx = p.x - Screen.width / 2f, dy = p.y - Screen.height / 2f;
			if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(dx * UnitsPerPixel, dy * UnitsPerPixel, 0), transform.forward);
			return new Ray(transform.position, transform.rotation * new Vector3(dx * PerspectiveSlope, dy * PerspectiveSlope, 1f));
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Color m_Color = Color.white;
		[SerializeField] protected Material m_Material;
		[SerializeField] bool m_RaycastTarget = true;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
		public Material materialForRendering => material;
		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform => gameObject.AddComponent<RectTransform>();
		public Canvas canvas => GetComponentInParent<Canvas>();
		public virtual void SetNativeSize() { }
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		/// <summary>
		/// Both fades apply at once to the stored color, and the duration is ignored. Unity tweens
		/// the CanvasRenderer's color over the duration and leaves the color property unchanged,
		/// and CrossFadeColor with useAlpha false keeps the alpha.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { Color c = m_Color; c.a = alpha; m_Color = c; }
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { m_Color = target; }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic, ILayoutElement
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_PreserveAspect;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		/// <summary>
		/// In this stub the override shares the sprite field, so setting it replaces sprite. In
		/// Unity the override is kept apart, and sprite shows again once the override is cleared to
		/// null.
		/// </summary>
		public Sprite overrideSprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public override void SetNativeSize() { if (m_Sprite != null) rectTransform.sizeDelta = m_Sprite.rect.size; }
		public float minWidth => 0;
		public float minHeight => 0;
		public float preferredWidth => m_Sprite == null ? 0 : m_Sprite.rect.width;
		public float preferredHeight => m_Sprite == null ? 0 : m_Sprite.rect.height;
	}

	public class RawImage : MaskableGraphic { }

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_FontSize = 14;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get; set; }
		public bool supportRichText { get; set; } = true;
		public TextAnchor alignment { get; set; }
		/// <summary>A fixed-width estimate of the laid-out text: 0.5 em a character, one line a row.</summary>
		public float preferredWidth { get { float w = 0; foreach (string l in m_Text.Split('\n')) w = Math.Max(w, l.Length * m_FontSize * 0.5f); return w; } }
		public float preferredHeight => m_Text.Split('\n').Length * m_FontSize * 1.2f;
		public float minWidth => 0;
		public float minHeight => 0;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Shadow : UIBehaviour
	{
		[SerializeField] Color m_EffectColor = new Color(0, 0, 0, 0.5f);
		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
	}

	public class Outline : Shadow { }

	/// <summary>A selectable's tint for its states (the normal one is what the files set).</summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.gray };
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }
		public virtual bool IsInteractable() => m_Interactable && IsActive();
		/// <summary>
		/// These bodies are empty. Unity's Selectable tracks pressed and highlighted states and
		/// tints the target graphic with the colors block, which this stub stores but never
		/// applies.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void Select() { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// This stub does not check eventData.button. Unity's Button clicks only for the left
			// button.
			if (!IsInteractable()) return;
			m_OnClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		[SerializeField] ToggleGroup m_Group;
		public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				if (value && m_Group != null) m_Group.NotifyToggleOn(this);
				onValueChanged.Invoke(value);
			}
		}
		/// <summary>
		/// allowSwitchOff is never read. Clicking the only toggle that is on in a group turns it
		/// off here, while Unity keeps it on unless the group allows switching off.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }
		internal void NotifyToggleOn(Toggle on)
		{
			foreach (Toggle t in transform.root.gameObject.GetComponentsInChildren<Toggle>(true))
				if (t != on && t.group == this) t.isOn = false;
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, false); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, false); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, false); } }
		public float value { get { return m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		void Set(float input, bool send)
		{
			float v = Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (send) onValueChanged.Invoke(v);
		}
	}

	public class InputField : Selectable
	{
		public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public Text textComponent;
		public Graphic placeholder;
		public ContentType contentType { get; set; }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				// Only the character limit is applied here. Unity also filters the text by
				// contentType, so that IntegerNumber, for example, keeps only what forms an
				// integer.
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
				if (m_Text == v) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		/// <summary>The host's keyboard: types the text, then ends the edit.</summary>
		/// <summary>Typing into the field (a field that is not interactable takes none).</summary>
		public void Type(string value) { if (!interactable) return; text = value; onEndEdit.Invoke(m_Text); }
		public bool isFocused => false;
		public void ActivateInputField() { }
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public float elasticity = 0.1f;
		public bool inertia = true;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		Vector2 lastPosition;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		RectTransform ViewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;
		Vector2 Range => Vector2.Max(m_Content.rect.size - ViewRect.rect.size, Vector2.zero);

		/// <summary>0 at the bottom/left, 1 at the top/right, moving the content as Unity does.</summary>
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
		public float verticalNormalizedPosition
		{
			// This stub reads the position from the content's anchoredPosition alone, as if the
			// content were anchored and pivoted at the top left. Unity measures the content bounds
			// against the viewport bounds, so other anchors and pivots give other values there.
			get { return Range.y <= 0 ? 0 : 1f - m_Content.anchoredPosition.y / Range.y; }
			set { m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, (1f - value) * Range.y); Notify(); }
		}
		public float horizontalNormalizedPosition
		{
			get { return Range.x <= 0 ? 0 : -m_Content.anchoredPosition.x / Range.x; }
			set { m_Content.anchoredPosition = new Vector2(-value * Range.x, m_Content.anchoredPosition.y); Notify(); }
		}
		public void StopMovement() { }

		void Notify()
		{
			lastPosition = m_Content.anchoredPosition;
			onValueChanged.Invoke(normalizedPosition);
		}
		/// <summary>Content moved by code is reported once a frame, as Unity's ScrollRect does.</summary>
		void LateUpdate()
		{
			if (m_Content != null && m_Content.anchoredPosition != lastPosition) Notify();
		}
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
	public class RectMask2D : UIBehaviour { }
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }
}
