/*
 * Fixed values read at startup: the license module id for the entry point attribute, the Sentry
 * DSN, and the project and release fields stamped onto every log event and Sentry tag.
 */
using Serilog.Events;

namespace Plugin
{
	public static class Consts
	{
		public const int PluginLicenseModuleId = 21016318;
		public const string SentryDsn = "https://SENTRY_PUBLIC_KEY_PLACEHOLDER@sentry.tracker.example/15";
		public const string ElkUrl = "https://logs.tracker.example";
		public const string ReleaseVersion = "10.10.9";
		public const string ReleaseType = "dev";
		public const string ProjectName = "iiko-sailplay";
		public const string SourceName = "plugin";
		public const string PluginName = "Plugin.SailPlayPlugin";
	}
}
