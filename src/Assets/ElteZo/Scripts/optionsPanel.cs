/*
 * On start, sets the Toggle child of each object tagged optionButton to the stored value of the
 * player option that shares that object's name. Buttons with no stored option keep their toggle as
 * it stands in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class optionsPanel : MonoBehaviour
{
    private GameObject PersistentGameObject;
    private PersistentGameObjectScript PersistentGameObjectScript;
    private persistedPlayerDataController persistedPlayerDataController;
    // Use this for initialization
    void Start()
    {
        PersistentGameObject = GameObject.FindGameObjectWithTag("PersistentGameObject");
        if (PersistentGameObject != null)
        {
            PersistentGameObjectScript = PersistentGameObject.GetComponent<PersistentGameObjectScript>();
        }
        if (PersistentGameObject != null)
        {
            persistedPlayerDataController = PersistentGameObject.GetComponent<persistedPlayerDataController>();
        }

        // FindGameObjectsWithTag returns only active objects, so inactive option buttons are not
        // synced here.
        GameObject[] optionsButtons = GameObject.FindGameObjectsWithTag("optionButton");
        foreach (GameObject optionsButton in optionsButtons)
        {
            // Needs the persistent object's data controller, so the tagged persistent object must
            // exist.
            playerOption foundPlayerOption = persistedPlayerDataController.persistedPlayerData.playerOptions.Find(r => r.name == optionsButton.name);
            if (foundPlayerOption != null)
            {
                Transform switchchild = optionsButton.transform.Find("Toggle");
                if (switchchild != null)
                {
                    Debug.Log("set toggle successfully");
                    switchchild.GetComponent<UnityEngine.UI.Toggle>().isOn = foundPlayerOption.enabled;
                }
            }

        }


    }
}
