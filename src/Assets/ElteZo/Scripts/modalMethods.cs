/*
 * Plays a click sound, then deactivates this object to close the modal.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class modalMethods : MonoBehaviour {

    public void closeModal()
	{
		MasterAudio.PlaySoundAndForget("melodic2_click",1f,null,0f,"melodic2_click2");
        this.gameObject.SetActive(false);
    }
}
