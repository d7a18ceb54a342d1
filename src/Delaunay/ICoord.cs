/*
 * Contract for any type exposing one read-only two-dimensional coordinate.
 */
using UnityEngine;

namespace Delaunay {
	public interface ICoord {
		Vector2 Coord {
			get;
		}
	}
}
