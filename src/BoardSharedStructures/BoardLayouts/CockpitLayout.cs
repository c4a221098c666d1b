using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.Generic;
using BoardUtilities;
using System.ComponentModel;
using BoardSilverlightSharedStructures;
using BoardSharedStructures.BoardBaseClasses;

namespace BoardSharedStructures
{
  [Serializable]
  [XmlRoot(Namespace = "http://jalmenia.com/Schemas/")]
  [DataContract(Namespace = "http://jalmenia.com/Schemas/")]
  /// <summary>
  /// Class for managing cockpit layouts
  /// </summary>
  public class CockpitLayout : Layout
  {
    Guid m_CockpitCube;

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [DataMember]
    /// <summary>
    /// Gets/Sets the identifier of the cockpit layout Block
    /// </summary>
    public Guid CockpitCubeId
    {
      get
      {
        return m_CockpitCube;
      }
      set
      {
        m_CockpitCube = value;
        NotifyPropertyChanged("CockpitCubeId");
        NotifyPropertyChanged("CockpitCube");
      }

    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlIgnore]
    /// <summary>
    /// Gets/Sets the Block of the cockpit layout Block
    /// </summary>
    public Block CockpitCube
    {
      get
      {
        if (CockpitCubeId == Guid.Empty)
        {
          return null;
        }
        else
        {
          // A stale id is reset to Empty as a side effect of reading this property. That raises
          // change notifications from inside a getter.
          if (!CoreLayout.Blocks.ContainsKey(CockpitCubeId))
          {
            CockpitCubeId = Guid.Empty;
            return null;
          }
        }
        return CoreLayout.Blocks[CockpitCubeId];
      }
      set
      {
        // Null maps to Guid.Empty, which the getter treats as "no cockpit block".
        CockpitCubeId = value == null ? Guid.Empty : value.ID;
        NotifyPropertyChanged("CockpitCube");
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlIgnore]
    public override bool IsCockpitLayout
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public CockpitLayout()
      : base()
    {        
      this.CoreLayout.DownTotal = false;
      }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param Name="dbName">The database Name</param>
    public CockpitLayout(String dbName)
      : base()
    {
      this.CoreLayout.DownTotal = false;
      CoreLayout.DatabaseName = dbName;    
    }


    /// <summary>
    /// Method to override to reset specific layout
    /// </summary>
    public override void ResetSpecificLayout()
    {
      CockpitCube = null;
    }


    /// <summary>
    /// Method to override to insert special check to do when layout is chosen from GUI
    /// It assures that even if an old saved layout doesn't specify what block is the 
    /// cockpit cube the Block with index number 0 is automatically chosen as the cockpit
    /// cube
    /// </summary>
    public override void CheckLayoutOnOK()
    {
      base.CheckLayoutOnOK();
      // The position-0 fallback applies only when the id is Empty. A stale non-empty id is cleared
      // only when CockpitCube is read.
      if (CockpitCubeId == Guid.Empty && CoreLayout.Blocks.Count > 0)
      {
        CockpitCube = CoreLayout.GetBlockByPos(0);
      }
      NotifyPropertyChanged("CockpitCube");
    }


    /// <summary>
    /// Method to implement to check specific layout consistency
    /// </summary>
    /// <returns>List of container</returns>
    public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
    {
      // A cockpit layout needs exactly one row and no columns.
      if (CoreLayout.ByColIdx.Count > 0)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("This layout cannot have columns."));
      }
      if (CoreLayout.Align == AlignDirection.Vertically)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("This component doesn't support vertical layouts."));
      }
      if (CoreLayout.ByRowIdx.Count > 1)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("This layout cannot have more than one row."));
      }
      if (CoreLayout.ByRowIdx.Count == 0)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("This layout must have one row."));
      }
      // Reading CockpitCube here may clear a stale id.
      if (CockpitCube == null)
      {
        yield return
          new LayoutContainer(LayoutStatus.Warning, localizer.BoardLocalize("This layout must have one cockpit cube."));
      }
      foreach (Block lBlock in CoreLayout.Blocks.Values)
      {
        InfocubeBlock lIBlock = lBlock as InfocubeBlock;
        if (lIBlock != null)
        {
          if (lIBlock.Cube != null && lIBlock.Cube.IsBinary())
          {
            yield return
              new LayoutContainer(LayoutStatus.Error,
                String.Format(
                  localizer.BoardLocalize("Block '{0}' can't use a binary cube."),
                    lBlock.Letter));
          }
        }
      }
      // Correct is yielded last even when errors were yielded before it.
      yield return new LayoutContainer(LayoutStatus.Correct);
    }

    /// <summary>
    /// Method to override to apply Block Role
    /// </summary>
    /// <param Name="target">The target CoreLayout</param>
    public override void ApplyBlockRoles(CoreLayout target)
    {
      base.ApplyBlockRoles(target);
      if (target != null)
      {
        // The ContainsKey guard skips the assignment when the id is Empty or stale.
        if (target.Blocks.ContainsKey(CockpitCubeId))
        {
          target.Blocks[CockpitCubeId].Role = BlockRole.CockpitLayoutBlock;
        }
      }
    }

    /// <summary>
    /// Method to override to load Block Roles from a specific CoreLayout
    /// </summary>
    public override void LoadBlockRoles(CoreLayout source)
    {
      base.LoadBlockRoles(source);
      CockpitCubeId = Guid.Empty;
      if (source != null)
      {
        if (source.Blocks != null)
        {
          foreach (KeyValuePair<Guid, Block> kvp in source.Blocks)
          {
            if (kvp.Value.Role == BlockRole.CockpitLayoutBlock)
            {
              // If several blocks carry this role, the last one enumerated wins. If none does, the
              // id stays Empty.
              CockpitCubeId = kvp.Key;
            }
          }
        }
      }
    }
  }
}
