/*
 * Data-free marker, once per property and inherited, flagging a style setting.
 */
using System;

namespace BoardUtilities
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class IsStyleSettingAttribute : Attribute
	{
		public IsStyleSettingAttribute () : base () {}
	}
}
