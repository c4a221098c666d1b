/*
 * Base ribbon group for editing the selected controls held in ReferenceObjs. Assigning
 * ReferenceObjs raises PropertyChanged and then calls the virtual ReferenceObjsIsChanged hook, in
 * that order. GroupName also notifies. Dispose clears command bindings, resets the selection and
 * removes data bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using BoardBaseClasses;
using BoardSharedStructures.BoardBaseClasses;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System.ComponentModel;

namespace BoardUtilities
{
	public class BoardRibbonConfigurationControl : Group, IDisposable, IConfigurationControl, INotifyPropertyChanged
	{

		public ReadOnlyCollection<BoardBaseControl> ReferenceObjs
		{
			get 
			{
				// The getter swaps null for an empty read-only list, so readers never get null,
				// even after Dispose assigns null.
				if (_referenceObjs == null)
					_referenceObjs = new ReadOnlyCollection<BoardBaseControl>(new List<BoardBaseControl>());
				return _referenceObjs; 
			}
			set 
			{ 
				_referenceObjs = value;
				NotifyPropertyChanged("ReferenceObjs");

				ReferenceObjsIsChanged();
			}
		}

		public string GroupName
		{ 
			get { return _groupName; }
			set 
			{ 
				_groupName = value;
				NotifyPropertyChanged("GroupName");
			}
		}
	
        public BoardRibbonConfigurationControl()
		{
			// Registers the small, medium and large layouts, with the widths as given.
			Variants.Add(new GroupVariant(60, VariantSize.Small));
			Variants.Add(new GroupVariant(110, VariantSize.Medium));
			Variants.Add(new GroupVariant(140, VariantSize.Large));
		}

		public virtual void Dispose()
		{
			CommandBindings.Clear();
			// Goes through the setter, so listeners and the ReferenceObjsIsChanged override both
			// see the emptied selection during disposal.
			ReferenceObjs = null;
			BindingOperations.ClearAllBindings(this);

		}

		private string _groupName;
        private ReadOnlyCollection<BoardBaseControl> _referenceObjs;

        public virtual void ReferenceObjsIsChanged()
		{

		}

        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Ready-made handlers a command binding can use to keep a command enabled while it does
		/// nothing when run.
		/// </summary>
		public void CanAlwaysExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		public void DoNothing(object sender, ExecutedRoutedEventArgs e)
		{
		}

		protected void NotifyPropertyChanged(String info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
