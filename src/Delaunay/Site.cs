/*
 * One input point of the diagram, with the color and player index it was given.
 */
using UnityEngine;

namespace Delaunay
{
	public sealed class Site : ICoord
	{
		private Vector2 _coord;
		public Color Color;
		public int Index;

		public Site (Vector2 coord, Color color, int index)
		{
			_coord = coord;
			Color = color;
			Index = index;
		}

		public Vector2 Coord {
			get { return _coord; }
		}
	}
}
