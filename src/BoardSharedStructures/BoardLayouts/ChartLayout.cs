/*
 * Keeps a chart layout's two block selections, chart blocks and alert blocks, as lists of block
 * Guids on top of the shared Layout and its CoreLayout. The Guid lists are the only stored state.
 * Guid arrays expose them to XML serialization, and Block-list properties resolve them against
 * CoreLayout.Blocks, pruning ids whose block is gone. Add and remove methods edit the lists and
 * raise change notifications. CheckLayoutOnOK repairs the chart selection, the consistency check
 * yields chart-specific errors and a final status, and ApplyBlockRoles and LoadBlockRoles copy the
 * chart selection to and from per-block roles on a CoreLayout.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using BoardUtilities;
using BoardSilverlightSharedStructures;
using System.Runtime.Serialization;
using System.ComponentModel;
using BoardSharedStructures.BoardBaseClasses;
namespace BoardSharedStructures
{
  /// <summary>
  /// Chart layout whose selections are identified by block Guid, so they stay valid when blocks are
  /// reordered in the CoreLayout.
  /// </summary>
  [Serializable]
  [DataContract(Namespace="http://jalmenia.com/Schemas/")]
  [XmlRoot(Namespace="http://jalmenia.com/Schemas/")]
  public class ChartLayout : Layout
  {
    // Private variables ///////////////////////////////////////////////////////////
    private List<Guid> m_chart_SelectedBlocks;
    /// <summary>
    /// Created lazily by its property getter, like the chart list above, so readers never see null
    /// even after the setter is given null.
    /// </summary>
    private List<Guid> m_chart_SelectedAlertBlocks;

    // Public properties to save ///////////////////////////////////////////////////
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlIgnore]
    public List<Guid> Chart_SelectedBlocks
    {
      get
      {
        if (m_chart_SelectedBlocks == null)
        {
          m_chart_SelectedBlocks = new List<Guid>();
        }
        return m_chart_SelectedBlocks;
      }
      set
      {
        // The reference is stored as given, so the caller's list becomes the live selection; a
        // null here is replaced by a fresh empty list on the next get.
        m_chart_SelectedBlocks = value;
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
        NotifyPropertyChanged("Chart_SelectedBlocks");
      }
    }

    /// <summary>
    /// Persisted form of the chart selection: a public read/write array without XmlIgnore, so
    /// XmlSerializer writes and reads it instead of the ignored list.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Guid[] Chart_SelectedBlocksGuidSerialize
    {
      get
      {
        //serializzare guid
        return Chart_SelectedBlocks.ToArray();
      }
      set
      {

        if (value != null)
        {
          // Copies the array into a new list and goes through the list setter, which raises the
          // chart notifications; a null array leaves the current selection unchanged.
          Chart_SelectedBlocks = new List<Guid>(value);
        }
        NotifyPropertyChanged("Chart_SelectedBlocksGuidSerialize");
      }
    }

    /// <summary>
    /// Marked obsolete with error set to true, so any compiled reference to this property fails to
    /// build; it maps selected ids to block positions.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obsolete("Do not use position to save a block id", true)]
    public int[] Chart_SelectedBlocksSerialize
    {

      get
      {
        // The array is sized by the number of ids, but the index only advances on a match, so ids
        // with no block leave the trailing slots at 0.
        int[] lResult = new int[this.Chart_SelectedBlocks.Count];
        int lIdx = 0;
        foreach (Guid g in Chart_SelectedBlocks)
        {
          foreach (Block b in CoreLayout.Blocks.Values)
          {
            if (b.ID == g)
            {
              lResult[lIdx] = b.Position;
              lIdx++;
              break;
            }
          }
        }
        return lResult;
      }
      set
      {
        if (value != null)
        {
          // Rebuilds the selection from positions: each position takes the first block found with
          // that Position, and positions with no block are dropped.
          Chart_SelectedBlocks.Clear();
          foreach (int pos in value)
          {
            foreach (Block b in CoreLayout.Blocks.Values)
            {
              if (b.Position == pos)
              {
                Chart_SelectedBlocks.Add(b.ID);
                break;
              }
            }
          }
        }
        NotifyPropertyChanged("Chart_SelectedBlocksSerialize");
      }
    }

    [XmlIgnore]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public List<Guid> Chart_SelectedAlertBlocks
    {
      get
      {
        if (m_chart_SelectedAlertBlocks == null)
        {
          m_chart_SelectedAlertBlocks = new List<Guid>();
        }
        return m_chart_SelectedAlertBlocks;
      }

      set
      {
        m_chart_SelectedAlertBlocks = value;
        // Notify the UI of the change
        NotifyPropertyChanged("ChartAlertBlocks");
        // Notifies the Block view so bound controls re-read the resolved alert blocks.
        NotifyPropertyChanged("ChartAlertBlocks");
        // to refresh the Chart_SelectedAlertBlocks
        NotifyPropertyChanged("Chart_SelectedAlertBlocks");
      }
    }


    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Guid[] Chart_SelectedAlertBlocksGuidSerialize
    {
      get
      {
        //serializzare guid
        return Chart_SelectedAlertBlocks.ToArray();
      }
      set
      {

        if (value != null)
        {
          // Same round trip as the chart array: null is ignored, otherwise the list is replaced
          // through its setter.
          Chart_SelectedAlertBlocks = new List<Guid>(value);
        }
        NotifyPropertyChanged("Chart_SelectedAlertBlocksGuidSerialize");
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Obsolete("Do not use position to save a block id", true)]
    public int[] Chart_SelectedAlertBlocksSerialize
    {

      get
      {
        int[] lResult = new int[this.Chart_SelectedAlertBlocks.Count];
        int lIdx = 0;
        foreach (Guid g in Chart_SelectedAlertBlocks)
        {
          foreach (Block b in CoreLayout.Blocks.Values)
          {
            if (b.ID == g)
            {
              lResult[lIdx] = b.Position;
              lIdx++;
              break;
            }
          }
        }
        return lResult;
      }
      set
      {
        if (value != null)
        {
          Chart_SelectedAlertBlocks.Clear();
          foreach (int pos in value)
          {
            foreach (Block b in CoreLayout.Blocks.Values)
            {
              if (b.Position == pos)
              {
                Chart_SelectedAlertBlocks.Add(b.ID);
                break;
              }
            }
          }
        }
        NotifyPropertyChanged("Chart_SelectedAlertBlocksSerialize");
      }
    }

    // Public properties not serializable //////////////////////////////////////////
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlIgnore]
    public List<Block> ChartAlertBlocks
    {
      get
      {
        // Resolves each stored alert id to its Block in stored order; unknown ids are gathered and
        // pruned afterwards, because removing from the list inside its own foreach would throw.
        List<Block> lResult = new List<Block>(Chart_SelectedAlertBlocks.Count);
        List<Guid> lList = new List<Guid>();
        // With no blocks in the layout nothing is resolved or pruned, so ids loaded before the
        // blocks exist are kept and an empty list is returned.
        if (CoreLayout.Blocks.Count > 0)
        {
          Block lB;
          foreach (Guid g in Chart_SelectedAlertBlocks)
          {
            lB = CoreLayout.GetBlockByID(g);
            if (lB != null)
            {
              lResult.Add(lB);
            }
            else
            {
              lList.Add(g);
            }
          }
          foreach (Guid g in lList)
          {
            Chart_SelectedAlertBlocks.Remove(g);
          }
          // Example: ids A and B stored, only A exists, so the result holds A, B is removed, and
          // one notification tells bound views the selection shrank.
          if (lList.Count > 0)
          {
            NotifyPropertyChanged("ChartAlertBlocks");
          }
        }
        return lResult;
      }
      set
      {

        if (value != null)
        {
          // Replaces the selection with the ids of the given blocks in their order; duplicates in
          // the input are kept. A null value keeps the selection but still notifies.
          Chart_SelectedAlertBlocks.Clear();
          foreach (Block b in value)
          {
            Chart_SelectedAlertBlocks.Add(b.ID);
          }
        }
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [XmlIgnore]
    public List<Block> ChartBlocks
    {
      get
      {
        // Same resolve-and-prune logic as ChartAlertBlocks, applied to the chart selection; every
        // read builds a new list, so callers get a snapshot rather than the stored list.
        List<Block> lResult = new List<Block>(Chart_SelectedBlocks.Count);
        List<Guid> lList = new List<Guid>();
        if (CoreLayout.Blocks.Count > 0)
        {
          Block lB;
          foreach (Guid g in Chart_SelectedBlocks)
          {
            lB = CoreLayout.GetBlockByID(g);
            if (lB != null)
            {
              lResult.Add(lB);
            }
            else
            {
              lList.Add(g);
            }
          }
          foreach (Guid g in lList)
          {
            Chart_SelectedBlocks.Remove(g);
          }
          if (lList.Count > 0)
          {
            NotifyPropertyChanged("ChartBlocks");
          }
        }
        return lResult;
      }
      set
      {

        if (value != null)
        {
          // Clears and refills the stored Guid list in place rather than replacing it, so
          // references obtained from Chart_SelectedBlocks see the new content.
          Chart_SelectedBlocks.Clear();
          foreach (Block b in value)
          {
            Chart_SelectedBlocks.Add(b.ID);
          }
        }
        NotifyPropertyChanged("ChartBlocks");
      }
    }


    // Constructor /////////////////////////////////////////////////////////////////
    public ChartLayout()
      : base()
    {        
    // The parameterless constructor only turns off DownTotal, while the database-name constructor
    // below also turns off RowTotals.
    this.CoreLayout.DownTotal = false;
       }


    public ChartLayout(String dbName)
      : base()
    {
      CoreLayout.DatabaseName = dbName;
      this.CoreLayout.DownTotal = false;
      this.CoreLayout.RowTotals = false;
    }

    // Public methods //////////////////////////////////////////////////////////////
    /// <summary>
    /// Adds the chart block
    /// </summary>
    /// <param name="b">The block to add</param>
    public void AddChartBlock(Block b)
    {
      // The Contains check keeps each block id at most once; adding an existing block does nothing
      // and raises no notification.
      if (!Chart_SelectedBlocks.Contains(b.ID))
      {
        Chart_SelectedBlocks.Add(b.ID);
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }

    /// <summary>
    /// Removes a chart block from the ChartBlocks list
    /// </summary>
    /// <param name="id">The identifier of the chart block to remove</param>
    public void RemoveChartBlock(Guid id)
    {
      if (Chart_SelectedBlocks.Contains(id))
      {
        Chart_SelectedBlocks.Remove(id);
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }

    /// <summary>
    /// Removes a chart block from the ChartBlocks list
    /// </summary>
    /// <param name="pos">The position of the chart block to remove</param>
    public void RemoveChartBlock(int pos)
    {
      // Resolves the position to a block first; an unknown position or an unselected block makes
      // the call a no-op.
      Block lBlock = CoreLayout.GetBlockByPos(pos);
      if (lBlock != null && Chart_SelectedBlocks.Contains(lBlock.ID))
      {
        Chart_SelectedBlocks.Remove(lBlock.ID);
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }

    /// <summary>
    /// Adds the chart alert block
    /// </summary>
    /// <param name="b">The block to add</param>
    public void AddChartAlertBlock(Block b)
    {
      // Alert blocks are tracked separately from chart blocks, so one block can appear in both
      // lists.
      if (!Chart_SelectedAlertBlocks.Contains(b.ID))
      {
        Chart_SelectedAlertBlocks.Add(b.ID);        
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }
    /// <summary>
    /// Removes a chart block from the ChartAlertBlocks list
    /// </summary>
    /// <param name="id">The identifier of the chart block to remove</param>
    public void RemoveChartAlertBlock(Guid id)
    {
      if (Chart_SelectedAlertBlocks.Contains(id))
      {
        Chart_SelectedAlertBlocks.Remove(id);
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }

    /// <summary>
    /// Removes a chart block from the ChartAlertBlocks list
    /// </summary>
    /// <param name="pos">The position of the chart block to remove</param>
    public void RemoveChartAlertBlock(int pos)
    {
      Block lBlock = CoreLayout.GetBlockByPos(pos);
      if (lBlock != null && Chart_SelectedAlertBlocks.Contains(lBlock.ID))
      {
        Chart_SelectedAlertBlocks.Remove(lBlock.ID);
        NotifyPropertyChanged("ChartBlocks");
        NotifyPropertyChanged("ChartAlertBlocks");
      }
    }

    /// <summary>
    /// Method to override to insert special check to do when layout is chosen from GUI
    /// It removes chart blocks that no longer exist in the layout and, if no chart
    /// block is left, the Block with index number 0 is automatically chosen as the
    /// chart block
    /// </summary>
    public override void CheckLayoutOnOK()
    {
      // Runs the base checks first, then drops chart ids whose key is absent from
      // CoreLayout.Blocks, collecting them before removing to avoid changing the list while
      // iterating it.
      base.CheckLayoutOnOK();
      if (Chart_SelectedBlocks.Count > 0)
      {
        List<Guid> lList = new List<Guid>();
        foreach (Guid g in Chart_SelectedBlocks)
        {
          if (!CoreLayout.Blocks.ContainsKey(g))
          {
            lList.Add(g);
          }
        }
        foreach (Guid g in lList)
        {
          Chart_SelectedBlocks.Remove(g);
        }
      }
      // If pruning or an old layout left no chart block, the block at position 0 becomes the chart
      // block. For example, a layout with blocks but no saved chart selection gets its first block
      // selected.
      if (this.Chart_SelectedBlocks.Count == 0 && this.CoreLayout.Blocks.Count > 0)
      {
        this.Chart_SelectedBlocks.Add(this.CoreLayout.GetBlockByPos(0).ID);
      }
      NotifyPropertyChanged("Chart_SelectedBlocks");
      NotifyPropertyChanged("ChartBlocks");
      NotifyPropertyChanged("ChartAlertBlocks");
    }

    /// <summary>
    /// Method to implement to check specific layout consistency
    /// </summary>
    /// <returns>List of container</returns>
    public override IEnumerable<LayoutContainer> CheckSpecificLayoutConsistencyList(DataDictionary dataDictionary, IBoardLocalizer localizer)
    {
      // The method is an iterator, so these notifications and all checks run only when the caller
      // starts enumerating the result.
      NotifyPropertyChanged("ChartBlocks");
      NotifyPropertyChanged("ChartAlertBlocks");
      if (this.CoreLayout.Align == AlignDirection.Vertically)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("This component doesn't support vertical layouts."));
      }
      // Each chart block is checked twice: a NoTotal block is an error only when more than one
      // chart block is selected, and any hidden chart block is an error.
      foreach (Block b in ChartBlocks) 
      {
        if (ChartBlocks.Count > 1 && b.TotalMode == TotalModeEnum.NoTotal)
        {
          yield return
            new LayoutContainer(LayoutStatus.Error, String.Format(localizer.BoardLocalize("Block '{0}' has a wrong summary algorithm."), b.Letter));
        }
        if (b.Hidden)
        {
          yield return
            new LayoutContainer(LayoutStatus.Error, String.Format(localizer.BoardLocalize("Block '{0}' cannot be hidden."), b.Letter));
        }
      }
      // At most one alert block is allowed. A single alert block must have a non-zero AlertType,
      // no row entities and exactly one column entity.
      if (ChartAlertBlocks.Count > 1)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("You can have only one alert block."));
      }
      else if (ChartAlertBlocks.Count == 1)
      {
        if (ChartAlertBlocks[0].AlertType == 0)
        {
          yield return
            new LayoutContainer(LayoutStatus.Error, String.Format(localizer.BoardLocalize("Block '{0}' has not defined as alert."), ChartAlertBlocks[0].Letter));
        }
        if (CoreLayout.ByRowIdx.Count > 0 || CoreLayout.ByColIdx.Count != 1)
        {
          yield return
            new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("If you want to use the alert blocks you can have only one entity by column."));
        }

      }
      // Independent of alerts, the layout needs exactly one column entity and at most one row
      // entity. For example, two columns and no rows yields only the one-column error from these
      // two checks.
      if (CoreLayout.ByColIdx.Count != 1)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("Layout must have one column."));
      }
      if (CoreLayout.ByRowIdx.Count > 1)
      {
        yield return
          new LayoutContainer(LayoutStatus.Error, localizer.BoardLocalize("Layout can't have more than one row."));
      }
      // An empty chart selection is reported as a warning, not an error.
      if (this.ChartBlocks.Count == 0)
      {
        yield return
          new LayoutContainer(LayoutStatus.Warning, localizer.BoardLocalize("Layout must have at least one chart block."));
      }
      // Every InfocubeBlock in the layout is checked, not only the selected ones; a block whose
      // cube reports IsBinary is an error.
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
      // The last item is always a status: Information when exactly one alert block is set,
      // otherwise Correct, so the sequence always ends with one of these two.
      if (ChartAlertBlocks.Count == 1)
      {
        yield return
          new LayoutContainer(LayoutStatus.Information,
                                localizer.BoardLocalize("The alert block will be represented only with column, bar or cylinder charts."));
      }
      else
      {
        yield return
          new LayoutContainer(LayoutStatus.Correct);
      }
    }

    /// <summary>
    /// Method to override to apply Block Role
    /// </summary>
    /// <param name="target">The target CoreLayout</param>
    public override void ApplyBlockRoles(CoreLayout target)
    {
      // Marks each selected chart id that exists in the target with the ChartBlock role; ids
      // missing from the target are skipped, and alert blocks get no role here.
      base.ApplyBlockRoles(target);
      if (target != null)
      {
        foreach (Guid g in this.Chart_SelectedBlocks)
        {
          if (target.Blocks.ContainsKey(g))
          {
            target.Blocks[g].Role = BlockRole.ChartBlock;
          }
        }
      }

    }

    /// <summary>
    /// Method to override to load Block Roles from a specific CoreLayout
    /// </summary>
    /// <param name="source">The source layout</param>
    public override void LoadBlockRoles(CoreLayout source)
    {
      base.LoadBlockRoles(source);
      // Cleared before the null checks, so a null source or a source with null Blocks leaves the
      // chart selection empty. Blocks holding the ChartBlock role are then selected in the
      // dictionary's order.
      this.Chart_SelectedBlocks.Clear();
      if (source != null)
      {
        if (source.Blocks != null)
        {
          foreach (KeyValuePair<Guid, Block> kvp in source.Blocks)
          {
            if (kvp.Value.Role == BlockRole.ChartBlock)
            {
              Chart_SelectedBlocks.Add(kvp.Key);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the core layout to execute
    /// </summary>
    /// <returns>
    /// The core layout to execute.
    /// </returns>
    public override CoreLayout GetLayoutToExecute()
    {
      // Executes the CoreLayout of the layout returned by GetLayoutWithAllBlocksVisible with true,
      // rather than this layout's own CoreLayout.
      return GetLayoutWithAllBlocksVisible(true).CoreLayout;
    }

  }
}
