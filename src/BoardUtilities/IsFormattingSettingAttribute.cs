/*
 * Data-free marker, once per property and inherited, flagging a formatting setting.
 */
using System;

namespace BoardUtilities
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited=true)]
    public class IsFormattingSettingAttribute : Attribute
	{
		public IsFormattingSettingAttribute () : base () {}
	}
}
