/*
 * Broadcasts parameterless game lifecycle events to subscribers; each trigger method logs and
 * skips the call when nobody has subscribed. The delayed path raises GameOver, optionally
 * GameFinish, waits, raises GameExitOrRestart, then begins loading the "scoring" scene
 * asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEventManager : MonoBehaviour
{
    public delegate void GameEvent();

    // Game start
    public event GameEvent GameStart;

    public void TriggerGameStart()
    {
        Debug.Log("trigger game start");
        // An event with no subscribers is null, so invoking it without this check would throw.
        if (GameStart != null)
        {
            GameStart();
        }
    }

    // Game over and exit

    public event GameEvent GameOver;
    public event GameEvent GetGameReferences;
    public event GameEvent GameExitOrRestart;
    public event GameEvent GameFinish;

    public void TriggerLoadScoringScreenAfterDelay(float secondsToWait, bool triggerGameFinish)
    {
        // The coroutine runs on this object, so deactivating or destroying it during the wait
        // stops the sequence before the scene load.
        StartCoroutine(LoadScoringScreenAfterDelay(secondsToWait, triggerGameFinish));
    }

    IEnumerator LoadScoringScreenAfterDelay(float secondsToWait, bool triggerGameFinish)
    {
        Debug.Log("trigger delayed load scoring screen");

        if (GameOver != null)
        {
            GameOver();
        }

        if (triggerGameFinish && GameFinish != null)
        {
            GameFinish();
        }

        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 this never finishes.
        yield return new WaitForSeconds(secondsToWait);

        if (GameExitOrRestart != null)
        {
            // Cleanup handlers run before the scene load starts.
            GameExitOrRestart();
        }

        SceneManager.LoadSceneAsync("scoring");

        yield return null;
    }

    public void triggerGetGameReferences()
    {
        Debug.Log("triggerGetGameReferences - getting new CharacterRoot references etc");
        if (GetGameReferences != null)
        {
            GetGameReferences();
        }
    }

    public void triggerGameExitOrRestart()
    {
        Debug.Log("triggerGameExitOrRestart - cleanup stuff");
        if (GameExitOrRestart != null)
        {
            GameExitOrRestart();
        }
    }

}
