using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Serilog;
using Serilog.Events;
using Xunit;

namespace Plugin.Tests
{
	// The host's part, behind the licence check: iikoFront's log and operations.
	public class PluginTests : ILog, IOperationService, ITerminal, IRestaurant
	{
		/// <summary>
		/// Holds one entry per ILog call, in call order. Exception is null except for Error calls
		/// made with an exception.
		/// </summary>
		private readonly List<(string Level, string Message, Exception Exception)> _lines = new();

		/// <summary>
		/// xUnit builds a new instance for each test, so each test starts with an empty _lines and
		/// its own host.
		/// </summary>
		public PluginTests()
		{
			PluginContext.Log = this;
			PluginContext.Operations = this;
		}

		void ILog.Info(string message) => _lines.Add(("Info", message, null));
		void ILog.Warn(string message) => _lines.Add(("Warn", message, null));
		void ILog.Error(string message) => _lines.Add(("Error", message, null));
		void ILog.Error(string message, Exception exception) => _lines.Add(("Error", message, exception));
		public ITerminal GetHostTerminal() => this;
		public IRestaurant GetHostRestaurant() => this;
		public Guid Id => Guid.Empty;
		/// <summary>
		/// The first test expects these names and DepartmentCode back as Sentry event tags.
		/// </summary>
		string ITerminal.Name => "Bar";
		string IRestaurant.Name => "Cafe";
		public string DepartmentCode => "D7";

		[Fact]
		public void StartAndStopReachSentryAndIikoLog()
		{
			var events = new List<SentryEvent>();
			var plugin = new EntryPoint();
			Assert.True(ViewSession.IsOpen);
			// Returning null drops the event, so events are collected here without being sent.
			SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e =>
			{
				events.Add(e);
				return null;
			}));

			Log.Information("Order {Id} paid", 5);
			Log.Warning("Card {Card} refused", "42");
			plugin.Dispose();

			Assert.False(ViewSession.IsOpen);
			// Both log calls reach the iikoFront log, but only the Warning is expected as a Sentry
			// event.
			Assert.Equal(new[]
			{
				("Info", "Run project:\"iiko-sailplay\", version:\"10.10.9\", env:\"dev\""),
				("Warn", "Start project:\"iiko-sailplay\", version:\"10.10.9\", env:\"dev\""),
				("Info", "Order 5 paid"),
				("Warn", "Card \"42\" refused"),
				("Info", "SailPlay stopped."),
				("Info", "Plugin stopped.")
			}, _lines.Select(l => (l.Level, l.Message)));
			var sent = Assert.Single(events);
			Assert.Equal(("Card \"42\" refused", SentryLevel.Warning), (sent.Message.Message, sent.Level));
			Assert.Equal(("Bar", "Cafe", "D7"), (sent.Tags["TerminalName"], sent.Tags["RestaurantName"], sent.Tags["DepartmentCode"]));
		}

		[Fact]
		public void FailedStartIsLoggedAndNotThrown()
		{
			// With no operations service, EntryPoint throws a NullReferenceException. The test
			// passes only if that is caught and logged as one Error line.
			PluginContext.Operations = null;

			new EntryPoint();

			var line = Assert.Single(_lines);
			Assert.Equal("Error", line.Level);
			Assert.IsType<NullReferenceException>(line.Exception);
		}

		[Theory]
		[InlineData(LogEventLevel.Error, true, "Error")]
		[InlineData(LogEventLevel.Error, false, "Error")]
		[InlineData(LogEventLevel.Information, false, "Info")]
		[InlineData(LogEventLevel.Warning, false, "Warn")]
		public void IikoSinkWritesEachLevel(LogEventLevel level, bool withException, string expected)
		{
			var exception = withException ? new InvalidOperationException() : null;

			// With a Verbose minimum every level reaches IikoSink, so only the sink's own level
			// mapping decides the expected line.
			new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger()
				.Write(level, exception, "Paid {Sum}", 12);

			Assert.Equal((expected, "Paid 12", exception), Assert.Single(_lines));
		}
	}
}
