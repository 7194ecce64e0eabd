namespace TradingPlatform.PresentationLayer.Plugins
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    /// <summary>
    /// Finds types in the assemblies of a folder.
    /// </summary>
    public static class AssemblyLoader
    {
        /// <summary>
        /// The public types assignable to baseType in the folder's assemblies (those matching
        /// searchPattern, "*.dll" when null); abstract types only when includeAbstract is set.
        /// Assemblies that fail to load are skipped unless throwOnError is set.
        /// </summary>
        public static IEnumerable<Type> LoadTypes(string path, Type baseType, string searchPattern, SearchOption searchOption, bool includeAbstract, bool throwOnError)
        {
            if (!Directory.Exists(path))
                return Enumerable.Empty<Type>();

            var types = new List<Type>();
            foreach (var file in Directory.GetFiles(path, searchPattern ?? "*.dll", searchOption))
            {
                try
                {
                    var assembly = Assembly.LoadFrom(file);
                    types.AddRange(assembly.GetExportedTypes().Where(t => baseType.IsAssignableFrom(t) && t != baseType && (includeAbstract || !t.IsAbstract)));
                }
                catch
                {
                    if (throwOnError)
                        throw;
                }
            }
            return types;
        }
    }
}
