using System;
using System.Windows.Media;

namespace BoardSharedStructures
{
    /// <summary>
    /// Alert brushes form a chain. Each BrushWrapper holds a brush and optionally a ValueWrapper,
    /// whose threshold leads to the next BrushWrapper. The chain ends at a wrapper with no
    /// ValueWrapper.
    /// </summary>
    public static class AlertUtils
    {
        public static readonly Brush RedAlertBrush = (Brush)new BrushConverter().ConvertFromString("#D53337");
        public static readonly Brush GreenAlertBrush = (Brush)new BrushConverter().ConvertFromString("#54b64f");
        public const string transparentBrush = "#00FFFFFF";
        /// <summary>
        /// Built once. IsDefaultValues compares against it by serialized brush text and thresholds.
        /// </summary>
        private static readonly BrushWrapper DefaultValuesToCompare = GetDefaultValues();

        /// <summary>
        /// creates a set of default brushwrappers that resembles the one that was being used in the columns
        /// before the BrushWrapper object.
        /// </summary>
        public static BrushWrapper GetDefaultValues()
        {
            // Both thresholds keep their default of 0. Values below 0 are red. Exactly 0 is
            // transparent, because UseEqualsOnNext sends it past the red step and the second step
            // includes equality. Values above 0 are green.
            BrushWrapper first = new BrushWrapper { Brush = (Brush)new BrushConverter().ConvertFromString("#D53337") };
            first.ValueWrapper = new ValueWrapper {UseEqualsOnNext = true};
            BrushWrapper second = new BrushWrapper { Brush = Brushes.Transparent };
            first.ValueWrapper.BrushWrapper = second;
            second.ValueWrapper = new ValueWrapper();
            BrushWrapper last = new BrushWrapper { Brush = (Brush)new BrushConverter().ConvertFromString("#54b64f") };
            second.ValueWrapper.BrushWrapper = last;

            return first;
        }

        public static bool IsDefaultValues(BrushWrapper first)
        {
            return AlertUtils.DefaultValuesToCompare.Equals(first);
        }

        /// <summary>
        /// True when thresholds never decrease along the chain; a chain without thresholds is
        /// sorted. The first threshold is compared with itself.
        /// </summary>
        public static bool IsSorted(this BrushWrapper wrapper)
        {
            if (wrapper.ValueWrapper == null)
                return true;

            return AlertUtils.IsSorted(wrapper, wrapper.ValueWrapper.Value);
        }

        public static bool IsSorted(BrushWrapper wrapper, double prevValue)
        {
            if (wrapper.ValueWrapper == null || wrapper.ValueWrapper.BrushWrapper == null)
                return true;

            // Equal neighbouring thresholds still count as sorted.
            if (wrapper.ValueWrapper.Value < prevValue)
                return false;

            return AlertUtils.IsSorted(wrapper.ValueWrapper.BrushWrapper, wrapper.ValueWrapper.Value);
        }

        /// <summary>
        /// Recrsively count the wrappers
        /// </summary>
        /// <returns>the number of wrappers</returns>
        /// <remarks>assuming the number of nodes will be small</remarks>
        public static int CountWrappers(this BrushWrapper wrapper)
        {
            // Counts brushes, not thresholds: a lone wrapper gives 1 and the default chain gives
            // 3.
            return CountWrappers(wrapper, 1);
        }

        /// <summary>
        /// Recrsively count the wrappers. internal count method
        /// </summary>
        /// <param name="level">the level of the current wrapper</param>
        /// <returns>the number of wrappers</returns>
        /// <remarks>assuming the number of nodes will be small</remarks>
        public static int CountWrappers(BrushWrapper wrapper, int level)
        {
            if (wrapper.ValueWrapper == null || wrapper.ValueWrapper.BrushWrapper == null)
                return level;
            else
                return CountWrappers(wrapper.ValueWrapper.BrushWrapper, level + 1);
        }

        /// <summary>
        /// A method used to slice in a new ValueWrapper and BrushWrapper in the BrushWrapper hierarchy
        /// <use_case>
        /// <sample>
        /// //Current tree
        /// brush1v.value
        ///  \-> brush2
        ///
        ///  //Web UI constructs this tree as we now have requested a ValueWrapper
        /// brush1v.value
        ///  \-> newbrush
        ///       \-> brush2
        ///
        ///  //The sample shows us how the end result will be after we call this method on brush1
        /// brush1v.value
        ///  \-> newbrush +(New ValueWrapper)
        ///       \-> brush2 + (New BrushWrapper)
        ///
        ///  //This is how this new method makes sure both wrappers are properly constructed in the tree structure
        /// </sample>
        /// </use_case>
        /// </summary>
        /// <param name="addHere">the BrushWrapper where we are requesting for a new ValueWrapper</param>
        public static void AddNewWrapper(BrushWrapper addHere)
        {
            // Inserts an empty step right after addHere, so A -(t)-> B becomes A -(0)-> new -(t)->
            // B. The new brush reads as transparent and its threshold is 0 until set.
            if (addHere == null)
                return;

            ValueWrapper CarbonCopy = addHere.ValueWrapper;
            ValueWrapper CarbonCopyValueWrapper = new ValueWrapper();
            BrushWrapper NewLink = new BrushWrapper();

            //Assign the new ValueWrapper for the given instance
            addHere.ValueWrapper = CarbonCopyValueWrapper;
            CarbonCopyValueWrapper.BrushWrapper = NewLink;
            NewLink.ValueWrapper = CarbonCopy;
        }

