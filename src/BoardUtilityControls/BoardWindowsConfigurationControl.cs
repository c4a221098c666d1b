/*
 * Base user control for editing the selected controls in a window. It keeps the same lazily
 * emptied ReferenceObjs as the ribbon group, raising a change notification through the inherited
 * NotifyPropertyChanged, but it has no change hook. Dispose clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using BoardBaseClasses;
using BoardSharedStructures.BoardBaseClasses;
using System.ServiceModel;

namespace BoardUtilities
{
	public class BoardWindowsConfigurationControl : BoardBindableUserControl, IConfigurationControl, IDisposable
	{
		private string _groupName;
		private ReadOnlyCollection<BoardBaseControl> _referenceObjs;
		public ReadOnlyCollection<BoardBaseControl> ReferenceObjs
		{
			get
			{
				if (_referenceObjs == null)
					_referenceObjs = new ReadOnlyCollection<BoardBaseControl>(new List<BoardBaseControl>());
				return _referenceObjs;
			}
			set
			{
				_referenceObjs = value;
				NotifyPropertyChanged("ReferenceObjs");
			}
		}

		/// <summary>
		/// Returns null in the base class; overrides supply their own text.
		/// </summary>
		public virtual string CheckFields()
		{
			return null;
		}

		public string GroupName
		{ 
			get { return _groupName; }
			// Unlike ReferenceObjs, this setter raises no change notification.
			set { _groupName = value; }
		}

		public BoardWindowsConfigurationControl()
			: base()
		{
			
		}

		public virtual void Dispose()
		{
			ReferenceObjs = null;
		}

	}
}
