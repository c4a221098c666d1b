/*
 * Reflection helpers that read and write a named property on each selected control's
 * ConfigurationProperties object. SetCommonValue queues a designer command and then converts and
 * writes the value to every control. GetCommonValue returns a value only when every control
 * agrees. GetCommon…ConfigurationControls creates fresh editors for the types every control
 * offers. ManageCanExecute pushes the shared value into a ribbon command parameter, and
 * ManageExecute takes the value from the parameter and applies it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using BoardBaseClasses;
using BoardSharedStructures.BoardBaseClasses;
using System.Collections.ObjectModel;

namespace BoardUtilities
{
	public static class ConfigurationControlUtilities
    {
        #region SetCommonValue

        /// <summary>
        /// The collection must be non-empty, because it reads ReferenceObjs[0], and that control's
        /// type must have a PageDesigner property. If the designer is null, no
        /// ConfigSettingChangedCI is queued on CmdStack. Changes to IsTransparent or
        /// IsDropShadowVisible are never queued, but they are still written to every control.
        /// </summary>
        public static void SetCommonValue(string propName, object value, ReadOnlyCollection<BoardBaseControl> ReferenceObjs)
		{
			if (propName != "IsTransparent" && propName != "IsDropShadowVisible")
			{
				IBoardPageDesigner bpxd = (IBoardPageDesigner)ReferenceObjs[0].GetType().GetProperty("PageDesigner").GetValue(ReferenceObjs[0], null);
				if (bpxd != null)
					bpxd.CmdStack.Enqueue(new BoardToolbox.ConfigSettingChangedCI(bpxd.CmdStack, ReferenceObjs, propName, value));
			}
			foreach (BoardBaseControl bbc in ReferenceObjs)
			{
				SetValue(propName, value, bbc);
			}
		}

		/// <summary>
		/// A property name that the ConfigurationProperties runtime type lacks is ignored without
		/// error.
		/// </summary>
		public static void SetValue(string propName, object value, BoardBaseControl control)
		{
			PropertyInfo propInfo = control.ConfigurationProperties.GetType().GetProperty(propName);
			if (propInfo == null)
				return;

			try
			{
				// String input is converted to the property type: enum names are parsed, ints use
				// Int32.Parse, doubles treat "Auto" as NaN, and Thickness or CornerRadius go
				// through their invariant converters.
				if (propInfo.PropertyType.IsEnum && value is string)
					value = Enum.Parse(propInfo.PropertyType, (string)value);
				else if (propInfo.PropertyType == typeof(int) && value is string)
					value = Int32.Parse((string)value);
				else if (propInfo.PropertyType == typeof(double) && value is string)
				{
					double dblTemp = 0;
					if (value.ToString() == "Auto")
						value = Double.NaN;
					else if (value.ToString().BoardTryParseNumber(out dblTemp))
						value = dblTemp;
				}
				else if (propInfo.PropertyType == typeof(Thickness) && value is string)
				{
					try
					{
						// If the conversion fails, for example on "abc", the value stays a string
						// and the later write fails.
						Thickness thick = (Thickness)new ThicknessConverter().ConvertFromInvariantString((string)value);
						value = thick;
					}
					catch { }

				}
				else if (propInfo.PropertyType == typeof(CornerRadius) && value is string)
				{
					try
					{
						CornerRadius cr = (CornerRadius)new CornerRadiusConverter().ConvertFromInvariantString((string)value);
						value = cr;
					}
					catch { }
				}

				// Any exception from parsing or writing is swallowed, so invalid input, such as
				// Int32.Parse("x"), leaves that control unchanged with no signal to the caller.
				propInfo.SetValue(control.ConfigurationProperties, value, null);
			}
			catch (Exception)
			{
				
			}
		}

		public static void SetCommonValue(string propName, object value, IConfigurationControl configControl)
		{
			// Guards the collection overload, which reads ReferenceObjs[0].
			if (configControl.ReferenceObjs == null || configControl.ReferenceObjs.Count == 0)
				return;

			SetCommonValue(propName, value, configControl.ReferenceObjs);
		}

		#endregion


		public static object GetCommonValue(string propName, IConfigurationControl configControl)
		{
			return GetCommonValue(propName, configControl.ReferenceObjs);
		}

		/// <summary>
		/// Compares every control's value with the first one using Equals: [true, true] gives true
		/// and [true, false] gives null. Null is also returned when the collection is empty, when
		/// any control lacks the property, or when every value is null. A getter that throws counts
		/// as null.
		/// </summary>
		public static object GetCommonValue(string propName, ReadOnlyCollection<BoardBaseControl> controls)
		{
			object referenceValue = null;
			bool firstEval = true;

			foreach (BoardBaseControl bbp in controls)
			{
				if (bbp.ConfigurationProperties.GetType().GetProperty(propName) == null)
					return null;

				object currValue;
				try
				{
                    currValue = bbp.ConfigurationProperties.GetType().GetProperty(propName).GetValue(bbp.ConfigurationProperties, null);
				}
				catch
				{
					currValue = null;
				}
				
				if (firstEval)
					referenceValue = currValue;

				if (referenceValue == null)
				{
					if (currValue != null)
						return null;
				}
				else if (!referenceValue.Equals(currValue))
					return null;
				firstEval = false;
			}
			return referenceValue;
		}

        

		public static BoardConfigurationControlCollection GetCommonWindowsConfigurationControls(List<BoardBaseControl> controls)
		{
			return GetCommonConfigurationControls(controls, false);
		}

		public static BoardConfigurationControlCollection GetCommonRibbonConfigurationControls(List<BoardBaseControl> controls)
		{
			return GetCommonConfigurationControls(controls, true);
		}

		/// <summary>
		/// Counts how often each editor type appears across the controls, and keeps types whose
		/// count equals the number of controls. With 3 controls, a type found in all 3 is kept and
		/// one found in 2 is not. An empty list gives an empty collection.
		/// </summary>
		private static BoardConfigurationControlCollection GetCommonConfigurationControls(List<BoardBaseControl> controls, bool isRibbon)
		{
			BoardConfigurationControlCollection controlCollection = new BoardConfigurationControlCollection();
			Dictionary<Type, int> typeCollection = new Dictionary<Type, int>();
			foreach (BoardBaseControl bbp in controls)
			{
			    BoardConfigurationControlCollection configControls = isRibbon ? bbp.RibbonConfigurationControls : bbp.WindowConfigurationControls;
				if (configControls != null)
				{
					foreach (IConfigurationControl configControl in configControls)
					{
						if (!typeCollection.ContainsKey(configControl.GetType()))
						    typeCollection.Add(configControl.GetType(), 1);
						else
						    typeCollection[configControl.GetType()] += 1;
					}
				}
			}
			foreach (Type t in typeCollection.Keys)
			{
				if (typeCollection[t] == controls.Count)
					controlCollection.Add((IConfigurationControl)Activator.CreateInstance(t));
			}
			return controlCollection;
		}

		/// <summary>
		/// Disables the command when nothing is selected or the context is not in design mode.
		/// Otherwise it enables the command and, for each known parameter kind, writes the current
		/// shared value into the parameter and marks it handled.
		/// </summary>
		public static void ManageCanExecute(string configPropertyName, IConfigurationControl configControl, CanExecuteRoutedEventArgs e)
		{
			if (configControl.ReferenceObjs.Count == 0 || !BoardContext.Current.IsDesignMode)
			{
				e.CanExecute = false;
				return;
			}
			e.CanExecute = true;

			if (e.Parameter == null)
				return;

			if (e.Parameter is StringValueCommandParameter)
			{
				// While a TextBox has keyboard focus, the parameter is neither refreshed nor
				// marked handled, so text being typed is not replaced.
				if (!(System.Windows.Input.Keyboard.FocusedElement is System.Windows.Controls.TextBox))
				{
					StringValueCommandParameter sparam = (StringValueCommandParameter) e.Parameter;

					object propValue = GetCommonValue(configPropertyName, configControl);

					if (propValue != null)
						sparam.UpdatedValue = (propValue is double && Double.IsNaN((double)propValue)) ? "Auto" : propValue.ToString();
					else
						sparam.UpdatedValue = null;
					sparam.Handled = true;
					return;
				}
			}
			else if (e.Parameter is CheckableCommandParameter)
			{
				CheckableCommandParameter ccp = (CheckableCommandParameter) e.Parameter;

				bool? cPropValue = GetCommonValue(configPropertyName, configControl) as bool?;

				// A mixed selection, a missing value or a non-bool value all show as unchecked.
				if (cPropValue == null || !cPropValue.HasValue || !cPropValue.Value)
					ccp.IsChecked = false;
				else if (cPropValue.Value)
					ccp.IsChecked = true;
				ccp.Handled = true;
				return;
			}
			else if (e.Parameter is ObjectValueCommandParameter)
			{
				ObjectValueCommandParameter ivp = (ObjectValueCommandParameter)e.Parameter;
				ivp.UpdatedValue = GetCommonValue(configPropertyName, configControl);

				ivp.Handled = true;
				return;
			}
			else if (e.Parameter is BrushValueCommandParameter)
			{
				BrushValueCommandParameter ivp = (BrushValueCommandParameter)e.Parameter;
				ivp.UpdatedValue = GetCommonValue(configPropertyName,configControl) as System.Windows.Media.Brush;

				ivp.Handled = true;
			}

			return;
		}

		/// <summary>
		/// Takes the value from the command parameter, marks the parameter handled and applies the
		/// value to every selected control. It returns the applied value, or null when nothing was
		/// applied.
		/// </summary>
		public static object ManageExecute(string configPropertyName, IConfigurationControl configControl, ExecutedRoutedEventArgs e)
		{
			if (e.Parameter == null)
				return null;
			object valueToSet = null;

			if (e.Parameter is StringValueCommandParameter)
			{
				valueToSet = ((StringValueCommandParameter)e.Parameter).Value;
				(((StringValueCommandParameter)e.Parameter)).Handled = true;
			}
			else if (e.Parameter is CheckableCommandParameter)
			{
				bool? paramVal = ((CheckableCommandParameter)e.Parameter).IsChecked;

				// An indeterminate check state applies nothing.
				if (paramVal == null || !paramVal.HasValue)
					return null;
				// The value written is the opposite of IsChecked: unchecked writes true and
				// checked writes false.
				if (!paramVal.Value)
					valueToSet = true;
				else 
					valueToSet = false;
				(((CheckableCommandParameter)e.Parameter)).Handled = true;
			}
			else if (e.Parameter is ObjectValueCommandParameter)
			{
				valueToSet = ((ObjectValueCommandParameter)e.Parameter).Value;
				(((ObjectValueCommandParameter)e.Parameter)).Handled = true;
			}
			else if (e.Parameter is BrushValueCommandParameter &&
					 ((BrushValueCommandParameter)e.Parameter).Action == ValueCommandParameterAction.Set)
			{
				valueToSet = ((BrushValueCommandParameter)e.Parameter).Value;
				(((BrushValueCommandParameter)e.Parameter)).Handled = true;
			}
			// A null value is never applied, so this path cannot set a property to null.
			if (valueToSet != null)
				SetCommonValue(configPropertyName, valueToSet, configControl);

			return valueToSet;
		}
	}
}
