// Stand-in for the iikoFront host, which no machine here has. iikoFront loads a plug-in only while it holds a licence
// for the module that the plug-in's PluginLicenseModuleId names; no licence server is here, so it holds none and loads nothing.
using System;
using System.Reflection;
using Plugin;
using Resto.Front.Api.Attributes;

var moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
Console.WriteLine($"{typeof(EntryPoint).FullName} is not loaded: no licence for module {moduleId}.");
