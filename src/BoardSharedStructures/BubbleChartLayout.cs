using System;
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures.BoardBaseClasses;
using BoardUtilities;
using System.ComponentModel;
using BoardSharedStructures.Json;
using BoardSilverlightSharedStructures;
using System.Xml.Serialization;
using System.Runtime.Serialization;
#if !WPF
#endif

namespace BoardSharedStructures
{
    [Serializable, DataContract(Namespace = "http://vendor.example/Schemas/"), XmlRoot(Namespace = "http://vendor.example/Schemas/")]
    public class BubbleChartLayout : Layout
    {
        private Guid m_x_Axis;
        private Guid m_y_Axis;
        private Guid m_z_Axis;
        private Guid m_Radius;
        private Guid m_Color;

        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool IsBubbleChartLayout { get { return true; } }

        /// <summary>
        /// Obsolete: internal use only for backward compatibility
        /// </summary>
        [Obsolete("Do not use position to save a block id", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int XAxis_Pos
        {
            get { return this.CoreLayout.Blocks[m_x_Axis].Position; }
            set
            {
                foreach (Block b in this.CoreLayout.Blocks.Values)
                {
                    if (b.Position == value)
                    {
                        m_x_Axis = b.ID;
                    }
                }
                NotifyPropertyChanged("XAxis_Pos");
                NotifyPropertyChanged("XAxis");
            }
        }

        /// <summary>
        /// Obsolete: internal use only for backward compatibility
        /// </summary>
        [Obsolete("Do not use position to save a block id", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int YAxis_Pos
        {
            get { return this.CoreLayout.Blocks[m_y_Axis].Position; }
            set
            {
                foreach (Block b in this.CoreLayout.Blocks.Values)
                {
                    if (b.Position == value)
                    {
                        m_y_Axis = b.ID;
                    }
                }
                NotifyPropertyChanged("YAxis_Pos");
                NotifyPropertyChanged("YAxis");
            }
        }

        /// <summary>
        /// Obsolete: internal use only for backward compatibility
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Do not use position to save a block id", true)]
        public int ZAxis_Pos
        {
            get { return this.CoreLayout.Blocks[m_z_Axis].Position; }
            set
            {
                foreach (Block b in this.CoreLayout.Blocks.Values)
                {
                    if (b.Position == value)
                    {
                        m_z_Axis = b.ID;
                    }
                }
                NotifyPropertyChanged("ZAxis_Pos");
                NotifyPropertyChanged("ZAxis");
            }
        }

        /// <summary>
        /// Obsolete: internal use only for backward compatibility
        /// </summary>
        [Obsolete("Do not use position to save a block id", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Radius_Pos
        {
            get { return this.CoreLayout.Blocks[m_Radius].Position; }
            set
            {
                foreach (Block b in this.CoreLayout.Blocks.Values)
                {
                    if (b.Position == value)
                    {
                        m_Radius = b.ID;
                    }
                }
                NotifyPropertyChanged("Radius_Pos");
                NotifyPropertyChanged("Radius");
            }
        }

        /// <summary>
        /// Obsolete: internal use only for backward compatibility
        /// </summary>
        [Obsolete("Do not use position to save a block id", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Color_Pos
        {
            get { return this.CoreLayout.Blocks[m_Color].Position; }
            set
            {
                foreach (Block b in this.CoreLayout.Blocks.Values)
                {
                    if (b.Position == value)
                    {
                        m_Color = b.ID;
                    }
                }
                NotifyPropertyChanged("Color_Pos");
                NotifyPropertyChanged("Color");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), JsonServerSerialize]
        public Guid XAxisID
        {
            get { return m_x_Axis; }
            set
            {
                m_x_Axis = value;
                NotifyPropertyChanged("XAxisID");
                NotifyPropertyChanged("XAxis");
            }
        }

        [JsonServerSerialize, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid YAxisID
        {
            get { return m_y_Axis; }
            set
            {
                m_y_Axis = value;
                NotifyPropertyChanged("YAxisID");
                NotifyPropertyChanged("YAxis");
            }
        }

        [JsonServerSerialize, DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Guid ZAxisID
        {
            get { return m_z_Axis; }
            set
            {
                m_z_Axis = value;
                NotifyPropertyChanged("ZAxisID");
                NotifyPropertyChanged("ZAxis");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), JsonServerSerialize]
        public Guid RadiusID
        {
            get { return m_Radius; }
            set
            {
                m_Radius = value;
                NotifyPropertyChanged("RadiusID");
                NotifyPropertyChanged("Radius");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), JsonServerSerialize]
        public Guid ColorID
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                NotifyPropertyChanged("ColorID");
                NotifyPropertyChanged("Color");
            }
        }



        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block XAxis
        {
            get
            {
                if (XAxisID == Guid.Empty)
                {
                    return null;
                }
                else
                {
                    if (!CoreLayout.Blocks.ContainsKey(XAxisID))
                    {
                        XAxisID = Guid.Empty;
                        return null;
                    }
                    return CoreLayout.Blocks[XAxisID];
                }
            }
            set
            {
                if (value == null)
                {
                    XAxisID = Guid.Empty;
                }
                else
                {
                    XAxisID = value.ID;
                }
                NotifyPropertyChanged("XAxis");
            }
        }



        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block YAxis
        {
            get
            {
                if (YAxisID == Guid.Empty)
                {
                    return null;
                }
                else
                {
                    if (!CoreLayout.Blocks.ContainsKey(YAxisID))
                    {
                        YAxisID = Guid.Empty;
                        return null;
                    }
                    return CoreLayout.Blocks[YAxisID];
                }
            }
            set
            {
                if (value == null)
                {
                    YAxisID = Guid.Empty;
                }
                else
                {
                    YAxisID = value.ID;
                }
                NotifyPropertyChanged("YAxis");
            }
        }

        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block ZAxis
        {
            get
            {
                if (ZAxisID == Guid.Empty)
                {
                    return null;
                }
                else
                {
                    if (!CoreLayout.Blocks.ContainsKey(ZAxisID))
                    {
                        ZAxisID = Guid.Empty;
                        return null;
                    }
                    return CoreLayout.Blocks[ZAxisID];
                }
            }
            set
            {
                if (value == null)
                {
                    ZAxisID = Guid.Empty;
                }
                else
                {
                    ZAxisID = value.ID;
                }
                NotifyPropertyChanged("ZAxis");
            }
        }

        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block Radius
        {
            get
            {
                if (RadiusID == Guid.Empty)
                {
                    return null;
                }
                else
                {
                    if (!CoreLayout.Blocks.ContainsKey(RadiusID))
                    {
                        RadiusID = Guid.Empty;
                        return null;
                    }
                    return CoreLayout.Blocks[RadiusID];
                }
            }
            set
            {
                if (value == null)
                {
                    RadiusID = Guid.Empty;
                }
                else
                {
                    RadiusID = value.ID;
                }
                NotifyPropertyChanged("Radius");
            }
        }

        [XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Block Color
        {
            get
            {
                if (ColorID == Guid.Empty)
                {
                    return null;
                }
                else
                {
                    if (!CoreLayout.Blocks.ContainsKey(ColorID))
                    {
                        ColorID = Guid.Empty;
                        return null;
                    }
                    return CoreLayout.Blocks[ColorID];
                }
            }
            set
            {
                if (value == null)
                {
                    ColorID = Guid.Empty;
                }
                else
                {
                    ColorID = value.ID;
                }
                NotifyPropertyChanged("Color");
            }
        }

        public BubbleChartLayout()
        {
            this.CoreLayout.DownTotal = false;
        }

        public BubbleChartLayout(string dbName)
            : this()
        {
            this.CoreLayout.DatabaseName = dbName;
        }

        public override void ResetSpecificLayout()
        {
            XAxis = null;
            YAxis = null;
            ZAxis = null;
            Radius = null;
            Color = null;
        }

        public Block FromStringToBlock(string name)
        {
            foreach (Block b in CoreLayout.Blocks.Values)
            {
                if (b.Label.Equals(name))
                {
                    return b;
                }
            }
            return null;
        }

        public override void CheckLayoutOnOK()
        {
            base.CheckLayoutOnOK();
            CoreLayout.DownTotal = false;
        }

        public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, BoardSharedStructures.BoardBaseClasses.IBoardLocalizer localizer)
        {
            if (CoreLayout.ByRowIdx.Count == 0)
            {
                yield return new LayoutContainer { Level = LayoutStatus.Error, Message = localizer.BoardLocalize("Layout must have at least 1 row.") };
            }
            if (CoreLayout.Blocks.Count < 2)
            {
                yield return new LayoutContainer { Level = LayoutStatus.Error, Message = localizer.BoardLocalize("Layout must have at least 2 blocks.") };
            }
            if (CoreLayout.ByColIdx.Count > 0)
            {
                yield return new LayoutContainer { Level = LayoutStatus.Error, Message = localizer.BoardLocalize("Layout can't have columns.") };
            }
            if (CoreLayout.ByRowIdx.Count > 2)
            {
                yield return new LayoutContainer { Level = LayoutStatus.Error, Message = localizer.BoardLocalize("Layout must have at maximum 2 rows.") };
            }
            if (CoreLayout.ByRowIdx.Count > 1 && Color != null)
            {
                yield return new LayoutContainer { Level = LayoutStatus.Warning, Message = localizer.BoardLocalize("Layout can't have 2 rows and a block as color.") };
            }
            List<string> blockNames = new List<string>();
            foreach (Block b in CoreLayout.Blocks.Values)
            {
                InfocubeBlock ib = b as InfocubeBlock;
                if (ib != null && ib.Cube != null && ib.Cube.IsBinary())
                {
                    yield return new LayoutContainer { Level = LayoutStatus.Error, Message = string.Format(localizer.BoardLocalize("Block '{0}' can't use a binary cube."), b.Letter) };
                }
                else
                {
                    if (!blockNames.Contains(b.Label))
                    {
                        blockNames.Add(b.Label);
                    }
                    else
                    {
                        yield return new LayoutContainer { Level = LayoutStatus.Error, Message = localizer.BoardLocalize("Layout can't have two blocks with the same heading.") };
                    }
                }
            }

            yield return new LayoutContainer { Level = LayoutStatus.Okay };

        }

        public override void ApplyBlockRoles(CoreLayout target)
        {
            base.ApplyBlockRoles(target);
            if (target != null)
            {
                if (target.Blocks.ContainsKey(XAxisID))
                {
                    target.Blocks[XAxisID].Role=BlockRole.Variable;
                }
                if (target.Blocks.ContainsKey(YAxisID))
                {
                    target.Blocks[YAxisID].Role=BlockRole.Iteration;
                }
                if (target.Blocks.ContainsKey(ZAxisID))
                {
                    target.Blocks[ZAxisID].Role=BlockRole.Animation;
                }
                if (target.Blocks.ContainsKey(RadiusID))
                {
                    target.Blocks[RadiusID].Role=BlockRole.Additional1;
                }
                if (target.Blocks.ContainsKey(ColorID))
                {
                    target.Blocks[ColorID].Role=BlockRole.Cells;
                }
            }
        }

        public override void LoadBlockRoles(CoreLayout source)
        {
            base.LoadBlockRoles(source);
            XAxisID = Guid.Empty;
            YAxisID = Guid.Empty;
            ZAxisID = Guid.Empty;
            RadiusID = Guid.Empty;
            ColorID = Guid.Empty;
            if (source != null && source.Blocks != null)
            {
                foreach (KeyValuePair<Guid, Block> kvp in source.Blocks)
                {
                    if (kvp.Value.Role == BlockRole.Variable)
                    {
                        XAxisID = kvp.Key;
                    }
                    if (kvp.Value.Role == BlockRole.Iteration)
                    {
                        YAxisID = kvp.Key;
                    }
                    if (kvp.Value.Role == BlockRole.Animation)
                    {
                        ZAxisID = kvp.Key;
                    }
                    if (kvp.Value.Role == BlockRole.Additional1)
                    {
                        RadiusID = kvp.Key;
                    }
                    if (kvp.Value.Role == BlockRole.Cells)
                    {
                        ColorID = kvp.Key;
                    }
                }
            }
        }

        public override CoreLayout GetLayoutToExecute()
        {
            return GetLayoutWithAllBlocksVisible(true).CoreLayout;
        }
    }
}
