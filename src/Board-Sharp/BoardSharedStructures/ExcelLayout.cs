/*
 * Layout used for Excel integration. The parameterless constructor turns on down totals. A lazy
 * consistency check walks the blocks and yields status entries: red for a binary cube or data
 * entry on an algorithm block, yellow for gauge or gradient blocks with many alerts. It ends with
 * a green entry. RowFormatter raises a property-change notification whenever it is set.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardUtilities;
using System.Xml.Schema;

namespace BoardSharedStructures
{
    /// <summary>
    /// Class to implement the layout need for Excel Integration
    /// </summary>
    [Serializable]
    [XmlRoot("ExcelLayout", Namespace = @"http://jalmenia.com/Schemas/")]
    [System.Runtime.Serialization.DataContract(Namespace = @"http://jalmenia.com/Schemas/")]
    public class ExcelLayout : Layout
    {
        public ExcelLayout() 
        {
            base.CoreLayout.DownTotal = true;
        }

        /// <summary>
        /// This chains to base(), not this(), so this constructor sets only the database name and
        /// leaves DownTotal untouched.
        /// </summary>
        public ExcelLayout(string dbName) : base()
        {
            base.CoreLayout.DatabaseName = dbName;
        }

        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, BoardBaseClasses.IBoardLocalizer localizer)
        {
            // An empty layout yields green here and then continues, so the final green entry
            // follows as well.
            if (CoreLayout.Blocks.Count == 0)
            {
                yield return new LayoutContainer(LayoutStatus.Green);
            }

            KeyValuePair<Guid, Block> cBK;

            foreach (KeyValuePair<Guid, Block> blockPair in CoreLayout.Blocks)
            {
                var infoBlock = blockPair.Value as InfocubeBlock;
                if (infoBlock != null && infoBlock.Cube != null && infoBlock.Cube.IsBinary())
                {
                    yield return new LayoutContainer(LayoutStatus.Red, string.Format(localizer.BoardLocalize("Block '{0}' can't use a binary cube."), blockPair.Value.Letter));
                }

                // Because this is an iterator, the change below happens only while a caller
                // enumerates the results. The KeyValuePair copy still points at the same Block, so
                // AllowChanges is cleared on the layout's own block. That runs before the
                // algorithm-block test, so a block cleared here yields no red entry.
                if (blockPair.Value.AllowChanges && (int)BoardContext.Current.AssignedLicenseType >= (int)KeyFileController.LicenseEnum.FreeViewer)
                {
                    cBK = blockPair;
                    cBK.Value.AllowChanges = false;
                }

                if (blockPair.Value.BlockType == (int)BlockTypeEnum.AlgorithmBlock && blockPair.Value.AllowChanges)
                {
                    yield return new LayoutContainer(LayoutStatus.Red, localizer.BoardLocalize("DataEntry on an Algorithm Block is not allowed."));
                }
            }

            foreach (Block block in CoreLayout.Blocks.Values)
            {
                // Applies only to gauge and gradient alerts with more than three wrappers: four
                // wrappers give the yellow warning, three give none.
                if ((block.AlertType == AlertTypeEnum.Gauge ||
                     block.AlertType == AlertTypeEnum.Gradient) && AlertUtils.CountWrappers(block.FirstAlert) > 3)
                {
                    yield return new LayoutContainer(LayoutStatus.Yellow,
                                              string.Format(
                                                  localizer.BoardLocalize("Block '{0}' uses multiple alerts, only the first and the last are evaluated."),
                                                  block.Letter));
                }
            }

            // Always appended, even after red or yellow entries, so callers cannot take a green
            // entry to mean that no problems were found.
            yield return new LayoutContainer(LayoutStatus.Green);
        }

        private string m_RowFormatter;

        public string RowFormatter
        {
            get { return m_RowFormatter; }
            set
            {
                m_RowFormatter = value;
                NotifyPropertyChanged(nameof(RowFormatter));
            }
        }
    }
}
