/*
 * Chooses between minimum and maximum variants, numbered zero and one.
 */
namespace Delaunay {
	public enum KruskalType {
		MINIMUM = 0,
		MAXIMUM = 1
	}
}
