/*
 * Declares a class whose only member is a parameterless constructor that does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using BeldeVia.Training.UI;

namespace BeldeVia.Training.GUI.Tests
{
    public class ErrorReportMessage
    {
        public ErrorReportMessage()
        {

        }
    }
}
