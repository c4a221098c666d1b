/*
 * Builds the list of layout entities to drill into from a selected row or column. Each builder
 * adds the selection's own entity first, then walks neighbouring positions through the caller's
 * getAttribute lookup and adds each entity index once. RemoveIdx then trims the list to the by-row
 * or by-column entities that come no later than the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardSharedStructures;


namespace BoardSharedStructures
{
	public static class SharedDrillDownUtilities
	{
		public static List<LayoutEntityByPage> GetDrillDownList(ISpreadAttribute selectedRow, bool isDrillDown, Func<int, ISpreadAttribute> getAttribute, List<int> byRowIdx)
		{
			var listDrillDown = new List<LayoutEntityByPage>();
			var processedEntities = new List<int>();

			AddAttributeToLists(listDrillDown, processedEntities, selectedRow, isDrillDown);

			// Walks from the selection's own position back to 1, stopping at the first missing
			// attribute or one with entity 0.
			for (int idx = selectedRow.GetPosition(); idx > 0; --idx)
			{
				var att = getAttribute(idx);
				if (att == null || att.EntityIdx == 0)
					break;
				if (!processedEntities.Contains(att.EntityIdx))
				{
					var e = LayoutEntityByPage.Create(att, isDrillDown);
					listDrillDown.Add(e);
					processedEntities.Add(att.EntityIdx);
				}
			}

			RemoveIdx(listDrillDown, byRowIdx, selectedRow.EntityIdx);

			return listDrillDown;
		}

		public static List<LayoutEntityByPage> GetDrillDownListForColumn(ISpreadAttribute selectedColumn, Func<int, ISpreadAttribute> getAttribute, int attributeLenght, Func<ISpreadAttribute, bool> isSameSelectedLTVGtype, Func<ISpreadAttribute, bool> isSameSelectedBockId, List<int> byColIdx, CoreLayout lay)
		{
			var listDrillDown = new List<LayoutEntityByPage>();
			
			if (selectedColumn == null)
				return listDrillDown;

			var processedEntities = new List<int>();

			// A column without an entity is replaced by the nearest earlier attribute of the same
			// type that has one.
			if (selectedColumn.EntityIdx == 0 && lay.ByColIdx.Count != 0)
			{
				for (int idx = selectedColumn.GetPosition() - 1; idx > 0; --idx)
				{
					var att = getAttribute(idx);
					if (att != null && isSameSelectedLTVGtype(att) && att.EntityIdx > 0)
					{
						selectedColumn = att;
						break;
					}
				}
			}
			AddAttributeToLists(listDrillDown, processedEntities, selectedColumn, true);

			// Walks rightwards up to attributeLenght, adding entities from the same block; nothing
			// is added while the selection still has entity 0.
			for (int idx = selectedColumn.GetPosition(); idx < attributeLenght; ++idx)
			{
				var att = getAttribute(idx);
				if (att == null)
					break;
				if (!processedEntities.Contains(att.EntityIdx) && selectedColumn.EntityIdx > 0 && att.EntityIdx > 0 && isSameSelectedBockId(att))
				{
					var e = LayoutEntityByPage.Create(att, true);
					listDrillDown.Add(e);
					processedEntities.Add(att.EntityIdx);
				}
			}

			RemoveIdx(listDrillDown, byColIdx, selectedColumn.EntityIdx);

			return listDrillDown;
		}

		private static void AddAttributeToLists(List<LayoutEntityByPage> listDrillDown, List<int> processedEntities, ISpreadAttribute selected, bool isDrillDown)
		{
			if (selected.IsValue() && selected.EntityIdx > 0)
			{
				var e = LayoutEntityByPage.Create(selected, isDrillDown);
				listDrillDown.Add(e);
				processedEntities.Add(selected.EntityIdx);
			}
		}

		/// <summary>
		/// Keeps only entities listed in byRowOrColIdx up to and including the selected one, so [3,
		/// 5, 7] with selection 5 keeps 3 and 5 and drops 7. If the selection is absent, the whole
		/// list counts as allowed.
		/// </summary>
		public static void RemoveIdx(List<LayoutEntityByPage> listDrillDown, List<int> byRowOrColIdx, int selectedEntityIdx)
		{
			if (byRowOrColIdx.Count <= 1 || selectedEntityIdx == 0)
				return;
			
			var byRowOrColHash = new HashSet<int>();
			foreach(var i in byRowOrColIdx)
			{
				byRowOrColHash.Add(i);
				if (i == selectedEntityIdx)
					break;
			}
			// Iterates backwards so RemoveAt does not shift items that are still to be checked.
			for(int i = listDrillDown.Count - 1; i > -1; i--)
			{
				if (!byRowOrColHash.Contains(listDrillDown[i].EntityIdx))
				{
					listDrillDown.RemoveAt(i);
				}
			}
		}
	}
}
