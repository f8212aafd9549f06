/*
 * Supplies the fixed source text for a new script file: a Script class whose static Main takes a
 * tool and prints a console message when none is given.
 */
namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.Models
{
	internal class DefScriptTemplate
	{
        /// <summary>
        /// Verbatim string, so each doubled quote becomes one quote in the generated source.
        /// </summary>
        readonly string newFileTemplate = 
@"using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using BeldeVia.Training.UI;
using BeldeVia.Training;
using BeldeVia;

public class Script
{
    public static void Main(BeldeVia.Training.ITool tool)
    {
        if (tool == null)
        {
            Console.WriteLine(""No Tool selected"");
        }
    }
}";

        public string NewFileTemplate
        {
            get
            {

                return newFileTemplate;
            }
        }
	}
}
