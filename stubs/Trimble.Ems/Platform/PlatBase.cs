// Stand-in of the vendor SDK: the platform (Trimble.Ems.PlatBase) that composes services and managers.
using System;
using System.Collections.Generic;
using System.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace Trimble.Ems
{
    /// <summary>
    /// Composes the [Export] parts of the named assemblies and of this SDK with System.Composition,
    /// and hands out the services and the managers they import.
    /// </summary>
    public static class PlatBase
    {
        private static readonly object containerLock = new object();
        private static CompositionHost container;
        private static string[] assemblyNames = new string[0];

        public static void StartWithAssemblies(string[] names)
        {
            lock (containerLock)
            {
                assemblyNames = names ?? new string[0];
                var assemblies = new List<Assembly> { typeof(PlatBase).Assembly };
                foreach (var name in assemblyNames)
                {
                    var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                    assemblies.Add(loaded ?? Assembly.Load(new AssemblyName(name)));
                }
                container?.Dispose();
                container = new ContainerConfiguration().WithAssemblies(assemblies.Distinct()).CreateContainer();
            }
        }

        public static T GetService<T>()
        {
            return Container.GetExport<T>();
        }

        public static T GetManager<T>()
        {
            return Container.GetExport<T>();
        }

        /// <summary>Drops every composed part; the next start composes afresh.</summary>
        public static void Reset()
        {
            lock (containerLock)
            {
                container?.Dispose();
                container = null;
            }
        }

        private static CompositionHost Container
        {
            get
            {
                lock (containerLock)
                {
                    if (container == null)
                    {
                        StartWithAssemblies(assemblyNames);
                    }
                    return container;
                }
            }
        }
    }
}
