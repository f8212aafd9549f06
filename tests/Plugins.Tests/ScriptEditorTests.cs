/*
 * Writes a C# script to a temp file, compiles it with the plug-in's
 * ScriptEditorViewModel.CompileScript into an in-memory assembly, then loads that assembly and
 * calls Script.Main with a tool while console output is captured. The tests check that a script
 * reads a real tool's name and database size, that a compile error comes back with its id and
 * line, and that script arithmetic is overflow-checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BeldeVia.Training;
using BeldeVia.Training.GUI.Plugins.ScriptEditor.ViewModels;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;
using Local.Tests;
using Xunit;
using ToolType = BeldeVia.ToolType;

namespace Plugins.Tests
{
    public class ScriptEditorTests
    {
        static EmitResult Compile(string main, MemoryStream assembly)
        {
            // A GUID keeps temp file names distinct across tests and runs.
            var path = Path.Combine(Path.GetTempPath(), "script" + Guid.NewGuid().ToString("N") + ".cs");
            // The program has loaded Training.UI before a plug-in runs; the usings CompileScript adds name its namespace.
            _ = typeof(BeldeVia.Training.UI.IPlugin).Assembly;
            File.WriteAllText(path, "using System;\npublic class Script\n{\n    public static void Main(BeldeVia.Training.ITool tool)\n    {\n        " + main + "\n    }\n}\n");
            try
            {
                // Emit writes the compiled assembly into the given stream and reports success and
                // diagnostics.
                return new ScriptEditorViewModel().CompileScript(path).Emit(assembly);
            }
            finally
            {
                // The script file is deleted whether or not compiling throws.
                File.Delete(path);
            }
        }

        /// <summary>Compiles as Run does and calls Script.Main(tool) as its worker does; returns the console output.</summary>
        static string Run(string main, ITool tool)
        {
            using (var assembly = new MemoryStream())
            {
                var result = Compile(main, assembly);
                // On failure the diagnostics become the assertion message.
                Assert.True(result.Success, string.Join("\n", result.Diagnostics));
                var console = Console.Out;
                var output = new StringWriter();
                // The console is redirected only for the call and restored in finally, so the
                // process's real output is back even if Main throws.
                Console.SetOut(output);
                try
                {
                    // Main is static, so there is no target object, and the tool is its only
                    // argument.
                    Assembly.Load(assembly.ToArray()).GetType("Script").InvokeMember("Main", BindingFlags.InvokeMethod, null, null, new object[] { tool });
                }
                finally
                {
                    Console.SetOut(console);
                }
                return output.ToString();
            }
        }

        [Fact]
        public void Script_ReadsSelectedToolNameAndDatabaseSize()
        {
            using (var control = Engine.Training())
            {
                var tool = control.Workspaces.Add("ws").Streams.Add("s").Tools.Add("inspect", ToolType.RedStandard);
                for (int i = 0; i < 3; i++)
                    tool.Database.AddImage(ArrayImage.Grey(16, (x, y) => (byte)(60 * i)), "img" + i + ".png");

                // Three images were added, so the script prints 'inspect: 3 views'; Trim drops the
                // trailing newline.
                Assert.Equal("inspect: 3 views", Run("Console.WriteLine(\"{0}: {1} views\", tool.Name, tool.Database.List().Count);", tool).Trim());
            }
        }

        [Fact]
        public void CompileError_IsReportedWithItsLine()
        {
            var result = Compile("Console.WriteLine(tool.NoSuchMember);", new MemoryStream());

            Assert.False(result.Success);
            var error = result.Diagnostics.Single(d => d.Severity == DiagnosticSeverity.Error);
            // CS1061 is the compiler's missing-member error.
            Assert.Equal("CS1061", error.Id);
            Assert.Equal(5, error.Location.GetLineSpan().StartLinePosition.Line);
        }

        [Fact]
        public void ScriptArithmetic_IsOverflowChecked()
        {
            var e = Record.Exception(() => Run("int i = int.MaxValue; i++;", null));
            // Reflection wraps an exception thrown by the invoked method in
            // TargetInvocationException, so the inner one is unwrapped; a null tool is harmless
            // because this script never uses it.
            Assert.IsType<OverflowException>(e is TargetInvocationException ? e.InnerException : e);
        }
    }
}
