/*
 * On the first Runner-layer trigger entry, swaps the material, doubles the object's scale on every
 * axis and deactivates the object after waitBeforeDisable seconds. The reacted flag keeps a second
 * entry from doubling the scale again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bubbleTrigger : MonoBehaviour {

    public bool disableColliderInstantly = true;
    public float waitBeforeDisable = 0.01f;
    public Material changeToMaterialOnTrigger;

    private bool reacted;

    void OnTriggerEnter (Collider other)
    {
        if ((this != null) && (!reacted) && (other.gameObject.layer == LayerMask.NameToLayer("Runner")))
        {
            reacted = true;
            this.GetComponent<MeshRenderer>().material = changeToMaterialOnTrigger;
            // Example: a scale of (1, 1, 1) becomes (2, 2, 2).
            this.transform.localScale = new Vector3(this.transform.localScale.x * 2, this.transform.localScale.y * 2, this.transform.localScale.z * 2);
            StartCoroutine(disableObjectAfterTime());
        }
    }

    IEnumerator disableObjectAfterTime()
    {
        yield return new WaitForSeconds(waitBeforeDisable);
        gameObject.SetActive(false);
        yield return null;

    }
}
