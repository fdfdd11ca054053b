/*
 * Runs a looping banner carousel with three image slots placed one bannerOffset apart and centred
 * on the visible one. SetBannerImages builds the slots and the sprite list. Next and Back recycle
 * the slot leaving one edge to the other edge, load the incoming sprite and slide all slots by one
 * offset over 0.2 seconds. The animating flag blocks overlapping slides, and each finished slide
 * restarts the auto-scroll timer, which chains one Next every autoScrollTime seconds. ClickBanner
 * reports currentIndex, the sprite index shown in the centre slot.
 */
using Lean;
using System;
using System.Collections.Generic;
using Ralmero.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollBanner : MonoBehaviour
{
    public System.Action<int> OnClickBanner;

    [SerializeField]
    private Image bannerPrefab;
    [SerializeField]
    private List<Image> banners;
    /// <summary>
    /// Index into bannerSprites of the centre slot's sprite; it wraps at both ends.
    /// </summary>
    [SerializeField]
    private int currentIndex = 0;

    [SerializeField]
    private float bannerOffset;

    [SerializeField]
    private RectTransform bannerHolder;

    private DragDropEventListener dragDropEventListener;

    [SerializeField]
    private Sprite[] bannerSprites;


    private bool animating;

    [SerializeField]
    private bool autoScroll = true;
    [SerializeField]
    private float autoScrollTime = 10f;

    void OnEnable()
    {
        StartAutoScroll();
    }

    void OnDisable()
    {
        CancelAutoScroll();
        // The cancel also drops a running slide before its completion, so the slide is ended here:
        // each slot takes its resting place and Next and Back answer again.
        if (animating)
        {
            for (var i = 0; i < banners.Count; i++)
            {
                var pos = banners[i].rectTransform.anchoredPosition;
                pos.x = (i - 1) * bannerOffset;
                banners[i].rectTransform.anchoredPosition = pos;
            }
            animating = false;
        }
    }

    /// <summary>
    /// Pending work on this object is cancelled before the delayed Next is queued, so a manual
    /// slide resets the wait when its completion calls back here.
    /// </summary>
    public void StartAutoScroll()
    {
        if (autoScroll)
        {
            TweenBridge.cancel(gameObject);
            TweenBridge.delayedCall(gameObject, autoScrollTime, () =>
            {
                Next();
            });
        }
    }

    public void CancelAutoScroll()
    {
        TweenBridge.cancel(gameObject);
    }

    /// <summary>
    /// The right slot, banners[2], receives the next sprite before the leftmost slot is moved past
    /// it to the far right. The tween then shifts all three slots left by bannerOffset, back onto
    /// -offset, 0 and +offset. With four sprites, currentIndex steps 1, 2, 3 and then wraps to 0.
    /// </summary>
    public void Next()
    {
        if (animating)
            return;
        if (banners == null || banners.Count == 0)
            return;

        animating = true;

        currentIndex++;
        if (currentIndex >= bannerSprites.Length)
        {
            currentIndex = 0;
        }
        banners[2].sprite = bannerSprites[currentIndex];

        Vector2 pos = Vector2.zero;

        pos = banners[banners.Count - 1].rectTransform.anchoredPosition;
        pos.x += bannerOffset;

        var img = banners[0];
        banners.RemoveAt(0);
        img.rectTransform.anchoredPosition = pos;
        banners.Add(img);

        // Start positions are captured once, so each tween frame adds val to fixed values instead
        // of accumulating offsets.
        var origPos = new Vector2[banners.Count];
        for (var i = 0; i < banners.Count; i++)
        {
            origPos[i] = banners[i].rectTransform.anchoredPosition;
        }

        TweenBridge.value(gameObject, (val) =>
        {
            for (var i = 0; i < banners.Count; i++)
            {
                pos = origPos[i];
                pos.x += val;
                banners[i].rectTransform.anchoredPosition = pos;
            }
        }, 0f, -bannerOffset, 0.2f).setOnComplete(() =>
        {
            animating = false;
            StartAutoScroll();
        });
    }

    public void Back()
    {
        if (animating)
            return;
        if (banners == null || banners.Count == 0)
            return;
        animating = true;
        // Mirrors Next: the index wraps from 0 to the last sprite, the left slot gets that sprite,
        // and the rightmost slot is moved to the far left before all slots slide right.
        currentIndex--;
        if (currentIndex < 0)
        {
            currentIndex = bannerSprites.Length - 1;
        }
        banners[0].sprite = bannerSprites[currentIndex];

        Vector2 pos = Vector2.zero;

        pos = banners[0].rectTransform.anchoredPosition;
        pos.x -= bannerOffset;

        var img = banners[banners.Count - 1];
        banners.RemoveAt(banners.Count - 1);
        img.rectTransform.anchoredPosition = pos;
        banners.Insert(0, img);

        var origPos = new Vector2[banners.Count];
        for (var i = 0; i < banners.Count; i++)
        {
            origPos[i] = banners[i].rectTransform.anchoredPosition;
        }

        TweenBridge.value(gameObject, (val) =>
        {
            for (var i = 0; i < banners.Count; i++)
            {
                pos = origPos[i];
                pos.x += val;
                banners[i].rectTransform.anchoredPosition = pos;
            }
        }, 0f, bannerOffset, 0.2f).setOnComplete(() =>
        {
            animating = false;
            StartAutoScroll();
        });
    }

    public void ClickBanner()
    {
        if (OnClickBanner != null)
        {
            OnClickBanner(currentIndex);
        }
    }

    /// <summary>
    /// Three slots are created at x = -offset, 0 and +offset with sprites i % length, so the centre
    /// shows sprite 1 and currentIndex starts at 1 % length. With a single sprite every slot shows
    /// it, currentIndex is 0 and auto-scroll is turned off. With two sprites the slots show 0, 1
    /// and 0.
    /// </summary>
    public void SetBannerImages(Sprite[] spList)
    {
        bannerSprites = spList;
        banners = new List<Image>();
        Vector2 pos = Vector2.zero;
        for (var i = 0; i < 3; i++)
        {
            var banner = GameObject.Instantiate(bannerPrefab);
            banner.rectTransform.SetParent(bannerHolder);
            banner.rectTransform.localScale = Vector3.one;
            pos.x = (i - 1) * bannerOffset;
            banner.rectTransform.anchoredPosition = pos;
            banner.gameObject.SetActive(true);
            banner.sprite = spList[i % spList.Length];
            banners.Add(banner);
        }

        dragDropEventListener = bannerHolder.gameObject.AddComponent<DragDropEventListener>();

        dragDropEventListener.onDrag += HandleOnDrag;
        dragDropEventListener.onEndDrag += HandleOnEndDrag;
        dragDropEventListener.onDrop += HandleOnDrop;
        currentIndex = 1 % spList.Length;

        if(spList.Length == 1){
            autoScroll = false;
        }
    }

    void HandleOnDrag(Vector2 delta)
    {
    }

    void HandleOnEndDrag(Vector2 delta)
    {
    }

    void HandleOnDrop(Vector2 delta)
    {
    }
}
