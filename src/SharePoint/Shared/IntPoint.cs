namespace BoardSharedStructures
{
	using System;

	/// <summary>
	/// Row/column pair used for range positions and extents.
	/// </summary>
	[Serializable]
	public class IntPoint
	{
		private int m_row;
		private int m_col;

		/// <summary>
		/// Gets or sets the row.
		/// </summary>
		public int Row
		{
			get
			{
				return this.m_row;
			}

			set
			{
				this.m_row = value;
			}
		}

		/// <summary>
		/// Gets or sets the column.
		/// </summary>
		public int Col
		{
			get
			{
				return this.m_col;
			}

			set
			{
				this.m_col = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether both coordinates are zero.
		/// </summary>
		public bool IsZero
		{
			get
			{
				// True only when both coordinates are 0. A point at (0,5) is not zero.
				return this.Row == 0 && this.Col == 0;
			}
		}

		/// <summary>
		/// Initializes a new instance of the IntPoint class.
		/// </summary>
		public IntPoint(int row, int col)
		{
			this.Row = row;
			this.Col = col;
		}

		/// <summary>
		/// Used for deserialization only
		/// </summary>
		[Obsolete("Deserialization only")]
		public IntPoint()
		{ }

		/// <summary>
		/// Points are equal when both Row and Col match. Null or any object that is not an IntPoint
		/// compares unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is IntPoint))
				return false;
			var other = (IntPoint)obj;
			return other.Col == this.Col && other.Row == this.Row;
		}
	}
}
