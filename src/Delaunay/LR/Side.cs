/*
 * Left or right side marker; LEFT is the zero default.
 */
namespace Delaunay.LR {
	public enum Side {
		LEFT = 0,
		RIGHT = 1
	}
}
