namespace BeldeVia.Common
{
    /// <summary>
    /// Version the assemblies stamp on themselves; binary major 6 is brand 2 (see VersionImpl).
    /// </summary>
    public static class AssemblyVersion
    {
        public const string Version = "6.1.0.0";
    }
}
