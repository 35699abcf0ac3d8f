/*
 * On the first collision with a Runner-layer object, swaps this object's material. It then
 * disables the collider and deactivates the whole object, each after its own delay. The reacted
 * flag stops later collisions from restarting the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bubbleCollider : MonoBehaviour {

    public float waitBeforeDisableCollider = 0.01f;
    public float waitBeforeDisable = 0.01f;
    public Material changeToMaterialOnCollide;

    private bool reacted;

    void OnCollisionEnter (Collision collision)
    {
        if ((this != null)  && (!reacted) && (collision.gameObject.layer == LayerMask.NameToLayer("Runner")))
        {
            reacted = true;
            this.GetComponent<MeshRenderer>().material = changeToMaterialOnCollide;
            // Both coroutines start together. Deactivating the object stops its coroutines, so if
            // waitBeforeDisable is the shorter delay the collider step never runs.
            StartCoroutine(disableColliderAfterTime());
            StartCoroutine(disableObjectAfterTime());
        }

    }
    IEnumerator disableColliderAfterTime()
    {
        yield return new WaitForSeconds(waitBeforeDisableCollider);
        GetComponent<Collider>().enabled = false;
        yield return null;

    }

    IEnumerator disableObjectAfterTime()
    {
        yield return new WaitForSeconds(waitBeforeDisable);
        gameObject.SetActive(false);
        yield return null;

    }
}
