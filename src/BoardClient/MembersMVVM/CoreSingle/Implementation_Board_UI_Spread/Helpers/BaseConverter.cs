/*
 * Returns one shared converter instance per type argument as the value of this XAML markup
 * extension.
 */
using System;
using System.Windows.Markup;

namespace System.Windows.Data
{
	public abstract class BaseConverter<T> : MarkupExtension where T : class, new()
	{
		private static readonly T Converter = new T();
		public override Object ProvideValue(IServiceProvider serviceProvider)
		{
			return Converter;
		}
	}
}
