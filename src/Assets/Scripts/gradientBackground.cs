/*
 * Paints vertices 0 and 2 with bottomColor and vertices 1 and 3 with topColor, so a four-vertex
 * quad shows a blend between the two if its shader uses vertex colours.
 */
using UnityEngine;

public class gradientBackground : MonoBehaviour {

    Mesh mesh;
    public Color topColor = Color.blue;
    public Color bottomColor = Color.red;

    void Start () {

        mesh = GetComponent<MeshFilter>().mesh;
        // The array matches the mesh's vertex count and is indexed up to 3, so the mesh needs at
        // least four vertices.
        var colors = new Color[mesh.vertices.Length];
            
        colors[0] = bottomColor;
        colors[1] = topColor;
        colors[2] = bottomColor;
        colors[3] = topColor;
        mesh.colors = colors;



    }

	void Update () {

	}

}
