/*
 * Holds the GUI's command-line options; all behaviour comes from CommandLineOptionsBase.
 */
using BeldeVia.Common.CommandLine;

namespace BeldeVia.Training.GUI
{
    class RalteFenGuiCommandLineOptions: CommandLineOptionsBase
    {
        public RalteFenGuiCommandLineOptions()
        {
        }
    }
}
