/*
 * Handles UI button clicks. Gift box and character or outfit presses play a click sound and hand
 * this button's parent transform to the scoring scene script. Option presses flip the player
 * option named like this object, save it and reapply options to the game. Start looks up the
 * components these handlers use.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class buttonMethods : MonoBehaviour {
    private GameObject PersistentGameObject;
    private GameObject scoringSceneObject;
    private scoringSceneScript scoringSceneScript;
    private PersistentGameObjectScript PersistentGameObjectScript;
    private persistedPlayerDataController persistedPlayerDataController;
    // Use this for initialization
    void Start () {
        // With no object tagged PersistentGameObject, both components stay null, and option
        // presses need them.
        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
        if(PersistentGameObject != null)
        {
            PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>(); 
        }
        if(PersistentGameObject != null)
        {
            persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>(); 
        }
        // Found by exact name; the gift box and character handlers need it found.
        scoringSceneObject = GameObject.Find("scoringSceneObject");
        if (scoringSceneObject != null)
        {
            scoringSceneScript = scoringSceneObject.GetComponent<scoringSceneScript>();
        }
    }

    public void giftBoxOptionPress() {
        MasterAudio.PlaySoundAndForget("melodic2_click",1f,null,0f,"melodic2_click1");
        Button button = GetComponent<Button>();
        Debug.Log(this.name);
        if (button != null)
        {
        }
        // The parent transform is passed, so this button must be a child of the gift box object it
        // stands for.
        scoringSceneScript.giftBoxSelected(this.transform.parent);
    }

    public void giftBoxOptionPressAdSupported()
    {
        MasterAudio.PlaySoundAndForget("melodic2_click",1f,null,0f,"melodic2_click1");
        Button button = GetComponent<Button>();
        scoringSceneScript.giftBoxAdButtonSelected(this.transform.parent);
    }

    public void characterOrOutfitButtonClick()
    {
        MasterAudio.PlaySoundAndForget("melodic2_click",1f,null,0f,"melodic2_click1");

        scoringSceneScript.characterOrOutfitSelected(this.transform.parent);
    }

    public void optionButtonPressChangeColor()
    {
        Transform switchchild = this.transform.GetChild(0);
        if (switchchild != null)
        {
            Image image = switchchild.gameObject.GetComponentInChildren<Image>();
            if (image != null)
            {
                // Flips the first child's image between white and black: white becomes black, and
                // any other colour becomes white.
                if (image.color == Color.white)
                {
                    image.color = Color.black;
                }
                else
                {
                    image.color = Color.white;
                }
            }
        }
        optionButtonPress();
    }
    public void optionButtonPress()
    {
        // get the matching option if there is one
        playerOption foundPlayerOption = persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r => r.name == this.name);
        if (foundPlayerOption != null)
        {
            persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r => r.name == this.name).enabled = !foundPlayerOption.enabled;

            persistedPlayerDataController.fileSave();

            // force the toggle to the refreshed value too
            Transform switchchild = this.transform.Find("Toggle");
            if (switchchild != null)
            {
                Debug.Log("set toggle successfully");
                switchchild.GetComponent<UnityEngine.UI.Toggle>().isOn = foundPlayerOption.enabled;
            }
        }
        else
        {
            // only add the disabled options assuming everything with no option value is enabled 
            persistedPlayerDataController.persistedPlayerData.playerOptions.Add(new playerOption(this.name, false));

            persistedPlayerDataController.fileSave();
        }
        persistedPlayerDataController.applyPlayerOptionsToGame();

    }
}
