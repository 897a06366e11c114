/*
 * Plugin entry point that the host constructs and disposes. Construction builds the Serilog logger
 * (Sentry plus the host log sink), initializes ViewSession and hands a shared subscription stack
 * to Main.Run. Dispose tears this down: Main.Stop, then the stack, then ViewSession and the
 * logger. Startup failures are logged to the host log rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Organization;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Configuration;
using Serilog.Context;
using Serilog.Events;
using ILogger = Serilog.ILogger;
using PluginContext = Resto.Front.Api.PluginContext;


namespace Plugin
{
	[PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
	public sealed class EntryPoint : IFrontPlugin
	{
		/// <summary>
		/// Disposal pops this stack, so entries are released in the reverse order of registration.
		/// </summary>
		private readonly Stack<IDisposable> subscriptions;


		public EntryPoint()
		{
			subscriptions = new Stack<IDisposable>();

			try
			{
				// The logger must exist before ViewSession and Main.Run start, so that their
				// logging reaches Sentry and the host log.
				InitializeComponents();

				ViewSession.Initialize();
				Main.Run(subscriptions,
					Consts.ProjectName,
					Consts.ReleaseType,
					Consts.ReleaseVersion);

				// Logged at Warning so it clears Sentry's MinimumEventLevel and is sent as an
				// event.
				Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
					Consts.ProjectName,
					Consts.ReleaseVersion,
					Consts.ReleaseType);
			}
			catch (Exception e)
			{
				// Any startup exception ends here, so steps after the failing one are skipped and
				// the constructor does not throw.
				PluginContext.Log.Error(e.Message, e);
			}
		}

		private void InitializeComponents()
		{
			InitializeLogger();
			SailPlay.PluginContext.Initialize();
		}

		/// <summary>
		/// No MinimumLevel is set, so Serilog's default Information floor applies to both sinks.
		/// </summary>
		private static void InitializeLogger()
		{
			Log.Logger = new LoggerConfiguration()
				.Enrich.WithProperty("ProjectName", Consts.ProjectName)
				.Enrich.WithProperty("SourceName", Consts.SourceName)
				.Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
				.Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
				.WriteTo.Sentry(options =>
				{
					options.Dsn = Consts.SentryDsn;
					options.Environment = Consts.ReleaseType;
					options.Release = Consts.ReleaseVersion;
					options.StackTraceMode = StackTraceMode.Enhanced;
					// Warning and above become Sentry events, while Information becomes
					// breadcrumbs, up to 100 of them.
					options.MinimumEventLevel = LogEventLevel.Warning;
					options.MinimumBreadcrumbLevel = LogEventLevel.Information;
					options.MaxBreadcrumbs = 100;
					options.DefaultTags.Add("ProjectName", Consts.ProjectName);
					options.DefaultTags.Add("SourceName", Consts.SourceName);
					options.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
					options.DefaultTags.Add("ReleaseType", Consts.ReleaseType);
					options.SendDefaultPii = true;
					AddIikoTags(options);
				})
				.WriteTo.IikoSink()
				.CreateLogger();
		}

		private static void AddIikoTags(SentrySerilogOptions options)
		{
			var hostTerminal = PluginContext.Operations.GetHostTerminal();
			options.DefaultTags.Add("TerminalId", hostTerminal.Id.ToString());
			options.DefaultTags.Add("TerminalName", hostTerminal.Name);

			var hostRestaurant = PluginContext.Operations.GetHostRestaurant();
			options.DefaultTags.Add("RestaurantName", hostRestaurant.Name);
			options.DefaultTags.Add("DepartmentCode", hostRestaurant.DepartmentCode);
		}

		public void Dispose()
		{
			try
			{
				Main.Stop();
			}
			catch (InvalidComObjectException)
			{
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			// Each entry is disposed on its own: InvalidComObjectException is ignored and other
			// errors are logged, so one failure does not stop the rest.
			while (subscriptions.Any())
			{
				try
				{
					subscriptions.Pop()
						.Dispose();
				}
				catch (InvalidComObjectException)
				{
				}
				catch (Exception e)
				{
					PluginContext.Log.Error(e.Message, e);
				}
			}

			try
			{
				ViewSession.Shutdown();
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			// Serilog is closed by this point, so the final message goes straight to the host log.
			Log.CloseAndFlush();
			PluginContext.Log.Info("Plugin stopped.");
		}
	}
}
