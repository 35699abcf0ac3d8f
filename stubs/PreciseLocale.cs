// Stand-in for the Precise Locale plugin (PreciseLocales), which asks the device for its region.
// Here the device is this machine: the region is the territory of its POSIX locale, from LC_ALL, else LANG
// (de_DE.UTF-8 gives "DE"), and "" when there is none (unset, C, POSIX). It reads no other locale setting.
using System;

namespace PreciseLocales
{
	public static class PreciseLocale
	{
		public static string GetRegion()
		{
			string locale = Environment.GetEnvironmentVariable("LC_ALL");
			if (string.IsNullOrEmpty(locale)) locale = Environment.GetEnvironmentVariable("LANG");
			if (string.IsNullOrEmpty(locale)) return "";
			string name = locale.Split('.', '@')[0];
			int underscore = name.IndexOf('_');
			return underscore < 0 ? "" : name.Substring(underscore + 1).ToUpperInvariant();
		}
	}
}
