/*
 * Runs a Router and a Dealer on a free loopback port and checks that a reply arriving after
 * SendAndWait has timed out is not handed to the dealer's own request handler as a new request.
 */
using System;
using System.Threading;
using BeldeVia.Remote.ZMQ;
using Xunit;

namespace Remote.Tests
{
    /// <summary>The older ZMQ string protocol: a dealer and a router on a loopback port.</summary>
    public class ZmqSocketTests
    {
        static Message Answer(Message request, string text)
        {
            // Copying SocketID and RequestID addresses the reply to the sender and ties it to its
            // request.
            var answer = new Message { SocketID = request.SocketID, RequestID = request.RequestID };
            answer.Messages.Append(text);
            return answer;
        }

        [Fact]
        public void ReplyAfterTheWaitTimedOut_IsNotServedAsANewRequest()
        {
            string uri = "tcp://127.0.0.1:" + RemoteTests.FreePort();
            var release = new ManualResetEventSlim();
            int served = 0;
            // The router blocks until release is set, so the dealer's 300 ms wait runs out first.
            using (new Router(uri, request => { release.Wait(); return Answer(request, "pong"); }))
            using (var dealer = new Dealer(uri, request => { Interlocked.Increment(ref served); return Answer(request, "pong"); }))
            using (var query = new Message())
            using (var response = new Message())
            {
                query.Messages.Append("ping");
                Assert.False(dealer.SendAndWait(query, response, TimeSpan.FromMilliseconds(300)));
                release.Set();
                // The 500 ms pause gives the late pong time to arrive; served must still be 0
                // afterwards.
                Thread.Sleep(500);
                Assert.Equal(0, served);
            }
        }
    }
}
