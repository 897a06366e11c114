// Stand-in for Sentry.Serilog, Sentry's Serilog sink, which no registry here serves: it hands each event on to the Sentry SDK.
using System;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog
{
	public class SentrySerilogOptions : SentryOptions
	{
		/// <summary>
		/// Both minimums default to Verbose here; Sentry.Serilog defaults events to Error,
		/// breadcrumbs to Information.
		/// </summary>
		public LogEventLevel MinimumEventLevel { get; set; }
		public LogEventLevel MinimumBreadcrumbLevel { get; set; }
	}

	public static class SentrySinkExtensions
	{
		public static LoggerConfiguration Sentry(
			this LoggerSinkConfiguration loggerConfiguration,
			Action<SentrySerilogOptions> configure)
		{
			var options = new SentrySerilogOptions();
			configure(options);
			return loggerConfiguration.Sink(new SentrySink(options));
		}
	}

	public sealed class SentrySink : ILogEventSink, IDisposable
	{
		private readonly SentrySerilogOptions _options;
		private readonly IDisposable _sdk;

		public SentrySink(SentrySerilogOptions options)
		{
			_options = options;
			_sdk = SentrySdk.Init(options);
		}

		public void Emit(LogEvent logEvent)
		{
			var message = logEvent.RenderMessage();
			var level = (int)logEvent.Level;

			// Serilog's levels start at Verbose, SentryLevel's at Debug, BreadcrumbLevel's at Debug = -1.
			if (logEvent.Level >= _options.MinimumEventLevel)
			{
				SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception)
				{
					Message = message,
					Level = (SentryLevel)Math.Max(level - 1, 0)
				});
			}

			if (logEvent.Level >= _options.MinimumBreadcrumbLevel)
			{
				SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)Math.Max(level - 2, -1));
			}
		}

		public void Dispose()
		{
			_sdk.Dispose();
		}
	}
}
