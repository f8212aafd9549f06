/*
 * Sends text written through the TextWriter API into a WPF TextBox, and stops the writer's caller
 * once a CancellationToken is cancelled. Each write runs synchronously on the application
 * dispatcher. There it appends the text, scrolls to the last line and pumps pending Windows Forms
 * messages, and only then is the token checked. So a thread writing output blocks until the UI has
 * shown it, and a cancelled writer throws OperationCanceledException on its next write.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows;

namespace BeldeVia.Training.GUI.Plugins.ScriptEditor.Models
{
    public class ControlWriter : TextWriter
    {
        private TextBox textBox;
        private CancellationToken cancellationToken;

        public ControlWriter(TextBox textBox, CancellationToken token)
        {
            this.textBox = textBox;
            this.cancellationToken = token;
        }

        public override void Write(char value)
        {
            // Single characters reuse the string overload, so each one costs a full dispatcher
            // round trip and a token check.
            Write(new string(value, 1));            
        }

        public override void Write(string value)
        {            
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                textBox.AppendText(value);
                textBox.ScrollToLine(textBox.LineCount - 1);
                System.Windows.Forms.Application.DoEvents();
            });

            // The token is checked after the append, so the text of the write that sees the
            // cancellation still reaches the box.
            cancellationToken.ThrowIfCancellationRequested();
        }

        public override void WriteLine(string value)
        {            
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                textBox.AppendText(value + Environment.NewLine);
                textBox.ScrollToLine(textBox.LineCount - 1);
                System.Windows.Forms.Application.DoEvents();
            });

            cancellationToken.ThrowIfCancellationRequested();
        }

        public override void WriteLine(string value, object ovalue)
        {
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                textBox.AppendText(string.Format(FormatProvider, value, ovalue) + Environment.NewLine);
                textBox.ScrollToLine(textBox.LineCount - 1);
                System.Windows.Forms.Application.DoEvents();
            });

            cancellationToken.ThrowIfCancellationRequested();
        }

        public override Encoding Encoding
        {
            get { return Encoding.ASCII; }
        }
    }
}
