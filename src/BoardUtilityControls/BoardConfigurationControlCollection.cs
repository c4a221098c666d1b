/*
 * A list of configuration controls; the second constructor starts from a copy of the given list's
 * elements.
 */
using System.Collections.Generic;
using BoardSharedStructures.BoardBaseClasses;

namespace BoardUtilities
{
    public class BoardConfigurationControlCollection : List<IConfigurationControl>
    {
        public BoardConfigurationControlCollection()
        {

        }

        public BoardConfigurationControlCollection(List<IConfigurationControl> list)
            : base(list)
        {
        }
    }
}
