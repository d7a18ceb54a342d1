/*
 * The sites of one diagram, kept in the order they were added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Delaunay
{
	public sealed class SiteList
	{
		private List<Site> _sites = new List<Site> ();

		public List<Site> Sites {
			get { return _sites; }
		}

		public void Add (Site site)
		{
			_sites.Add (site);
		}

		public List<Vector2> SiteCoords ()
		{
			List<Vector2> coords = new List<Vector2> ();
			foreach (Site site in _sites) {
				coords.Add (site.Coord);
			}
			return coords;
		}
	}
}
