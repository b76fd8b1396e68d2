// The shortest host: finds the module through MEF, starts it and tells how the start ended.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using NorleZo.ArtemiSuite;
using NorleZo.ArtemiSuite.Recorder;
using NorleZo.ArtemiSuite.Shared.Module;

namespace Recorder.Example
{
    internal static class Program
    {
        private static int Main()
        {
            var catalog = new AggregateCatalog(new AssemblyCatalog(typeof(RecorderModule).Assembly), new AssemblyCatalog(typeof(LicenseQuery).Assembly));
            using (var container = new CompositionContainer(catalog))
            {
                // The host's component model satisfies the imports of new documents through this container.
                container.ComposeExportedValue<ICompositionService>(container);
                IModule[] modules;
                try
                {
                    modules = container.GetExportedValues<IModule>().ToArray();
                }
                catch (ReflectionTypeLoadException e)
                {
                    // Mono has no WPF, so reading the module's types stops at the first one that needs it.
                    Console.WriteLine("Loading the modules failed: " + e.LoaderExceptions.First().Message);
                    return 1;
                }

                foreach (IModule module in modules)
                {
                    Console.WriteLine("Module: " + module.FriendlyName);
                    try
                    {
                        module.Initialize();
                        Console.WriteLine("Initialize ended normally.");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Initialize ended with " + e.GetType().Name + ": " + e.Message);
                    }
                }
            }
            return 0;
        }
    }
}
