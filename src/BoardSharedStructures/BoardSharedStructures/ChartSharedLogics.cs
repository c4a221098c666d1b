/*
 * Builds a chart title from the localized layout title, an optional column label and an optional
 * master-selection description. A newline goes after the title, and a space goes between the other
 * two parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BoardSharedStructures;

namespace BoardUtilities
{
	public static class ChartSharedLogics
	{
		public static string GetChartTitle(CoreLayout layout, bool isSingleBlockView, Block selectedValueBlock, bool hasByCol, Func<int> blocksCount, Func<bool> masterSelectionCondition, Func<bool> containsMasterSelectionEntity, Func<string> masterSelectionEntityDescription, Func<string, string> localizer)
		{
			string myTitle = layout.Title;
			if (!string.IsNullOrEmpty(myTitle)) // Localize
				myTitle = localizer(myTitle);
			string colName = string.Empty;
			if (isSingleBlockView)
			{
				if (selectedValueBlock != null)
					colName = selectedValueBlock.Label;
			}
			else
			{
				// With several blocks no label is used. With one block and hasByCol set,
				// selectedValueBlock must be non-null because it is dereferenced.
				if (blocksCount() == 1)
				{
					if (hasByCol)
						colName = selectedValueBlock.Label;
				}
			}
			string twoWAyPageDescription = string.Empty;
			if (masterSelectionCondition() && !containsMasterSelectionEntity())
			{
				if (string.IsNullOrEmpty(colName))
					twoWAyPageDescription = masterSelectionEntityDescription();
				else
					twoWAyPageDescription = " " + masterSelectionEntityDescription();
			}
			var title = new List<string> { myTitle, colName, twoWAyPageDescription };
			var sb = new StringBuilder();
			if (!string.IsNullOrEmpty(colName) && !string.IsNullOrEmpty(twoWAyPageDescription))
				title.Insert(title.Count - 1, " ");

			// Example: title Sales, label Q1 and description Italy give Sales, a newline, Q1, two
			// spaces, then Italy. Without a title, the same parts join as Q1 followed by two
			// spaces and Italy.
			if (string.IsNullOrEmpty(myTitle))
			{
				title.ForEach(element => sb.Append(element));
				return sb.ToString();
			}
			if (!string.IsNullOrEmpty(myTitle))
			{
				if (!string.IsNullOrEmpty(colName) || !string.IsNullOrEmpty(twoWAyPageDescription))
					title.Insert(1, "\n");
			}

			title.ForEach(element => sb.Append(element));

			return sb.ToString();
		}
	}
}