        /// <summary>
        /// Remove a given wrapper from the hierarchy tree
        /// </summary>
        public static void RemoveWrapper(Block block, BrushWrapper removeMe)
        {
            if (removeMe == null)
                return;

            if (block.FirstAlert == removeMe)
            {
                // Removing the first brush promotes the next one and drops the first threshold.
                // Removing a lone brush leaves the block with no alert.
                block.FirstAlert = block.FirstAlert.ValueWrapper == null ? null : block.FirstAlert.ValueWrapper.BrushWrapper;
                return;
            }

            FindValueAndRemoveWrapper(block.FirstAlert, removeMe);
        }

        /// <summary>
        /// Find the wrapper and remove it
        /// </summary>
        private static void FindValueAndRemoveWrapper(BrushWrapper curWrapper, BrushWrapper removeMe)
        {
            if (curWrapper == null)
                return;

            // Matches by reference. The predecessor keeps its own threshold and links to the
            // removed brush's successor, and the removed brush's threshold is discarded. If the
            // removed brush was last, the predecessor becomes the end.
            if (curWrapper.ValueWrapper.BrushWrapper == removeMe)
            {
                if (curWrapper.ValueWrapper.BrushWrapper.ValueWrapper == null)
                    curWrapper.ValueWrapper = null;
                else
                    curWrapper.ValueWrapper.BrushWrapper = curWrapper.ValueWrapper.BrushWrapper.ValueWrapper.BrushWrapper;
            }
            else
            {
                FindValueAndRemoveWrapper(curWrapper.ValueWrapper.BrushWrapper, removeMe);
            }
        }


        /// <summary>
        /// Gets the last value property in a ValueWrapper's hierarchy
        /// </summary>
        public static double RecursiveGetLastValue(this BrushWrapper wrapper, ValueWrapper prevValueWrapper = null)
        {
            // Returns the threshold of the last step, which is the upper end of the chain.
            if (wrapper.ValueWrapper == null)
                return prevValueWrapper.Value;

            return wrapper.ValueWrapper.BrushWrapper.RecursiveGetLastValue(wrapper.ValueWrapper);
        }

        public static BrushWrapper GetLastBrushWrapper(this BrushWrapper wrapper)
        {
            if (wrapper.ValueWrapper == null)
                return wrapper;

            return wrapper.ValueWrapper.BrushWrapper.GetLastBrushWrapper();
        }

        public static Tuple<Brush, double, double> GetBrushAndRangeBasedOnValue(this BrushWrapper wrapper, double value, double previousRangeValue, double maxRangeValue)
        {
            //No more information for us... reached the end of the tree. Simple case 
            if (wrapper.ValueWrapper == null)
                return new Tuple<Brush, double, double>(wrapper.Brush, previousRangeValue, maxRangeValue);


            //If the value to be evaluated is less then the ValueWrapper,  
            // brand it with the current Brush and stop going from
            // ValueWrapper to ValueWrapper
            if (wrapper.ValueWrapper.UseEqualsOnNext)
            {
                if (value < wrapper.ValueWrapper.Value)
                    return new Tuple<Brush, double, double>(wrapper.Brush, previousRangeValue, wrapper.ValueWrapper.Value);
            }
            else
            {
                if (value <= wrapper.ValueWrapper.Value)
                    return new Tuple<Brush, double, double>(wrapper.Brush, previousRangeValue, wrapper.ValueWrapper.Value);
            }

            //Here, the Value is greater then what we currently have 
            // so loop therough our wrappers and evaluate the value
            // Loop through the linked list until we got a valid brush or if we don't have any
            // more brushes to check against
            return wrapper.ValueWrapper.BrushWrapper.GetBrushAndRangeBasedOnValue(value, wrapper.ValueWrapper.Value, maxRangeValue);
        }

        public static Brush GetBrushBasedOnValue(this BrushWrapper wrapper, double value)
        {
            // Starts with the widest bounds, so the first and last bands are open-ended.
            return wrapper.GetBrushAndRangeBasedOnValue(value, Double.MinValue, Double.MaxValue).Item1;
        }
    }
}
