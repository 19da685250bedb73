/*
 * A mutable board cell with value equality. == and Equals compare x and y, so lists and
 * dictionaries keyed by cells find equal coordinates. The +, - and * operators build new instances
 * instead of changing their operands.
 */
using UnityEngine;

namespace Garvibex
{
	// A cell of the block board: x is the column, y the row.
	public class Coordinate
	{
		public int x;
		public int y;

		public Coordinate ()
		{
		}

		public Coordinate (int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public Coordinate (Coordinate coord)
		{
			x = coord.x;
			y = coord.y;
		}

		// No cell: a new instance each time, since coordinates are changed in place.
		public static Coordinate Default {
			get { return new Coordinate (-1, -1); }
		}

		public float Length ()
		{
			return Mathf.Sqrt (x * x + y * y);
		}

		public static Coordinate operator + (Coordinate a, Coordinate b)
		{
			return new Coordinate (a.x + b.x, a.y + b.y);
		}

		public static Coordinate operator - (Coordinate a, Coordinate b)
		{
			return new Coordinate (a.x - b.x, a.y - b.y);
		}

		public static Coordinate operator * (Coordinate a, int n)
		{
			return new Coordinate (a.x * n, a.y * n);
		}

		/// <summary>
		/// ReferenceEquals does the null checks because == here would call this operator again.
		/// </summary>
		public static bool operator == (Coordinate a, Coordinate b)
		{
			if (ReferenceEquals (a, b)) {
				return true;
			}
			if (ReferenceEquals (a, null) || ReferenceEquals (b, null)) {
				return false;
			}
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator != (Coordinate a, Coordinate b)
		{
			return !(a == b);
		}

		public override bool Equals (object obj)
		{
			return this == obj as Coordinate;
		}

		/// <summary>
		/// Equal cells give equal hashes, as Equals requires; e.g. (3,5) hashes to 3005.
		/// </summary>
		public override int GetHashCode ()
		{
			return x * 1000 + y;
		}

		public override string ToString ()
		{
			return "(" + x + "," + y + ")";
		}
	}
}
