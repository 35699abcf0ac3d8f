/*
 * After delaySeconds, sets this renderer's material to ChangeOnceToMaterial. If
 * alternateBetweenMaterials is on, it then flips between that material and
 * alternateBetweenMaterial every alternateTimeSeconds. Start only logs an error when the materials
 * are missing and still starts the delayed coroutine. That coroutine skips the one-time change
 * when its material is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class changeBackground : MonoBehaviour {

    public Material ChangeOnceToMaterial;
    public bool alternateBetweenMaterials;
    public Material alternateBetweenMaterial;
    public float delaySeconds = 5f;
    public float alternateTimeSeconds = 5f;

    private MeshRenderer mesh;
    private Material currentPrimaryMaterial;

    private void Start()
    {
        mesh = this.GetComponent<MeshRenderer>();

        if ((ChangeOnceToMaterial == null) || ((alternateBetweenMaterials) && (alternateBetweenMaterial == null)))
        {
            Debug.LogError("TR you have changeBackground.cs script set on an object but have not set public variables correctly. Object: " + this.name);
        }

        StartCoroutine(changeBackgroundAfterTime(delaySeconds));
    }

    IEnumerator changeBackgroundAfterTime(float delaySeconds)
    {

        yield return new WaitForSeconds(delaySeconds);

        if (ChangeOnceToMaterial != null)
        {
            Debug.Log("changed once");
            mesh.material = ChangeOnceToMaterial;
        }

        if (alternateBetweenMaterials)
        {
            // Captured after the one-time change, so the alternation is between that material and
            // alternateBetweenMaterial.
            currentPrimaryMaterial = mesh.material;
            // The first switch comes 0.1 s after the delay, and later switches come every
            // alternateTimeSeconds.
            InvokeRepeating("alternateBetweenMaterialsRoutine", 0.1f, alternateTimeSeconds);
        }

        yield return null;
    }

    private void alternateBetweenMaterialsRoutine()
    {
        // Whether the renderer currently holds the primary material decides which way this tick
        // switches.
        if (mesh.material == currentPrimaryMaterial)
        {
            Debug.Log("switch to alternate material");
            mesh.material = alternateBetweenMaterial;
        }
        else
        {
            Debug.Log("back to primary background material");
            mesh.material = currentPrimaryMaterial;
        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
