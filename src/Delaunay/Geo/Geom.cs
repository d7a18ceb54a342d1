/*
 * Holds small geometry types: a circle as a center and radius, a segment with two nullable
 * endpoints whose comparers order segments by length, and a polygon that derives both its area and
 * its winding from one shoelace sum over a vertex list it keeps by reference.
 */
using UnityEngine;
using System.Collections.Generic;
using Delaunay;

namespace Delaunay.Geo
{
	public sealed class Circle
	{
		public Vector2 center;
		public float radius;

		public Circle (float centerX, float centerY, float radius)
		{
			this.center = new Vector2 (centerX, centerY);
			this.radius = radius;
		}

		public override string ToString ()
		{
			return "Circle (center: " + this.center.ToString () + "; radius: " + this.radius.ToString () + ")";
		}

	}

	public sealed class LineSegment
	{
		public Vector2? p0;
		public Vector2? p1;

		public LineSegment (Vector2? p0, Vector2? p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		/// <summary>
		/// Returns 1 when the first segment is shorter, so sorting with it puts the longest first;
		/// every endpoint must be set, since casting a null one throws.
		/// </summary>
		public static int CompareLengths_MAX (LineSegment segment0, LineSegment segment1)
		{
			float length0 = Vector2.Distance ((Vector2)segment0.p0, (Vector2)segment0.p1);
			float length1 = Vector2.Distance ((Vector2)segment1.p0, (Vector2)segment1.p1);
			if (length0 < length1) {
				return 1;
			}

			if (length0 > length1) {
				return -1;
			}

			return 0;
		}

		public static int CompareLengths (LineSegment edge0, LineSegment edge1)
		{
			return -LineSegment.CompareLengths_MAX (edge0, edge1);
		}
	}

	public sealed class Polygon
	{
		private List<Vector2> _vertices;

		public Polygon ( List<Vector2> vertices)
		{
			_vertices = vertices;
		}

		/// <summary>
		/// Example: the square (0,0),(1,0),(1,1),(0,1) sums to 2, giving area 1 and
		/// counterclockwise winding.
		/// </summary>
		public float Area ()
		{
			return Mathf.Abs (SignedDoubleArea () * 0.5f);
		}

		public Winding Winding ()
		{
			float signedDoubleArea = SignedDoubleArea ();
			if (signedDoubleArea < 0) {
				return Geo.Winding.CLOCKWISE;
			}

			if (signedDoubleArea > 0) {
				return Geo.Winding.COUNTERCLOCKWISE;
			}

			return Geo.Winding.NONE;
		}

		private float SignedDoubleArea ()
		{
			int index, nextIndex;
			int n = _vertices.Count;
			Vector2 point, next;
			float signedDoubleArea = 0;
			// An empty list sums to 0, giving area 0 and winding NONE.
			for( index = 0; index < n; ++index ) {
				nextIndex = (index+1) % n;
				point = _vertices[index];
				next = _vertices[nextIndex];
				signedDoubleArea += point.x * next.y - next.x * point.y;
			}

			return signedDoubleArea;
		}
	}	
}
