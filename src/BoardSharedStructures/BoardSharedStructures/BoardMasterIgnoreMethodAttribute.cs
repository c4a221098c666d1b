/*
 * Marker attribute for methods only, with no data or behaviour of its own.
 */
using System;


namespace BoardUtilities
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class BoardMasterIgnoreMethodAttribute : Attribute
	{
	}
}
