namespace BoardSharedStructures
{
	using System;

	/// <summary>
	/// Simple immutable class for storing information about named ranges.
	/// </summary>
	[Serializable]
    public class NamedRange
    {
        /// <summary>
        /// Setters are private, so after construction only UpdateSize and UpdatePosition change
        /// these values.
        /// </summary>
        private string m_worksheetName;
        private string m_rangeName;
        /// <summary>
        /// Start and Size hold the IntPoint objects passed in. Because IntPoint has public setters,
        /// later changes to those points show through here.
        /// </summary>
        private IntPoint m_start;
        private IntPoint m_size;

        /// <summary>
        /// Gets the name of the worksheet.
        /// </summary>
        public string WorksheetName
        {
            get
            {
                return this.m_worksheetName;
            }

            private set
            {
                this.m_worksheetName = value;
            }
        }

        /// <summary>
        /// Gets the name of the range.
        /// </summary>
        public string RangeName
        {
            get
            {
                return this.m_rangeName;
            }

            private set
            {
                this.m_rangeName = value;
            }
        }

        /// <summary>
        /// Gets the coordinates of range start.
        /// </summary>
        public IntPoint Start
        {
            get
            {
                return this.m_start;
            }
            
            private set
            {
                this.m_start = value;
            }
        }

        /// <summary>
        /// Gets the extents of range.
        /// </summary>
        public IntPoint Size
        {
            get
            {
                return this.m_size;
            }

            // Size is a count of rows and columns, so the end cell is Start + Size - 1 in each
            // direction.
            private set
            {
                this.m_size = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the NamedRange class.
        /// </summary>
        public NamedRange(string worksheetName, string rangeName, IntPoint start, IntPoint size)
        {
            this.WorksheetName = worksheetName;
            this.RangeName = rangeName;
            this.Start = start;
            this.Size = size;
        }

        /// <summary>
        /// Used for deserialization only
        /// </summary>
        [Obsolete("Deserialization only")]
        public NamedRange()
        { }

        /// <summary>
        /// Updates the size.
        /// </summary>
        /// <param name="newSize">The new size.</param>
        public void UpdateSize(IntPoint newSize)
        {
            // Changes only the extent; the start cell and worksheet stay the same.
            this.Size = newSize;
        }

        /// <summary>
        /// Updates the position.
        /// </summary>
        /// <param name="newPosition">The new position.</param>
        /// <param name="worksheetName">Name of the worksheet.</param>
        public void UpdatePosition(IntPoint newPosition, string worksheetName)
        {
            // Moving a range always sets its worksheet as well; the size is kept.
            this.Start = newPosition;
            this.WorksheetName = worksheetName;
        }
    }
}
