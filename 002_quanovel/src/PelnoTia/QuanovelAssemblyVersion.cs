/*
 * Holds the assembly version and informational version strings as compile-time constants.
 */
using System;


namespace PelnoTia
{
	internal class QuanovelAssemblyVersion
	{
		internal const string Version = "2.5.0.0";
		internal const string InformationalVersion = "2.5.0.0";
	}
}
