/*
 * Voronoi cells of a few sites inside a rectangle: each cell is the rectangle clipped by the
 * bisector half-plane of every other site, kept counterclockwise, with each edge tagged by the
 * site whose bisector made it (-1 for the rectangle's own sides).
 */
using UnityEngine;
using System.Collections.Generic;
using Delaunay.Geo;

namespace Delaunay
{
	public sealed class Voronoi
	{
		private SiteList _sites = new SiteList ();
		private List<List<Vector2>> _cells = new List<List<Vector2>> ();
		private List<List<int>> _tags = new List<List<int>> ();

		public Voronoi (List<Vector2> points, List<Color> colors, List<int> indices, Rect bounds)
		{
			for (int i = 0; i < points.Count; i++) {
				_sites.Add (new Site (points[i], colors[i], indices[i]));
			}
			for (int i = 0; i < points.Count; i++) {
				List<Vector2> cell = new List<Vector2> {
					new Vector2 (bounds.xMin, bounds.yMin), new Vector2 (bounds.xMax, bounds.yMin),
					new Vector2 (bounds.xMax, bounds.yMax), new Vector2 (bounds.xMin, bounds.yMax)
				};
				List<int> tags = new List<int> { -1, -1, -1, -1 };
				for (int j = 0; j < points.Count; j++) {
					if (j != i && points[j] != points[i]) {
						Clip (cell, tags, points[i], points[j], j, out cell, out tags);
					}
				}
				_cells.Add (cell);
				_tags.Add (tags);
			}
		}

		public SiteList SiteList {
			get { return _sites; }
		}

		public List<Vector2> SiteCoords ()
		{
			return _sites.SiteCoords ();
		}

		public List<Vector2> Region (Vector2 coord)
		{
			for (int i = 0; i < _sites.Sites.Count; i++) {
				if (_sites.Sites[i].Coord == coord) {
					return new List<Vector2> (_cells[i]);
				}
			}
			return new List<Vector2> ();
		}

		public List<LineSegment> VoronoiDiagram ()
		{
			List<LineSegment> segments = new List<LineSegment> ();
			for (int i = 0; i < _cells.Count; i++) {
				List<Vector2> cell = _cells[i];
				for (int k = 0; k < cell.Count; k++) {
					Vector2 a = cell[k];
					Vector2 b = cell[(k + 1) % cell.Count];
					if (_tags[i][k] > i && Vector2.Distance (a, b) > 1e-4f) {
						segments.Add (new LineSegment (a, b));
					}
				}
			}
			return segments;
		}

		// Keeps the part of the polygon nearer p than q; each kept vertex carries the tag of the
		// edge leaving it, and the edge cut along the bisector gets tag.
		private static void Clip (List<Vector2> cell, List<int> tags, Vector2 p, Vector2 q, int tag, out List<Vector2> outCell, out List<int> outTags)
		{
			outCell = new List<Vector2> ();
			outTags = new List<int> ();
			Vector2 normal = q - p;
			Vector2 middle = (p + q) * 0.5f;
			for (int k = 0; k < cell.Count; k++) {
				Vector2 a = cell[k];
				Vector2 b = cell[(k + 1) % cell.Count];
				float da = Vector2.Dot (a - middle, normal);
				float db = Vector2.Dot (b - middle, normal);
				if (da <= 0) {
					Add (outCell, outTags, a, tags[k]);
				}
				if ((da <= 0) != (db <= 0)) {
					Vector2 cut = a + (b - a) * (da / (da - db));
					Add (outCell, outTags, cut, da <= 0 ? tag : tags[k]);
				}
			}
			int n = outCell.Count;
			if (n > 1 && outCell[n - 1] == outCell[0]) {
				outCell.RemoveAt (n - 1);
				outTags.RemoveAt (n - 1);
			}
		}

		// A vertex equal to the previous one replaces that one's outgoing tag instead of repeating it.
		private static void Add (List<Vector2> cell, List<int> tags, Vector2 point, int tag)
		{
			int n = cell.Count;
			if (n > 0 && cell[n - 1] == point) {
				tags[n - 1] = tag;
				return;
			}
			cell.Add (point);
			tags.Add (tag);
		}
	}
}
