/*
 * Winding direction of a polygon, with NONE as the zero default.
 */
namespace Delaunay.Geo {
	public enum Winding {
		NONE = 0,
		CLOCKWISE = 1,
		COUNTERCLOCKWISE = 2
	}
}
