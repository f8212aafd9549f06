using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using BeldeVia.Training.GUI;
using Xunit;

// The linked PipeServer shows unexpected errors in a WPF message box, which Mono lacks.
namespace System.Windows
{
    static class MessageBox
    {
        public static void Show(string message) { }
    }
}

namespace GUI.Tests
{
    public class PipeServerTests
    {
        /// <summary>What a second copy of the program does with each argument (App.ApplicationStartup).</summary>
        static void HandOver(string argument)
        {
            var pipe = new NamedPipeClientStream(".", "raltefen_" + Process.GetCurrentProcess().Id, PipeDirection.Out);
            pipe.Connect(2000);
            var writer = new StreamWriter(pipe);
            writer.Write(argument);
            writer.Flush();
        }

        static string Next(BlockingCollection<string> received)
        {
            Assert.True(received.TryTake(out var message, 5000), "no message");
            return message;
        }

        /// <summary>
        /// The server opens its next pipe after handing a message on; ClosePipe expects that pipe. On Mono a client
        /// that connects before it is open reaches the closing one and its message is lost (a Windows client waits).
        /// </summary>
        static void WaitForRespawn() => System.Threading.Thread.Sleep(500);

        [Fact]
        public void Arguments_HandedOverOneConnectionEach_ReachOnMessageInTurn()
        {
            var received = new BlockingCollection<string>();
            var server = new PipeServer(received.Add);
            server.Listen();
            try
            {
                HandOver(@"C:\workspaces\Line A.vwsa");
                Assert.Equal(@"C:\workspaces\Line A.vwsa", Next(received));
                WaitForRespawn();
                HandOver("--gpu-mode=NoSupport");
                Assert.Equal("--gpu-mode=NoSupport", Next(received));
            }
            finally
            {
                WaitForRespawn();
                server.ClosePipe();
            }
        }

        [Fact]
        public void SecondServerIsIgnoredWhileOneListens_ClosedPipeTakesNothing_NextServerTakesOver()
        {
            var first = new BlockingCollection<string>();
            var second = new BlockingCollection<string>();
            var server = new PipeServer(first.Add);
            server.Listen();
            new PipeServer(second.Add).Listen();
            server.ClosePipe();
            Assert.Throws<TimeoutException>(() => HandOver("lost"));

            var next = new PipeServer(second.Add);
            next.Listen();
            HandOver("ws.vwsa");
            Assert.Equal("ws.vwsa", Next(second));
            Assert.Empty(first);
            WaitForRespawn();
            next.ClosePipe();
        }
    }
}
