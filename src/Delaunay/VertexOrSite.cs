/*
 * Two-way tag telling a vertex apart from a site.
 */
namespace Delaunay {
	public enum VertexOrSite {
		VERTEX = 0,
		SITE = 1
	}
}
