/*
 * Keeps the blue air bubble particle system on the current player's CharacterRoot and starts it
 * playing in Start. Until CharacterRoot is found, Update retries the reference lookup every frame.
 * After that, Update copies the root's position each frame. References are also refreshed whenever
 * GameEventManager raises GetGameReferences.
 */
using UnityEngine;

public class diverCharacterSpecificScript : MonoBehaviour {

    private GameObject blueAirBubbleParticleSystem;
    private GameObject CurrentPlayer;
    private GameObject GameEventManagerObject;
    private GameEventManager GameEventManager;
    private GameObject CharacterRoot;

    void Start () {

        GetGameReferences();
        GameEventManager.GetGameReferences += GetGameReferences;
        blueAirBubbleParticleSystem.GetComponent<ParticleSystem>().Play();
    }


    void GetGameReferences()
    {
        if (this != null)
        {
            blueAirBubbleParticleSystem = GameObject.Find("blueAirBubbleParticleSystem");
            CurrentPlayer = GameObject.Find("CurrentPlayer");
            // Keeps the deep-child search from being given a null parent. CharacterRoot then stays
            // null and Update retries.
            if (CurrentPlayer != null)
            {
	            CharacterRoot = GameObjectExtensions.findDeepChildWithTag(CurrentPlayer, "CharacterRoot");
	        }
            GameEventManagerObject = GameObject.Find("GameEventManager");
            GameEventManager = GameEventManagerObject.GetComponent<GameEventManager>();
        }
    }

    // Update is called once per frame
    void Update () {

        // Retrying here covers a player that appears after this script starts.
        if (CharacterRoot == null)
        {
            GetGameReferences();
        }
        else
        {
            blueAirBubbleParticleSystem.transform.position = CharacterRoot.transform.position;
        }
    }
}
