/*
 * Gives a shared Serilog logger whose events carry Consts.PluginName as SourceContext. Log stays
 * null until Initialize runs.
 */
using Serilog;
using Serilog.Core;

namespace Plugin.SailPlay
{
	public static class PluginContext
	{
		public static ILogger Log { get; private set; }

		public static void Initialize()
		{
			Log = Serilog.Log.ForContext(Constants.SourceContextPropertyName, Consts.PluginName);
		}
	}
}
