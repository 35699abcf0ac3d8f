using UnityEngine;

public class sceneMovementScript : MonoBehaviour
{
    public GameObject storyIntroSceneObject;

    public sceneMovementScript()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private void OnEnable()
    {
        // Runs on every enable; storyIntroSceneObject must be assigned and have
        // storyIntroSceneScript, or this throws.
        storyIntroSceneObject.GetComponent<storyIntroSceneScript>().showHowToPlayPanel();
    }
}
