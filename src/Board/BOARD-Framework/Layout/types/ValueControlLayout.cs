using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardBaseClasses;
using BoardSharedStructures.BoardBaseClasses;
using BoardSharedStructures.Json;
using BoardUtilities;

namespace BoardSharedStructures
{
    /// <summary>
    /// Layout with a value control <see cref="ValueControl"/>
    /// </summary>
    [Serializable]
    [DataContract(Namespace = Namespaces.LAYOUT_NAMESPACE)]
    [XmlRoot(Namespace = Namespaces.LAYOUT_NAMESPACE)]
    public class ValueControlLayout : Layout
    {
        private Guid m_ValueCube;
        private Guid m_LayoutParameterCube;

        /// <summary>
        /// The <see cref="Guid"/> of the value cube.
        /// </summary>
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid ValueCubeId
        {
            get { return m_ValueCube; }
            set
            {
                // The ValueCube notification is raised too, because that property is resolved from
                // this id.
                this.m_ValueCube = value;
                this.NotifyPropertyChanged(nameof(this.ValueCubeId));
                this.NotifyPropertyChanged(nameof(this.ValueCube));
                this.NotifyPropertyChanged(nameof(this.ValueCubeId));
            }
        }

        /// <summary>
        /// The value cube. 
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [XmlIgnore]
        public Block ValueCube
        {
            get
            {
                // Guid.Empty means no value cube is set.
                if (this.ValueCubeId == Guid.Empty)
                {
                    // We can't return default cube here, as we are setting reference to value cube and default cube will do instead.
                    return null;
                }

                // Reading has a side effect: an id whose block was removed is reset to Empty,
                // which raises change notifications.
                if (this.CoreLayout.Blocks.ContainsKey(this.ValueCubeId) == false)
                {
                    this.ValueCubeId = Guid.Empty;
                    return null;
                }

                return this.CoreLayout.Blocks[this.ValueCubeId];
            }

            set
            {
                // Null clears the id to Guid.Empty.
                if (value == null)
                {
                    this.ValueCubeId = Guid.Empty;
                }
                else
                {
                    this.ValueCubeId = value.ID;
                }

                this.NotifyPropertyChanged(nameof(this.ValueCube));
            }
        }

        /// <summary>
        /// The <see cref="Guid"/> of the layout parameter cube.
        /// </summary>
        [JsonServerSerialize]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid LayoutParameterCubeId
        {
            get { return m_LayoutParameterCube; }
            set
            {
                this.m_LayoutParameterCube = value;
                this.NotifyPropertyChanged(nameof(this.LayoutParameterCubeId));
                this.NotifyPropertyChanged(nameof(this.LayoutParameterCube));
                this.NotifyPropertyChanged(nameof(this.LayoutParameterCubeId));
            }
        }

        /// <summary>
        /// The layout parameter cube. 
        /// </summary>
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block LayoutParameterCube
        {
            get
            {
                // Same rules as ValueCube: Empty means unset, and a stale id is cleared on read.
                if (this.LayoutParameterCubeId == Guid.Empty)
                {
                    // We can't return default cube here, as we are setting reference to value cube and default cube will do instead.
                    return null;
                }

                if (this.CoreLayout.Blocks.ContainsKey(this.LayoutParameterCubeId) == false)
                {
                    this.LayoutParameterCubeId = Guid.Empty;
                    return null;
                }

                return this.CoreLayout.Blocks[this.LayoutParameterCubeId];
            }

            set
            {
                if (value == null)
                {
                    this.LayoutParameterCubeId = Guid.Empty;
                }
                else
                {
                    this.LayoutParameterCubeId = value.ID;
                }

                this.NotifyPropertyChanged(nameof(this.LayoutParameterCube));
            }
        }

        public ValueControlLayout()
        {
            // Both constructors switch off DownTotal. The dbName constructor does not chain to
            // this one, so it repeats the assignment.
            this.CoreLayout.DownTotal = false;
        }

        /// <summary>Creates a new instance of <see cref="ValueControlLayout"/></summary>
        /// <param name="dbName">Catalog name</param>
        public ValueControlLayout(string dbName)
        {
            //Do not remove this
            this.CoreLayout.DownTotal = false;
            this.CoreLayout.DatabaseName = dbName;
        }

        public override bool IsDynamicOptionLayout => true;

        /// <summary>
        /// Only the value cube is cleared. The layout parameter cube id is kept.
        /// </summary>
        public override void ResetSpecificLayout() => this.ValueCube = null;

        /// <summary>
        /// Checks on OK whether the value cube is null and, if so, sets it to the first block.
        /// </summary>
        public override void CheckLayoutOnOK()
        {
            base.CheckLayoutOnOK();
            // Reading ValueCube first clears a stale id. Only then does the cube fall back to the
            // block at position 0, and only if the layout has blocks.
            if (this.ValueCube == null && this.CoreLayout.Blocks.Count > 0)
            {
                this.ValueCubeId = this.CoreLayout.GetBlockByPos(0).ID;
            }
        }

        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
        {
            // This consistency check also changes the layout: it forces DownTotal off before
            // validating.
            this.NotifyPropertyChanged(nameof(this.ValueCube));
            this.CoreLayout.DownTotal = false;

            // Structural checks run before the binary check, and the first failure ends the
            // sequence.
            if (this.CommonChecks(this.CoreLayout.ByColIdx.Count, this.CoreLayout.ByRowIdx.Count, localizer, out var toYield))
            {
                yield return toYield;
                yield break;
            };

            if (this.BinaryCubeCheck(out toYield, localizer))
            {
                yield return toYield;
                yield break;
            };

            yield return new LayoutContainer(LayoutStatus.Erase);
        }

        /// <summary>
        /// Checks if the cubes in the layout are binary.
        /// </summary>
        /// <param name="returnValue">Warning to return in case of binary cube present in the layout</param>
        private bool BinaryCubeCheck(out LayoutContainer returnValue, IBoardLocalizer localizer)
        {
            returnValue = null;
            foreach (var block in this.CoreLayout.Blocks.Values)
            {
                // Only InfocubeBlock instances with a cube are checked. The first binary one found
                // is reported.
                if (block is InfocubeBlock iblock && iblock.Cube != null && iblock.Cube.IsBinary())
                {
                    returnValue = new LayoutContainer(LayoutStatus.ExecutionError, string.Format(localizer.BoardLocalize("Block '{0}' can't use a binary cube."), block.Letter));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks common checks for ValueControl compatible layouts
        /// </summary>
        /// <param name="cols">Number of columns</param>
        /// <param name="rows">Total number of rows</param>
        /// <param name="returnValue">Warning to return</param>
        public bool CommonChecks(int cols, int rows, IBoardLocalizer localizer, out LayoutContainer returnValue)
        {
            // The method returns true when a problem is found. On false, returnValue stays null.
            returnValue = null;

            // You can't have columns.
            if (cols > 0)
            {
                returnValue = new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("This layout cannot have columns."));
                return true;
            }

            // You can't have more than one row.
            if (rows > 1)
            {
                returnValue = new LayoutContainer(LayoutStatus.ExecutionError, localizer.BoardLocalize("This layout cannot have more than one row."));
                return true;
            }

            // It must have a value cube and must be set.
            if (this.ValueCube == null)
            {
                returnValue = new LayoutContainer(LayoutStatus.ChecksError, localizer.BoardLocalize("This layout must have one value cube."));
                return true;
            }

            return false;
        }

        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsValueControlLayout => true;
    }
}
