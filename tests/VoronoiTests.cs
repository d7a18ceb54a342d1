/*
 * Checks the Delaunay library's Voronoi diagram and geometry helpers on small fixed inputs.
 * Regions must cover the bounds and lie nearest their own site, two sites must give one border,
 * segments must sort by length and polygons must report their winding. Make gives each point a red
 * colour and its own index.
 */
using System.Collections.Generic;
using UnityEngine;
using Delaunay;
using Delaunay.Geo;
using Xunit;

public class VoronoiTests
{
	static Voronoi Make (Rect bounds, params Vector2[] points)
	{
		List<Color> colors = new List<Color> ();
		List<int> indices = new List<int> ();
		for (int i = 0; i < points.Length; i++) {
			colors.Add (Color.red);
			indices.Add (i);
		}
		return new Voronoi (new List<Vector2> (points), colors, indices, bounds);
	}

	[Fact]
	public void RegionsTileBoundsNearestTheirSite ()
	{
		Voronoi v = Make (new Rect (-8, -4, 16, 8), new Vector2 (-5, -2), new Vector2 (3, 1), new Vector2 (0, 0), new Vector2 (6, -3), new Vector2 (-2, 3));
		List<Vector2> sites = v.SiteCoords ();
		float total = 0;
		foreach (Site s in v.SiteList.Sites) {
			Polygon region = new Polygon (v.Region (s.Coord));
			total += region.Area ();
			Assert.Equal (Winding.COUNTERCLOCKWISE, region.Winding ());
			foreach (Vector2 p in v.Region (s.Coord)) {
				foreach (Vector2 other in sites) {
					// Every region corner must be no farther from its own site than from any other
					// site, with 1e-3 of slack for rounding.
					Assert.True (Vector2.Distance (p, s.Coord) <= Vector2.Distance (p, other) + 1e-3f);
				}
			}
		}
		// The regions tile the 16 × 8 bounds, so their areas sum to 128.
		Assert.Equal (128f, total, 2);
		// (7, 3) is not a site, so its region is empty.
		Assert.Empty (v.Region (new Vector2 (7, 3)));
	}

	[Fact]
	public void TwoSitesShareOneBorder ()
	{
		List<LineSegment> edges = Make (new Rect (0, 0, 10, 4), new Vector2 (2, 1), new Vector2 (6, 3)).VoronoiDiagram ();
		Assert.Single (edges);
		foreach (Vector2 p in new[] { (Vector2)edges[0].p0, (Vector2)edges[0].p1 }) {
			Assert.Equal (Vector2.Distance (p, new Vector2 (2, 1)), Vector2.Distance (p, new Vector2 (6, 3)), 3);
			Assert.True (p.y == 0 || p.y == 4 || p.x == 0 || p.x == 10);
		}
		// Two sites at the same point give no border at all.
		Assert.Empty (Make (new Rect (0, 0, 1, 1), new Vector2 (0.5f, 0.5f), new Vector2 (0.5f, 0.5f)).VoronoiDiagram ());
	}

	[Fact]
	public void SegmentSortAndWinding ()
	{
		LineSegment a = new LineSegment (Vector2.zero, new Vector2 (1, 0));
		LineSegment b = new LineSegment (Vector2.zero, new Vector2 (0, 3));
		LineSegment c = new LineSegment (Vector2.one, new Vector2 (3, 1));
		List<LineSegment> list = new List<LineSegment> { b, a, c };
		list.Sort (LineSegment.CompareLengths);
		// The lengths are a 1, c 2 and b 3, so ascending order gives a, c, b, and
		// CompareLengths_MAX gives the reverse.
		Assert.Equal (new[] { a, c, b }, list);
		list.Sort (LineSegment.CompareLengths_MAX);
		Assert.Equal (new[] { b, c, a }, list);

		List<Vector2> square = new List<Vector2> { Vector2.zero, new Vector2 (1, 0), Vector2.one, new Vector2 (0, 1) };
		Assert.Equal (Winding.COUNTERCLOCKWISE, new Polygon (square).Winding ());
		square.Reverse ();
		Assert.Equal (Winding.CLOCKWISE, new Polygon (square).Winding ());
		Assert.Equal (Winding.NONE, new Polygon (new List<Vector2> ()).Winding ());
		// Three collinear points enclose no area and get no winding.
		Assert.Equal (Winding.NONE, new Polygon (new List<Vector2> { Vector2.zero, Vector2.one, new Vector2 (2, 2) }).Winding ());
	}
}
