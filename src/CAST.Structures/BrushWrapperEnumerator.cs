/*
 * Enumerates a brush chain from its first wrapper by following ValueWrapper.BrushWrapper links. A
 * null current wrapper means enumeration has not started, so Reset and Dispose both make the next
 * MoveNext start again from the first wrapper.
 */
using System.Collections;
using System.Collections.Generic;

namespace BoardSharedStructures
{
    public class BrushWrapperEnumerator : IEnumerator<BrushWrapper>
    {
        private readonly BrushWrapper firstWrapper;
        private BrushWrapper currentWrapper;

        public BrushWrapperEnumerator(BrushWrapper first)
        {
            this.firstWrapper = first;
        }

        public void Dispose()
        {
            currentWrapper = null;
        }

        public bool MoveNext()
        {
            // The first call only moves onto the first wrapper, so it becomes Current.
            if (currentWrapper == null)
            {
                currentWrapper = firstWrapper;
                return true;
            }

            if (currentWrapper.ValueWrapper != null && currentWrapper.ValueWrapper.BrushWrapper != null)
            {
                currentWrapper = currentWrapper.ValueWrapper.BrushWrapper;
                return true;
            }
            
            // Stops at a wrapper with no ValueWrapper or no next BrushWrapper; Current stays on
            // that last wrapper, so further calls keep returning false.
            return false;
        }

        public void Reset()
        {
            currentWrapper = null;
        }

        public BrushWrapper Current
        {
            get { return this.currentWrapper; }
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }
    }
}
