using System;
using System.Collections.Generic;
using System.Windows.Data;
using BoardSharedStructures;
using System.Globalization;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    /// <summary>
    /// Converts an Entity to an Entity.Description for the current design mode.
    /// Uses value[0] = entity
    ///      value[1] = collection
    /// </summary>
    public class DisplayEntityForLayoutConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        /// <summary>
        /// values[0] is the entity and values[1] the list it appears in. Without a list, the plain
        /// description is returned.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null)
            {
                return null;
            }

            // A value that is not an Entity yields null instead of an invalid cast.
            if (!typeof(Entity).IsAssignableFrom(values[0].GetType()))
            {
                return null;
            }

            Entity entity = (Entity)values[0];

            if (values[1] is IList<Entity>)
            {
                IList<Entity> entities = (IList<Entity>)values[1];
                // IndexOf gives -1 when the entity is absent and 0 for the first item. The currIdx
                // > 0 check below keeps entities[currIdx - 1] in range in both cases.
                int currIdx = entities.IndexOf(entity);

                String ret = Localize.CapsuleWithCheckDesignMode(entity.Description);

                // this aligns the lower tree items better (children appear on the same level at the root)           
                if (entity.Tree > 0 && currIdx > 0 && entities[currIdx - 1].Tree == entity.Tree)
                {
                    // Adds a three-space indent when Tree is positive and the previous item has
                    // the same Tree value.
                    ret = "   " + Localize.CapsuleWithCheckDesignMode(entity.Description);
                }

                if (parameter != null && parameter.ToString() == "Pad")
                {
                    if (!entity.IsRoot && !entity.IsTemporal)
                    {
                        // "Pad" adds three spaces per level above 2, e.g. level 4 adds 6. Levels 2
                        // and below add none, because PadLeft leaves a string unchanged when the
                        // width is not above its length.
                        ret = ret.PadLeft(ret.Length + (entity.Level - 2) * 3, ' ');
                    }
                }
                return ret;
            }
            else
            {
                // fall back on the basic conversion since no collection
                return Localize.CapsuleWithCheckDesignMode(entity.Description);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
