/*
 * Walks a BoardBindableAbstractList by index, reading its Count and indexer live on each step
 * rather than taking a snapshot.
 */
namespace BoardUtilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class BoardAbstractListEnumerator<T> : IEnumerator<T>
    {
        private BoardBindableAbstractList<T> _boardAbstractList;
        /// <summary>
        /// Index of the current item: -1 before the first MoveNext, and equal to Count once past
        /// the end.
        /// </summary>
        private int _cursor;

        #region Constructor
        public BoardAbstractListEnumerator(BoardBindableAbstractList<T> boardAbstractList)
        {
            this._boardAbstractList = boardAbstractList;
            this._cursor = -1;
        }
        #endregion

        #region IDisposable Members

        public void Dispose() { }

        #endregion

        #region IEnumerator<T> Members

        public T Current
        {
            get
            {
                // Rejects reads before the first MoveNext and after the end. With Count 2, cursor
                // values 0 and 1 are readable, while -1 and 2 throw.
                if (this._cursor < 0 || this._cursor == this._boardAbstractList.Count)
                {
                    throw new InvalidOperationException();
                }

                return this._boardAbstractList[this._cursor];
            }
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        public bool MoveNext()
        {
            // The cursor stops at Count, so repeated calls keep returning false instead of running
            // past the end. With Count 2 the calls yield true, true, false, false.
            if (this._cursor < this._boardAbstractList.Count)
            {
                ++this._cursor;
            }
            return this._cursor != this._boardAbstractList.Count;
        }

        public void Reset()
        {
            this._cursor = -1;
        }

        #endregion IEnumerator<T> Members
    }
}
