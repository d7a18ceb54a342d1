/*
 * Four rectangle corners in a byte-sized enum, numbered zero to three.
 */
namespace Delaunay {
	public enum Corner : byte {
		TopLeft = 0,
		TopRight = 1,
		BottomLeft = 2,
		BottomRight = 3
	}
}
