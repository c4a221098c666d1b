/*
 * One threshold link in a brush chain: it carries the boundary value, whether the next range is
 * entered on equality, and the BrushWrapper that follows. Equals walks the rest of the chain
 * through BrushWrapper.Equals.
 */
using System;
using System.Xml.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    public class ValueWrapper
    {
        public double Value { set; get; }
        [System.ComponentModel.DefaultValue(false)]
        public bool UseEqualsOnNext { set; get; }
        public BrushWrapper BrushWrapper { set; get; }

        public override bool Equals(object obj)
        {
            ValueWrapper compare = obj as ValueWrapper;

            if (compare != null)
            {
                // Values are compared exactly as doubles, with no tolerance.
                if (this.Value != compare.Value || this.UseEqualsOnNext != compare.UseEqualsOnNext)
                    return false;

                if (this.BrushWrapper == null && compare.BrushWrapper == null)
                    return true;

                // When this link has no next wrapper but the other one does, the comparison falls
                // through to false.
                if (this.BrushWrapper != null)
                    return this.BrushWrapper.Equals(compare.BrushWrapper);

            }
            return false;
        }
    }
}
