/*
 * Forwards a click to the startGameButtonScript on the Inspector-assigned main menu object,
 * passing the text of the TextMeshPro label on this button's first child.
 */
using UnityEngine;
using UnityEngine.UI;

public class hiddenCodeEntryButton : MonoBehaviour
{
    public GameObject mainMenuSceneGameObject;
    private startGameButtonScript startGameButtonScript;

    // Use this for initialization
    void Start()
    {
        startGameButtonScript = mainMenuSceneGameObject.GetComponent<startGameButtonScript>();
    }

    public void buttonClick()
    {
        startGameButtonScript.hiddenButtonPress(transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
    }

}
