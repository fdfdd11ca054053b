/*
 * Drives one button in a scrolling list: it stores configured scale and color targets, captures
 * the template's resting colors and scale, and animates highlight and visibility changes. Setup
 * runs through AcceptCreation, which reads the image, text and shadow components, or through
 * AcceptCreateAsClone, which copies them from a source button; either must run before Highlight
 * because both paths read buttonData. Highlight flips isHighlight and starts a coroutine, and each
 * running coroutine compares isHighlight and isVisible every frame to notice it has been
 * superseded. The CurrentRequestedScale setter and the dehighlight coroutine share control of the
 * transform scale through the isForceScaling flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;
using Ralmero.Math;


namespace ListScrollerCollections {
  public class ListScroller_Button : MonoBehaviour {
    /// <summary>
    /// Resting uniform scale, taken from localScale.x in MemorizeTemplate or copied from the source
    /// in CloneWith; animations return toward it and use it as the zero point of scale distances.
    /// </summary>
    protected float originalScale = 1;

    [SerializeField]
    protected float atFrontScale = 1;
    [SerializeField]
    protected float atBackScale = 1;
    [SerializeField]
    protected float highlightScale = 1; 
    [SerializeField]
    protected float highlightMaxScale = 1;
    [SerializeField]
    protected float highlightTotalChangeTime = 1;
    /// <summary>
    /// Length of the first highlight phase, from the start scale up to highlightMaxScale; the
    /// settle phase back to highlightScale lasts highlightTotalChangeTime minus this value.
    /// </summary>
    [SerializeField]
    protected float highlightToMaxChangeTime = 1;
    [SerializeField]
    protected float dehighlightChangeTime = 1;
    
    [SerializeField]
    protected Color shineColor;
    protected Color originalImgsColor;
    protected Color originalTxtsColor;
    protected Color originalShadowsColor;   

    /// <summary>
    /// When true, only the alpha of each hidden color is used and RGB stays at the original color;
    /// when false, the full hidden colors are blended toward.
    /// </summary>
    [SerializeField]
    protected bool isHiddenColorAplhaChangeOnly = true;
    [SerializeField]
    protected Color hiddenImgsColor;
    [SerializeField]
    protected Color hiddenTxtsColor;
    [SerializeField]
    protected Color hiddenShadowsColor;    

    protected ListScroller_ButtonData buttonData;
    protected bool isClone = false;
    [SerializeField]
    protected Button btn;
    [SerializeField]
    protected List<Image> imgs;
    [SerializeField]
    protected List<Text> txts;
    [SerializeField]
    protected List<Shadow> shadows;
    protected bool isHighlight = false;
    /// <summary>
    /// True while BecomingHighlightedWithCurrentRequestedScale runs, so writes to
    /// CurrentRequestedScale are stored without touching the transform and the coroutine follows
    /// the new value each frame.
    /// </summary>
    protected bool isForceScaling = false;
    protected bool isVisible = false;
    protected bool isTransparent = false;
    protected bool isShine;
    /// <summary>
    /// Scale the list asks for; it may differ from the applied currentScale while an animation is
    /// running.
    /// </summary>
    protected float currentRequestedScale = 1;
    protected float currentVisiblityRatio = 1;
    protected Vector3 currentScale;
    protected Color imgsColor;
    protected Color txtsColor;
    protected Color shadowsColor;
    protected float currentHighlightRatio = 0;
    protected ListScroller_Button clonedFrom = null;
    
    public Delegate.GameObjectDelegate onClick;
    public Delegate.GameObjectDelegate onHighlighted;
    public Delegate.VoidDelegate onChange_CurrentHighlightRatio;
    public Delegate.VoidDelegate onChange_CurrentVisibilityRatio;

    #region Properties
    public float OriginalScale {
      get {
        return originalScale;
      }
    }

    public float AtFrontScale {
      get {
        return atFrontScale;
      }
    }
    public float AtBackScale {
      get {
        return atBackScale;
      }
    }
    public float HighlightScale {
      get {
        return highlightScale;
      }
    }

    public float HighlightMaxScale {
      get {
        return highlightMaxScale;
      }
    }

    public float HighlightTotalChangeTime {
      get {
        return highlightTotalChangeTime;
      }
    }

    public float HighlightToMaxChangeTime {
      get {
        return highlightToMaxChangeTime;
      }
    }

    public float DehighlightChangeTime {
      get {
        return dehighlightChangeTime;
      }
    }

    public Color ShineColor {
      get {
        return shineColor;
      }
    }

    public Color OriginalImgsColor {
      get {
        return originalImgsColor;
      }
    }

    public Color OriginalTxtsColor {
      get {
        return originalTxtsColor;
      }
    }

    public Color OriginalShadowsColor {
      get {
        return originalShadowsColor;
      }
    }    

    public Color HiddenImgsColor {
      get {
        return hiddenImgsColor;
      }
    }

    public Color HiddenTxtsColor {
      get {
        return hiddenTxtsColor;
      }
    }

    public Color HiddenShadowsColor
    {
      get {
        return hiddenShadowsColor;
      }
    }   
    
    public ListScroller_ButtonData ButtonData {
      get {
        return buttonData;
      }
    }

    public bool IsClone {
      get {
        return isClone;
      }
    }

    public Button Btn {
      get {
        return btn;
      }
    }

    public List<Image> Imgs {
      get {
        return imgs;
      }
    }

    public List<Text> Txts {
      get {
        return txts;
      }
    }

    public List<Shadow> Shadows {
      get {
        return shadows;
      }
    }

    public bool IsHighlight {
      get {
        return isHighlight;
      }
    }

    public bool IsVisible {
      get {
        return isVisible;
      }
    }

    /// <summary>
    /// Outside a dehighlight animation the requested scale is applied immediately as a uniform
    /// scale.
    /// </summary>
    public float CurrentRequestedScale {
      get {
        return currentRequestedScale;
      }
      set {
        currentRequestedScale = value;        
        if (!isForceScaling) {          
          CurrentScale = currentRequestedScale.FloatToVector3();
        }
      }
    }

    public Vector3 CurrentScale {
      get {
        // A zero vector counts as "not yet read", so the transform's scale is fetched lazily; a
        // genuinely zero scale is re-read on every get.
        if(currentScale == Vector3.zero) {
          currentScale = transform.localScale;
        }
        return currentScale;
      }
      set {
        currentScale = value;
        transform.localScale = currentScale;        
      }
    }

    public ListScroller_Button ClonedFrom {
      get {
        return clonedFrom;
      }
    }

    public Color ImgsColor {
      get {
        // Color.clear counts as "not cached" and triggers a read from the first image; assigning
        // clear therefore makes the next get read the component again. An empty list returns
        // clear.
        if(imgsColor == Color.clear && imgs.Count > 0) {
          imgsColor = imgs[0].color;
        }
        return imgsColor;
      }
      set {
        imgsColor = value;
        for (int a=0; a< imgs.Count; a++) {
          imgs[a].color = imgsColor;
        }
      }
    }
    
    public Color TxtsColor {
      get {
        if (txtsColor == Color.clear && txts.Count > 0) {
          txtsColor = txts[0].color;
        }
        return txtsColor;                
      }
      set {
        txtsColor = value;
        for (int a=0; a< txts.Count; a++) {
          txts[a].color = txtsColor;
        }
      }
    }

    public Color ShadowsColor {
      get {
        if (shadowsColor == Color.clear && shadows.Count > 0) {
          shadowsColor = shadows[0].effectColor;
        }
        return shadowsColor;                
      }
      set {
        shadowsColor = value;
        for (int a=0; a< shadows.Count; a++) {
          shadows[a].effectColor = shadowsColor;
        }
      }
    }

    public float CurrentVisibilityRatio {
      get {
        return currentVisiblityRatio;
      }
      // Setting the ratio always recomputes the blended colors.
      protected set {
        currentVisiblityRatio = value;
        SetVisibilityRatio(currentVisiblityRatio);
      }
    }

    public float CurrentHighlightRatio {
      get {
        return currentHighlightRatio;
      }
    }
    #endregion


    #region UtilFunctions

    /// <summary>
    /// Converts animation progress into a highlight ratio: highlighting gives the progress itself,
    /// dehighlighting gives 1 minus it, clamped to 0..1. For example, dehighlight progress 0.25
    /// gives 0.75, and the final call with 1 leaves 1 if highlighted or 0 if not. Non-interactable
    /// buttons keep their ratio and raise no event.
    /// </summary>
    protected void SetCurrentHighlightRatioWithCompletionRatio(float _completionRatio) {
      if (!buttonData.isInteractable) {
        return;
      }
      float ratio;
      if (IsHighlight) {
        ratio = _completionRatio;
      }
      else {
        ratio = 1-_completionRatio;
      }

      if(ratio > 1) {
        ratio = 1;
      }
      else if(ratio < 0) {
        ratio = 0;
      }
      currentHighlightRatio = ratio;
      Delegate.SafeCall(onChange_CurrentHighlightRatio);      
    }   

    /// <summary>
    /// Blends each color as hidden + (original − hidden) × ratio, per channel. For example, with
    /// alpha-only mode, original alpha 1 and hidden alpha 0.2, a ratio of 0.5 gives alpha 0.2 + 0.8
    /// × 0.5 = 0.6 and unchanged RGB. Ratio 0 gives the hidden color and 1 gives the original.
    /// </summary>
    protected void SetVisibilityRatio(float _ratio) {
      Vector4 originalImgsVector = originalImgsColor.ConvertColorToVector4();
      Vector4 originalTxtsVector = originalTxtsColor.ConvertColorToVector4();
      Vector4 originalShadowsVector = originalShadowsColor.ConvertColorToVector4();
      Vector4 hiddenImgsVector = Vector4.zero;
      Vector4 hiddenTxtsVector = Vector4.zero;
      Vector4 hiddenShaodowsVector = Vector4.zero;
      if (isHiddenColorAplhaChangeOnly) {        
        hiddenImgsVector = new Vector4(originalImgsColor.r, originalImgsColor.g, originalImgsColor.b, hiddenImgsColor.a);
        hiddenTxtsVector = new Vector4(originalTxtsColor.r, originalTxtsColor.g, originalTxtsColor.b, hiddenTxtsColor.a);
        hiddenShaodowsVector = new Vector4(originalShadowsColor.r, originalShadowsColor.g, originalShadowsColor.b, hiddenShadowsColor.a);
      }
      else {
        hiddenImgsVector = hiddenImgsColor.ConvertColorToVector4();
        hiddenTxtsVector = hiddenTxtsColor.ConvertColorToVector4();
        hiddenShaodowsVector = hiddenShadowsColor.ConvertColorToVector4();
      }
      Vector4 exceedVector = (originalImgsVector - hiddenImgsVector) * _ratio;
      Vector4 exceedVector2 = (originalTxtsVector - hiddenTxtsVector) * _ratio;
      Vector4 exceedVector3 = (originalShadowsVector - hiddenShaodowsVector) * _ratio;

      Color newColor = (hiddenImgsVector + exceedVector).ConvertVector4ToColor();
      Color newColor2 = (hiddenTxtsVector + exceedVector2).ConvertVector4ToColor();
      Color newColor3 = (hiddenShaodowsVector + exceedVector3).ConvertVector4ToColor();
      // A highlighted button keeps its highlight colors, but listeners are still notified of the
      // new ratio.
      if (!isHighlight) {
        ImgsColor = newColor;
        TxtsColor = newColor2;
        ShadowsColor = newColor3;
      }

      Delegate.SafeCall(onChange_CurrentVisibilityRatio);
    }

    /// <summary>
    /// Animates scale and image color in up to two phases, with the first phase's duration scaled
    /// by the distance still to travel. For example, HighlightToMaxChangeTime 0.2, max 1.2,
    /// original 1 and start 1.1 give 0.2 × 0.1 / 0.2 = 0.1 s.
    /// </summary>
    protected System.Collections.IEnumerator BecomingHighlighted(bool isBecomingHighlighted) {
      Vector3 startScale = currentScale;
      Color startColor = originalImgsColor;
      Vector3 newScale;
      float transitionTime;
      Color newColor;
      if (isBecomingHighlighted) {
        newScale = new Vector3(HighlightMaxScale, HighlightMaxScale, HighlightMaxScale);

        transitionTime = HighlightToMaxChangeTime * ((HighlightMaxScale - startScale.x) / (HighlightMaxScale - OriginalScale));
        newColor = ShineColor;
      }
      else {
        newScale = new Vector3(originalScale, originalScale, originalScale);
        transitionTime = DehighlightChangeTime * ((startScale.x - OriginalScale) / (HighlightScale - OriginalScale));
        newColor = OriginalImgsColor;
      }      

      float startTime = Time.time;
      // The loop counter advances by frame time, while progress is measured from Time.time, so the
      // final frame may stop short of progress 1.
      for (float timePassed = 0; timePassed < transitionTime; timePassed += Time.deltaTime) {
        float completionRatio = (Time.time - startTime) / (transitionTime);
        SetCurrentHighlightRatioWithCompletionRatio(completionRatio);

        // A button hidden mid-animation snaps to its resting scale and color and stops.
        if (!isVisible) {
          CurrentScale = new Vector3(OriginalScale, OriginalScale, OriginalScale);
          SetCurrentHighlightRatioWithCompletionRatio(1);
          ImgsColor = originalImgsColor;
          yield break;
        }

        // A later Highlight call or a partial visibility ratio changed isHighlight, so this
        // coroutine yields control of scale and color to the newer state.
        if (isHighlight != isBecomingHighlighted) {
          SetCurrentHighlightRatioWithCompletionRatio(1);
          yield break;
        }

        float ratio = MathGeneral.Smooth(startScale.x, newScale.x, completionRatio);
        CurrentScale = new Vector3(ratio, ratio, ratio);

        ImgsColor = new Color(Mathf.Lerp(startColor.r, newColor.r, completionRatio), Mathf.Lerp(startColor.g, newColor.g, completionRatio), Mathf.Lerp(startColor.b, newColor.b, completionRatio), Mathf.Lerp(startColor.a, newColor.a, completionRatio));
        yield return null;
      }
      // Snaps to the exact targets, because the loop can end with progress below 1.
      CurrentScale = newScale;
      ImgsColor = newColor;
      // Settle phase: shrinks from the peak to highlightScale without changing color. For example,
      // total 0.5 and to-max 0.2 give a 0.3 s settle.
      if (isBecomingHighlighted) {
        float transitionTime2 = HighlightTotalChangeTime - HighlightToMaxChangeTime;
        Vector3 startScale2 = new Vector3(HighlightMaxScale, HighlightMaxScale, HighlightMaxScale);
        Vector3 newScale2 = new Vector3(HighlightScale, HighlightScale, HighlightScale);

        float startTime2 = Time.time;
        for (float timePassed = 0; timePassed < transitionTime2; timePassed += Time.deltaTime) {
          float completionRatio = (Time.time - startTime2) / (transitionTime2);
          if (!isVisible) {
            CurrentScale = new Vector3(OriginalScale, OriginalScale, OriginalScale);
            ImgsColor = originalImgsColor;
            yield break;
          }

          if (isHighlight != isBecomingHighlighted) {
            yield break;
          }

          float ratio = MathGeneral.Smooth(startScale2.x, newScale2.x, completionRatio);
          CurrentScale = new Vector3(ratio, ratio, ratio);          
          yield return null;
        }

        CurrentScale = newScale2;
      }
      else {
        CurrentScale = newScale;
        ImgsColor = newColor;
      }
      // The callback fires only when an animation completes without being interrupted.
      if(onHighlighted != null) {
        onHighlighted.Invoke(gameObject);
      }
      SetCurrentHighlightRatioWithCompletionRatio(1);
    }

    /// <summary>
    /// Animates toward CurrentRequestedScale while isForceScaling holds off direct scale writes.
    /// Duration is proportional to |target − start| / (highlightMaxScale − OriginalScale). For
    /// example, DehighlightChangeTime 0.3, start 1.1, requested 1.0, max 1.2 and original 1 give
    /// 0.3 × 0.1 / 0.2 = 0.15 s.
    /// </summary>
    protected System.Collections.IEnumerator BecomingHighlightedWithCurrentRequestedScale(bool isBecomingHighlighted) {
      isForceScaling = true;
      Vector3 startScale = currentScale;
      Color startColor = ImgsColor;
      Vector3 newScale = new Vector3(CurrentRequestedScale, CurrentRequestedScale, CurrentRequestedScale);
      Color newColor;
      float scaleTransitionTime;
      if (isBecomingHighlighted) {
        newColor = ShineColor;
        scaleTransitionTime = HighlightTotalChangeTime * (Mathf.Abs(newScale.x - startScale.x) / (highlightMaxScale - OriginalScale));
      }
      else {
        newColor = originalImgsColor;
        scaleTransitionTime = DehighlightChangeTime * (Mathf.Abs(newScale.x - startScale.x) / (highlightMaxScale - OriginalScale));
      }      
      float originalTransitionTime = scaleTransitionTime;
      float scaleStartTime = Time.time;
      float colorStartTime = Time.time;

      // A zero duration means the button is already at the target, so it snaps instead of looping.
      if(originalTransitionTime > 0) {
        // Runs for twice the transition time. Vector3.Lerp clamps progress at 1, so the second
        // half keeps tracking changes to CurrentRequestedScale after the move completes, while the
        // color stops updating once its progress reaches 1.
        for (float timePassed = 0; timePassed < originalTransitionTime * 2; timePassed += Time.deltaTime) {
          float scaleCompletionRatio = (Time.time - scaleStartTime) / (scaleTransitionTime);
          float colorCompletionRatio = (Time.time - colorStartTime) / (originalTransitionTime);

          SetCurrentHighlightRatioWithCompletionRatio(colorCompletionRatio);

          if (!isVisible) {
            CurrentScale = new Vector3(CurrentRequestedScale, CurrentRequestedScale, CurrentRequestedScale);
            SetCurrentHighlightRatioWithCompletionRatio(1);
            ImgsColor = originalImgsColor;
            isForceScaling = false;
            yield break;
          }

          if (isHighlight != isBecomingHighlighted) {
            SetCurrentHighlightRatioWithCompletionRatio(1);
            isForceScaling = false;
            yield break;
          }

          // The target is re-read every frame because the list may request a new scale during the
          // animation.
          newScale = new Vector3(CurrentRequestedScale, CurrentRequestedScale, CurrentRequestedScale);
          CurrentScale = Vector3.Lerp(startScale, newScale, scaleCompletionRatio);

          if (colorCompletionRatio < 1) {
            ImgsColor = new Color(Mathf.Lerp(startColor.r, newColor.r, colorCompletionRatio), Mathf.Lerp(startColor.g, newColor.g, colorCompletionRatio), Mathf.Lerp(startColor.b, newColor.b, colorCompletionRatio), Mathf.Lerp(startColor.a, newColor.a, colorCompletionRatio));
          }

          yield return null;
        }
      }
      else {
        CurrentScale = newScale;
        ImgsColor = newColor;
      }
      SetCurrentHighlightRatioWithCompletionRatio(1);

      // Every exit path clears the flag, which hands scale control back to the
      // CurrentRequestedScale setter.
      isForceScaling = false;
    }

    #endregion

    #region GeneralFunctions
    /// <summary>
    /// The first element of each list serves as the reference color; an empty list leaves that
    /// original color at its default. Only the x component of localScale becomes originalScale.
    /// </summary>
    protected void MemorizeTemplate() {
      if (imgs.Count > 0) {
        originalImgsColor = imgs[0].color;
      }
      if (txts.Count > 0) {
        originalTxtsColor = txts[0].color;
      }
      if (shadows.Count > 0) {
        originalShadowsColor = shadows[0].effectColor;
      }
      originalScale = transform.localScale.x;
      currentScale = transform.localScale;
    }

    /// <summary>
    /// Requires buttonData to be assigned first, because it reads Text and Spr from it; the
    /// GameObject is renamed to the button text.
    /// </summary>
    protected void Set() {
      MemorizeTemplate();

      if (txts.Count > 0) {
        txts[0].text = ButtonData.Text;
      }
      if (ButtonData.Spr != null && imgs.Count > 0) {
        imgs[0].sprite = ButtonData.Spr;        
      }

      gameObject.name = ButtonData.Text;
    }

    protected void SetNoninteractable() {
      btn.interactable = false;
    }

    /// <summary>
    /// Shares the source's data and copies its resting colors and scale instead of reading its own
    /// components; currentScale is not set here, so the CurrentScale getter reads the transform on
    /// first use.
    /// </summary>
    protected void CloneWith(ListScroller_Button _clonedFrom) {
      isClone = true;
      clonedFrom = _clonedFrom;

      buttonData = _clonedFrom.ButtonData;

      if (txts.Count > 0) {        
        txts[0].text = ButtonData.Text;
      }
      if (ButtonData.Spr != null && imgs.Count > 0) {        
        imgs[0].sprite = ButtonData.Spr;
      }

      gameObject.name = ButtonData.Text;

      originalImgsColor = ClonedFrom.OriginalImgsColor;
      originalTxtsColor = ClonedFrom.OriginalTxtsColor;
      originalShadowsColor = ClonedFrom.OriginalShadowsColor;

      originalScale = ClonedFrom.OriginalScale;
    }

    /// <summary>
    /// The button component is disabled before the data is stored, and only when a Button is
    /// assigned.
    /// </summary>
    public void AcceptCreation(ListScroller_ButtonData _buttonData) {
      if (!_buttonData.isInteractable && btn != null) {
        SetNoninteractable();
      }
      buttonData = _buttonData;
      Set();
    }

    public void AcceptCreateAsClone(ListScroller_Button _clonedFrom) {
      CloneWith(_clonedFrom);
    }  

    /// <summary>
    /// Ignored for non-interactable buttons and for requests that match the current state.
    /// isHighlight is flipped before the coroutine starts, which is how an older coroutine detects
    /// that it has been superseded.
    /// </summary>
    public void Highlight(bool isBecomingHighlighted) {
      if (!buttonData.isInteractable) {
        return;
      }
      if (isHighlight == isBecomingHighlighted) {
        return;
      }      
      isHighlight = isBecomingHighlighted;
      if (isHighlight) {
        StartCoroutine(BecomingHighlighted(isBecomingHighlighted));
      }
      else {
        StartCoroutine(BecomingHighlightedWithCurrentRequestedScale(isBecomingHighlighted));
      }
    }  

    /// <summary>
    /// Ratios at or below zero mark the button hidden, so running animations snap back and clicks
    /// are ignored; these values are passed on unclamped. Ratios between 0 and 1 clear isHighlight
    /// so the blended colors apply. Ratios at or above 1 are clamped to 1.
    /// </summary>
    public void AcceptSetVisibilityRatio(float _ratio) {
      if (_ratio <= 0) {
        isVisible = false;
        isTransparent = false;
      }
      else if (_ratio < 1) {
        isVisible = true;
        isHighlight = false;
        isTransparent = true;        
      }
      else {
        _ratio = 1;
        isVisible = true;
        isTransparent = false;
      }

      CurrentVisibilityRatio = _ratio;
    }

    #endregion

    /// <summary>
    /// Clicks are forwarded only while the button is visible.
    /// </summary>
    public void HandleOnClick() {
      if (onClick != null && isVisible) {
        onClick.Invoke(gameObject);
      }
    }
  }
}
