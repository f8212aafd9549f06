/*
 * Lets the current AppDomain load assemblies the runtime cannot find by itself: once enabled, an
 * AssemblyResolve handler loads the requested name directly if it is an existing file path,
 * otherwise looks for its simple name plus ".dll" under %VPRO_ROOT%\ReferencedAssemblies.
 */
using System;
using System.IO;
using System.Reflection;

namespace BeldeVia.VisionPro
{
    /// <summary>
    ///     Provides VisionPro related Compatibility methods.
    /// </summary>
    public static class Compatibility
    {
        private static bool isCompatibilitySet;

        private static Assembly AssemblyResolveHandler(object sender, ResolveEventArgs e)
        {
            if (File.Exists(e.Name))
            {
                return Assembly.LoadFrom(e.Name);
            }

            // Only the part before the first comma is kept, so the requested version, culture and
            // key are ignored.
            var name = e.Name.Split(',')[0];
            var referencedForlder = Environment.ExpandEnvironmentVariables(@"%VPRO_ROOT%\ReferencedAssemblies");

            var directoryPath = new[] { referencedForlder };

            foreach (var directory in directoryPath)
            {
                var filePath = Path.Combine(directory, name + ".dll");
                if (File.Exists(filePath))
                {
                    return Assembly.LoadFrom(filePath);
                }
            }

            // Returning null means this handler could not resolve the assembly, so the load fails
            // as it would without the handler.
            return null;
        }

        /// <summary>
        ///     Enables current <see cref="AppDomain" /> to load dependent VisionPro-assemblies with
        ///     different version which might e.g. ship with SDK installers
        /// </summary>
        public static void EnableVisionProVersionCompatibility()
        {
            if (!isCompatibilitySet)
            {
                AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
                // The flag keeps repeated calls from attaching the handler twice.
                isCompatibilitySet = true;
            }
        }
    }
}
