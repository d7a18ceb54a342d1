/*
 * After the camera renders, draws every Voronoi region of gameSetup's sites as translucent dark GL
 * line segments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrawLines : MonoBehaviour
{

	public GameSetup gameSetup;

	public Material lineMaterial;

	void Start ()
	{
		lineMaterial = Resources.Load ("LineMaterial", typeof(Material)) as Material;
	}

	void OnPostRender ()
	{
		lineMaterial.SetPass (0);

		GL.Begin (GL.LINES);
		GL.Color (new Color (0.1f, 0.1f, 0.1f, 0.3f));

		foreach (Vector2 site in gameSetup.Sites) {
			List <Vector2> region = gameSetup.Voronoi.Region (site);
			for (int i = 0; i < region.Count - 1; i++) {
				GL.Vertex3 (region [i].x, region [i].y, 0);
				GL.Vertex3 (region [i+1].x, region [i+1].y, 0);
			}
			// Closes the polygon by joining the last vertex back to the first; a region needs at
			// least one vertex.
			GL.Vertex3 (region [region.Count -1].x, region [region.Count - 1].y, 0);
			GL.Vertex3 (region [0].x, region [0].y, 0);
		}

		GL.End ();
	}
}
