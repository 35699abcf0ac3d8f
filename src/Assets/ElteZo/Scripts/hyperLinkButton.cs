/*
 * Opens URL through Application.OpenURL when it is non-null and non-empty.
 */
using UnityEngine;

public class hyperLinkButton : MonoBehaviour {

	public string URL;
    public void followLink(){
		if(URL != null && URL.Length > 0) {
            Application.OpenURL(URL);
        }	
    }

}
