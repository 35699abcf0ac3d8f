/*
 * Swings the hue of the level manager's chosenCoreLevelMat back and forth. InvokeRepeating calls
 * the step every 0.2 seconds rather than every frame. Each tick reads the material's current
 * colour as HSV, flips direction when the hue reaches either end, steps the hue by 0.005 and
 * writes the colour back. Apart from the direction flag, the material colour is the only state
 * carried between ticks.
 */
using UnityEngine;


public class chameleonCharacterSpecificScript : MonoBehaviour {

    public string reminder = "For some reason the characters core level colour must be set to 57F04AFF (green) for this to work on the core level colour, a.";

    private GameObject LevelManager;
    private LevelManagerScript LevelManagerScript;
    private Material chosenCoreLevelMat;

    private float r, g, b;
    private bool keepLooping = true;
    private bool colorHueIncreasing = true;

    private com.spacepuppy.ColorHSV currentHSV;
    private com.spacepuppy.ColorHSV targetHSV;
    private com.spacepuppy.ColorHSV startHSV;

    // Use this for initialization
    void Start () {

        LevelManager = GameObject.Find("LevelManager");
        LevelManagerScript = LevelManager.GetComponent<LevelManagerScript>();
        chosenCoreLevelMat = LevelManagerScript.chosenCoreLevelMat;

        startHSV = com.spacepuppy.ColorHSV.red;
        currentHSV = startHSV;
        targetHSV = com.spacepuppy.ColorHSV.blue;

        InvokeRepeating("loopColors", 0.2f,0.2f);
    }

    // Update is called once per frame
    void Update () {

        //doesn't handle this in update coz of the rate things change which is way too quick - doesn't allow for lerping

    }

    private void loopColors()
    {
        r = chosenCoreLevelMat.color.r;
        g = chosenCoreLevelMat.color.g;
        b = chosenCoreLevelMat.color.b;

        // Rebuilding from the material each tick means any outside change to its colour is picked
        // up on the next step.
        currentHSV = new com.spacepuppy.ColorHSV(chosenCoreLevelMat.color);
        // At an end the direction flips before the step, so a hue of 1 moves down to 0.995 on that
        // same tick.
        if ((currentHSV.h >= 1f) || (currentHSV.h <= 0.01f))
        {
            colorHueIncreasing = !colorHueIncreasing;
        }
        if (colorHueIncreasing)
        {
            // 0.005 per 0.2 s tick is 0.025 hue per second, so one sweep across the full range
            // takes about 40 seconds.
            currentHSV.h += 0.005f;
        }
        else
        {
            currentHSV.h -= 0.005f;
        }
        chosenCoreLevelMat.color = com.spacepuppy.ColorHSV.ToColor(currentHSV);
    }

}
