/*
 * Pulses a TextMeshPro text. It grows the text to fontMultiplier times its original size, either
 * at once or in steps, and switches to the next animated colour. After timeToReturnToNormal
 * seconds it shrinks the text back, restores the original colour unless keepColor is set, and
 * restores the auto-sizing setting. Start captures the original size, colour and auto-sizing once,
 * and AnimateText runs Start first if needed, so it works before Start has run. Auto-sizing is off
 * during the pulse so the font sizes set here take effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class uiTextAnimations : MonoBehaviour {

    public bool keepColor;
    public Color animatedColor;
    public Color animatedColor2;
    public Color animatedColor3;
    public Color animatedColor4;
    public int numColorsToUse = 1;
    public bool animateOnStart;

    public float timeToReturnToNormal = 0.5f;
    public int FontResizingStep = 12;
    public int FontResizingStepEntry = 6;
    public float fontMultiplier = 2f;
    public bool easeFontResizing;
    public bool easeFontResizingEntry;

    private Color originalColor;
    private TMP_Text m_TextComponent;
    private bool hasTextChanged;
    private float originalFontSize;
    private int currentColorNum;
    private bool initialised;
    private bool originalAutoSizing;

    // Use this for initialization
    private void Awake()
	{
		// Get a reference to the text component.
		m_TextComponent = GetComponent<TMP_Text>();
	}
    void Start()
    {
        // AnimateText runs this first when called before it; run again, it would take the animated size and colour for the originals.
        if (initialised)
        {
            return;
        }
        // Cache a reference to the original font size.
        originalFontSize = m_TextComponent.fontSize;

        originalColor = m_TextComponent.color;
        originalAutoSizing = m_TextComponent.enableAutoSizing;
        initialised = true;

        if (animateOnStart)
        {
            AnimateText();
        }
    }

    public void AnimateText()
    {
        if (!initialised)
        {
            Start();
        }
        StartCoroutine("AnimateTextCoRoutine");
    }


    IEnumerator AnimateTextCoRoutine()
    {
        // While auto-sizing is on, TextMeshPro picks the size itself, so it is switched off before
        // setting fontSize.
        m_TextComponent.enableAutoSizing = false;

        if (easeFontResizingEntry)
        { 
            // Example: original 36, multiplier 2, entry step 6 gives 42, 48 and so on up to 72,
            // over six frames. A step can go past the target, as with original 35, which ends at
            // 71.
            while (m_TextComponent.fontSize < originalFontSize * fontMultiplier)
            {
                m_TextComponent.fontSize = m_TextComponent.fontSize + FontResizingStepEntry;
                yield return null;
            }
        }
        else
        {
            m_TextComponent.fontSize = originalFontSize * fontMultiplier;
        }

        m_TextComponent.enableAutoSizing = false;

        switch (currentColorNum)
        {
            case 0:
                m_TextComponent.color = animatedColor;
            break;
            case 1:
                m_TextComponent.color = animatedColor2;
            break;
            case 2:
                m_TextComponent.color = animatedColor3;
            break;
            case 3:
                m_TextComponent.color = animatedColor4;
            break;
            default:
                m_TextComponent.color = animatedColor;
            break;
        }

        // The index moves up to numColorsToUse - 1 and stays there. Example: with 3 colours,
        // pulses use colours one, two, three, three and so on, never wrapping.
        if (currentColorNum < numColorsToUse - 1)
        {
            currentColorNum++;
        }

        // Rebuilds the text mesh now, so the new size and colour show before the wait.
        m_TextComponent.ForceMeshUpdate();
        yield return new WaitForSeconds(timeToReturnToNormal);

        if (easeFontResizing)
        { 
            // Shrinks by FontResizingStep each frame and may go below the original size on the
            // last step.
            while (m_TextComponent.fontSize > originalFontSize)
            {
                m_TextComponent.fontSize = m_TextComponent.fontSize - FontResizingStep;
                yield return null;
            }
        }
        // Sets the exact original size, both after an eased shrink and when there was no easing.
        m_TextComponent.fontSize = originalFontSize;
        
        if (!keepColor)
        {
            m_TextComponent.color = originalColor;
        }
        m_TextComponent.enableAutoSizing = originalAutoSizing;
    }
}
