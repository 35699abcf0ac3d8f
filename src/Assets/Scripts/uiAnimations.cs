/*
 * Fades a CanvasGroup in, keeps it visible for timeToShowFor seconds, then fades it out. Animate
 * drives this and can be called on start, two seconds after start, or from other code. FadeIn,
 * ShowTimed and FadeOut chain into each other: FadeIn ends by starting ShowTimed unless
 * dontFadeOut is set, and ShowTimed ends by starting FadeOut. fadingIn, fadingOut and
 * currentAlphaLevel are shared between them and tell Animate which stage is running, so a call
 * during a fade-out returns to full alpha and restarts the hold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uiAnimations : MonoBehaviour
{
    private CanvasRenderer[] canvasRenderers;
    private CanvasGroup canvasGroup;
    public enum UIAnimationVariant {fadeInAndOut};
    public UIAnimationVariant uiAnimationVariant;
    private float currentAlphaLevel;
    public bool startInvisible;
    public bool animateOnStart;
    public bool delayedAnimateOnStart;
    public float timeToFadeIn;
    public float timeToShowFor;
    public float timeToFadeOut;
    public bool dontFadeOut;
    private float startTime;
    private float endTime;
    private float currentTime;

    bool fadingIn;
    bool fadingOut;

    // Use this for initialization
    void Start()
    {
        canvasRenderers = this.GetComponentsInChildren<CanvasRenderer>();
        canvasGroup = this.GetComponent<CanvasGroup>();

        if (startInvisible)
        {
            canvasGroup.alpha = 0f;
        }

        if (animateOnStart)
        {
            Animate(false);
        }

        if (delayedAnimateOnStart)
        {
            StartCoroutine("animateAfterDelay");
        }

    }

    /// <summary>
    /// skipFadeIn goes straight to full alpha and the hold. During the hold a call only resets
    /// endTime, which makes the running ShowTimed wait longer. During a fade-in a call also only
    /// resets endTime, and FadeIn's own ShowTimed later sets it again.
    /// </summary>
    public void Animate(bool skipFadeIn)
    {

        if (uiAnimationVariant == UIAnimationVariant.fadeInAndOut)
        {
            endTime = Time.time + timeToShowFor;
            if (fadingOut)
            {
                // Clearing fadingOut makes the running FadeOut leave its loop on its next frame
                // without zeroing alpha, because its final zeroing checks the same flag.
                fadingOut  = false ;
                canvasGroup.alpha = 1f;
                currentAlphaLevel = 1f;
                StartCoroutine("ShowTimed");
            }
            else if (!fadingIn && (currentAlphaLevel < 1f))
            {
                if (skipFadeIn)
                {
                    fadingOut = false;
                    if (canvasGroup != null)
                    {
                        canvasGroup.alpha = 1f;
                    }
                    currentAlphaLevel = 1f;
                    StartCoroutine(ShowTimed());
                }
                else if (isActiveAndEnabled)
                {
                    StartCoroutine("FadeIn");
                }
            }
        }
    }

    IEnumerator animateAfterDelay()
    {

        yield return new WaitForSeconds(2.0f);
        Animate(false);

        yield return null;
    }
    IEnumerator ShowTimed()
    {
        startTime = Time.time;
        endTime = Time.time + timeToShowFor;

        // endTime is a field, so an Animate call during this wait moves the end later.
        while (Time.time < endTime)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // Stopping by name works here because FadeOut is always started by name, so any earlier
        // fade-out is cut off before a new one begins.
        this.StopCoroutine("FadeOut");

        StartCoroutine("FadeOut");

        yield return null;
    }

    IEnumerator FadeIn()
    {
        canvasRenderers = this.GetComponentsInChildren<CanvasRenderer>();
        canvasGroup = this.GetComponent<CanvasGroup>();

        fadingIn = true;

        currentAlphaLevel = 0f;
        startTime = Time.time;
        currentTime = 0f;
        while ((currentAlphaLevel < 1) && (fadingIn))//do this every frame until the canvas is opaque
        {
            currentTime = Time.time - startTime;//can't literally be set to the delta because there is an offset at the start
            // Example: with timeToFadeIn 0.5, the frame at 0.25 s gives alpha 0.5.
            currentAlphaLevel = currentTime / timeToFadeIn;//figure out what percentage we are along

            if (canvasGroup != null)
            {
                canvasGroup.alpha = currentAlphaLevel;
            }

            yield return null;
        }
        // The last loop frame can give a value above 1, so the level is fixed at exactly 1 here.
        currentAlphaLevel = 1f;
        if (fadingIn)
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = currentAlphaLevel;
            }
        }
        fadingIn = false;

        if (!dontFadeOut)
        {
            StartCoroutine("ShowTimed");
        }
        yield return null;
    }

    IEnumerator FadeOut()
    {
        fadingOut = true;

        currentAlphaLevel = 1f;
        startTime = Time.time;
        currentTime = 0f;

        while ((currentAlphaLevel > 0) && (fadingOut))//do this every frame until the canvas is transparent
        {
            currentTime = Time.time - startTime;//can't literally be set to the delta because there is an offset at the start
            // Example: with timeToFadeOut 2, the frame at 0.5 s gives 0.25, which becomes alpha
            // 0.75 on the next line.
            currentAlphaLevel = currentTime / timeToFadeOut;//figure out what percentage we are along

            currentAlphaLevel = 1f - currentAlphaLevel;//take what we've calculated away from 1

            // The last frame can go below 0; that value is not applied, and the block below sets
            // 0.
            if ((currentAlphaLevel >= 0) && (canvasGroup != null))
            {
                canvasGroup.alpha = currentAlphaLevel;
            }
            yield return null;
        }
        // Only a fade that was not interrupted by Animate finishes at alpha 0.
        if (fadingOut)
        {
            currentAlphaLevel = 0f;
            if (canvasGroup != null)
            {
                canvasGroup.alpha = currentAlphaLevel;
            }
        }
        fadingOut = false;
        yield return null;
    }
}
