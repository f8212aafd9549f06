using System;

namespace AutomaticTest.Config
{
    /// <summary>
    /// Where runs find their test data and file their issue folders: the shares of the server named here
    /// (environment variable AUTOMATICTEST_SERVER; this machine when unset).
    /// </summary>
    public static class TestSettings
    {
        public static string Server { get; set; } = Environment.GetEnvironmentVariable("AUTOMATICTEST_SERVER") ?? "localhost";

        /// <summary>The UNC path of a share on <see cref="Server"/>, e.g. Share("_DevAndQA") = \\localhost\_DevAndQA.</summary>
        public static string Share(string name) => $@"\\{Server}\{name}";
    }
}
