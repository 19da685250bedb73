namespace Garvibex
{
	// The width and height in cells of a block that covers more than one cell.
	public struct BlockSize
	{
		public int width;
		public int height;

		public BlockSize (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// 0 by 0, the same value as an unset BlockSize.
		/// </summary>
		public static BlockSize Default {
			get { return new BlockSize (0, 0); }
		}

		public static bool operator == (BlockSize a, BlockSize b)
		{
			return a.width == b.width && a.height == b.height;
		}

		public static bool operator != (BlockSize a, BlockSize b)
		{
			return !(a == b);
		}

		public override bool Equals (object obj)
		{
			return obj is BlockSize && this == (BlockSize)obj;
		}

		public override int GetHashCode ()
		{
			// Equal sizes always hash alike; different sizes can share a hash once height reaches
			// 1000, e.g. 1x0 and 0x1000 both give 1000.
			return width * 1000 + height;
		}
	}
}
