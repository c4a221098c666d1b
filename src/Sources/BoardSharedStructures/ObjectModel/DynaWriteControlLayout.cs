/*
 * Layout subtype whose core layout keeps DownTotal switched off: both constructors clear it, and
 * the consistency check clears it again before it runs. The check raises a ValueCube change
 * notification and runs CommonChecks on the column and row index counts. If that check reports a
 * problem, its container is yielded, and every run ends with an Ok container.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using BoardSharedStructures.BoardBaseClasses;
using BoardUtilities;
using System.Runtime.Serialization;

namespace BoardSharedStructures
{
    [Serializable()]
    [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
    [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
    public class DynaWriteControlLayout : ValueControlLayout
    {
        public DynaWriteControlLayout()
        {
            CoreLayout.DownTotal = false;
        }

        public DynaWriteControlLayout(string dbName)
        {
            CoreLayout.DownTotal = false;
            CoreLayout.DatabaseName = dbName;
        }

        /// <summary>
        /// This is an iterator, so the notification and the DownTotal reset run only when the
        /// caller starts enumerating the result.
        /// </summary>
        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            NotifyPropertyChanged("ValueCube");
            CoreLayout.DownTotal = false;
            LayoutContainer layoutContainer;

            // When CommonChecks returns true, its container is yielded first, and the Ok container
            // still follows, so callers then receive two entries.
            if (CommonChecks(CoreLayout.ByColIdx.Count, CoreLayout.ByRowIdx.Count, localizer, out layoutContainer))
                yield return layoutContainer;
            yield return new LayoutContainer(LayoutStatus.Ok);
        }
    }
}
