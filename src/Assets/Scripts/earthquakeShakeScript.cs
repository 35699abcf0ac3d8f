/*
 * Shakes this object around its starting position in bursts. For UI objects it moves the
 * RectTransform's anchored position; for other objects it moves the world position in x and y.
 * Awake records the starting position and schedules a burst every timeBetweenShakes seconds,
 * beginning after 0.5 s, and OnEnable starts one straight away. invokeShakeWrapper skips when
 * currentlyShaking says a burst is running. Each burst ends by putting the recorded position back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class earthquakeShakeScript : MonoBehaviour
{
    public float duration;
    public float magnitude = 10f;
    public float speed = 0.05f;
    public float timeBetweenShakes;

    bool isRectTransformBased;
    Vector2 rectOriginalPosition;
    Vector3 rectScale;
    Vector3 vectorOriginalPosition;

    bool currentlyShaking;
    float x;
    float y;
    float z;
    float percentComplete;
    float damper;

    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            isRectTransformBased = true;
            rectOriginalPosition = rectTransform.anchoredPosition;
            rectScale = rectTransform.localScale;
        }
        else
        {
            isRectTransformBased = false;
            // The world position is recorded once here, so each burst returns to this point.
            vectorOriginalPosition = this.transform.position;
        }

        startShakeRepeating();
    }

    public void startShakeRepeating()
    {
        Debug.Log("invoking repeating....!!!!!!!!!!!!!!!!");
        InvokeRepeating("invokeShakeWrapper", 0.5f, timeBetweenShakes);
        
    }

    public void OnEnable()
    {
        // Deactivating the object stops the burst coroutine before it can clear this flag, so it
        // is cleared here to let new bursts start.
        currentlyShaking = false;
        invokeShakeWrapper();
    }

    public void invokeShakeWrapper()
    {
        if (!currentlyShaking)
        {
            // StartCoroutine cannot run on an inactive object, so scheduled calls made while it is
            // inactive are skipped.
            if (this.gameObject.activeInHierarchy)//if this is false then the transform will be inaccessible.
            {
                currentlyShaking = true;
                StartCoroutine(shakeObject());
            }
        }
    }

    public IEnumerator shakeObject()
    {
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!shaking object" + this.name);
        float totalShakeTime = 0f;
        float elapsed = 0f;

        if (this != null)
        {
            // With duration 0 the loop never runs, and the burst only restores the position.
            while ((currentlyShaking) && (elapsed < duration))
            {
                // elapsed advances by speed, matching the WaitForSeconds(speed) below. Example:
                // duration 1 and speed 0.05 give about 20 steps over about one second.
                elapsed += speed;


                percentComplete = elapsed / duration;
                // damper stays 1 for the first 75% of the burst and then falls linearly to 0.
                // Example: at 87.5%, 4 * 0.875 - 3 = 0.5, so damper is 0.5.
                damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

                // Each offset is in the range -1 to 1 before it is scaled by magnitude and damper.
                x = UnityEngine.Random.value * 2.0f - 1.0f;
                y = UnityEngine.Random.value * 2.0f - 1.0f;
                z = UnityEngine.Random.value * 2.0f - 1.0f;


                x *= magnitude * damper;
                y *= magnitude * damper;
                z *= magnitude * damper;

                if (isRectTransformBased == true)
                {
                    rectTransform.anchoredPosition = new Vector2(rectOriginalPosition.x + x, rectOriginalPosition.y + y);
                }
                else
                {
                    this.transform.position = new Vector3(vectorOriginalPosition.x + x, vectorOriginalPosition.y + y, vectorOriginalPosition.z);
                }

                yield return new WaitForSeconds(speed);
            }
        }

        // Runs whether the burst finished or was cut short by currentlyShaking being cleared, so
        // the object always ends at its recorded position.
        if (isRectTransformBased)
        {
            rectTransform.anchoredPosition = new Vector2(rectOriginalPosition.x, rectOriginalPosition.y);
        }
        else
        {
            this.transform.position = new Vector3(vectorOriginalPosition.x, vectorOriginalPosition.y, vectorOriginalPosition.z);
        }
        currentlyShaking = false;
        yield return null;
    }
}
