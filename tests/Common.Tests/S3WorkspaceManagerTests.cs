/*
 * Runs S3WorkspaceManager against a local s3rver process. The S3Server fixture starts the process
 * once per test class on a free loopback port and sets the endpoint override and credential
 * variables. Each test then makes its own bucket, uploads placeholder objects and checks how the
 * manager lists, sizes, deletes, renames and reports workspaces. WorkspacePathTests needs no
 * server: it checks which paths the factory sends to the S3 manager and how bucket and prefix are
 * split.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Amazon.S3.Model;
using BeldeVia.Common;
using BeldeVia.Common.Aws;
using Xunit;

namespace Common.Tests
{
    /// <summary>Runs the npm package s3rver (path in S3RVER_BIN) on a free loopback port.</summary>
    public sealed class S3Server : IDisposable
    {
        /// <summary>
        /// s3rver keeps its buckets in this temp directory. A GUID per fixture keeps runs apart,
        /// and Dispose deletes the directory.
        /// </summary>
        readonly Process process;
        readonly string directory = Path.Combine(Path.GetTempPath(), "s3rver-" + Guid.NewGuid().ToString("N"));

        public S3Server()
        {
            var bin = Environment.GetEnvironmentVariable("S3RVER_BIN");
            if (string.IsNullOrEmpty(bin) || !File.Exists(bin))
                throw new InvalidOperationException("S3RVER_BIN must name the s3rver executable (npm install s3rver; S3RVER_BIN=<dir>/node_modules/.bin/s3rver)");
            // Binding to port 0 lets the OS choose a free port, which is read and then released so
            // s3rver can take it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Directory.CreateDirectory(directory);
            process = Process.Start(new ProcessStartInfo(bin, $"-d \"{directory}\" -a 127.0.0.1 -p {port} --silent") { UseShellExecute = false });
            // Polls every 100 ms until a TCP connect succeeds. The filter swallows refusals only
            // while under 20 seconds and while the process is alive; after that the
            // SocketException escapes and the fixture fails.
            for (var deadline = DateTime.UtcNow.AddSeconds(20); ; Thread.Sleep(100))
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) when (DateTime.UtcNow < deadline && !process.HasExited) { }
            }
            // These are set only after the server answers, so S3 clients created later in this
            // process see the endpoint and the fixed credentials.
            Environment.SetEnvironmentVariable("RALTEFEN_OVERRIDE_S3_ENDPOINT", "127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("AWS_ACCESS_KEY_ID", "S3RVER");
            Environment.SetEnvironmentVariable("AWS_SECRET_ACCESS_KEY", "S3RVER");
        }

        public string NewBucket()
        {
            // A random 12-hex-digit suffix gives each test an empty bucket of its own.
            var bucket = "ws-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            new S3ClientManager().GetClient(bucket).PutBucketAsync(bucket).Wait();
            return bucket;
        }

        /// <summary>
        /// Each object's body is just its own key, since only key names matter to the manager.
        /// </summary>
        public void Put(string bucket, params string[] keys)
        {
            var client = new S3ClientManager().GetClient(bucket);
            foreach (var key in keys)
                client.PutObjectAsync(new PutObjectRequest { BucketName = bucket, Key = key, ContentBody = key }).Wait();
        }

        public void Dispose()
        {
            // Waits up to 5 seconds for the process to end before its data directory is removed.
            if (!process.HasExited) process.Kill();
            process.WaitForExit(5000);
            Directory.Delete(directory, true);
        }
    }

    public class S3WorkspaceManagerTests : IClassFixture<S3Server>
    {
        readonly S3Server server;
        public S3WorkspaceManagerTests(S3Server server) { this.server = server; }

        static BeldeVia.ITrainingWorkspaceManager Create(string path)
        {
            // The default builder throws, so any path the S3 predicate does not claim fails the
            // test instead of reaching the file system.
            var factory = new WorkspaceManagerFactory(p => throw new InvalidOperationException("not an S3 path: " + p));
            factory.Register(S3WorkspaceManager.CreateWorkspaceManager, S3ClientManager.IsS3Path);
            return factory.Create(path);
        }

        [Fact]
        public void CreateListSizeAndRemoveWorkspaces()
        {
            var bucket = server.NewBucket();
            var manager = Create($"s3://{bucket}/6.1");
            Assert.IsType<S3WorkspaceManager>(manager);
            Assert.Empty(manager.Workspaces);
            Assert.Equal($"s3://{bucket}/6.1/ws1/", manager.NewWorkspacePath("ws1"));

            // ws1 and ws2 become workspaces. The loose notes.txt adds none, and 6.0/old falls
            // under the other prefix, as the last line of this test shows.
            server.Put(bucket, "6.1/ws1/workspace_ws1.vws", "6.1/ws1/images/a.png", "6.1/ws2/workspace_ws2.vws", "6.1/notes.txt", "6.0/old/workspace_old.vws");
            Assert.Equal(new Dictionary<string, string> { ["ws1"] = $"s3://{bucket}/6.1/ws1/", ["ws2"] = $"s3://{bucket}/6.1/ws2/" }, manager.Workspaces);

            // Size is not computed for S3: -1 comes back, and turning the calculation on throws
            // NotSupportedException.
            Assert.Equal(-1, manager.GetWorkspaceSize("ws1", DateTime.Now.ToString()));
            Assert.False(manager.ShouldCalculateWorkspaceSize);
            Assert.Throws<NotSupportedException>(() => manager.ShouldCalculateWorkspaceSize = true);

            // Delete removes the whole ws1 folder. A second delete finds nothing and throws
            // FileNotFoundException.
            manager.DeleteWorkspace("ws1");
            Assert.Equal(new[] { "ws2" }, manager.Workspaces.Keys);
            Assert.Throws<FileNotFoundException>(() => manager.DeleteWorkspace("ws1"));
            Assert.Equal(new[] { "old" }, Create($"s3://{bucket}/6.0").Workspaces.Keys);
        }

        [Fact]
        public void AutoSaveAndRename()
        {
            var bucket = server.NewBucket();
            var manager = Create($"s3://{bucket}/6.1");
            // An autosave shows as a workspace file with a trailing ~. Here a has only the
            // autosave and b only the saved file.
            server.Put(bucket, "6.1/a/workspace_a.vws~", "6.1/a/images/ws/a.png", "6.1/b/workspace_b.vws");
            Assert.True(manager.HasAutoSave("a"));
            Assert.False(manager.HasAutoSave("b"));
            Assert.Throws<FileNotFoundException>(() => manager.HasAutoSave("none"));

            // The rename moves every object under a/ to c/ and keeps the rest of each key, so
            // nested image folders and the file name that still says a carry over.
            manager.CutWorkspace("a", "c");
            Assert.Equal(new[] { "b", "c" }, manager.Workspaces.Keys.OrderBy(k => k));
            Assert.True(manager.HasAutoSave("c"));
            // Keys are sorted ordinally, so "images/..." comes before "workspace_..." whatever the
            // culture.
            var keys = new S3ClientManager().GetClient(bucket).ListObjectsV2Async(new ListObjectsV2Request { BucketName = bucket, Prefix = "6.1/c/" }).Result.S3Objects.Select(o => o.Key);
            Assert.Equal(new[] { "6.1/c/images/ws/a.png", "6.1/c/workspace_a.vws~" }, keys.OrderBy(k => k, StringComparer.Ordinal));

            // Renaming onto an existing name, from a missing name, or to an empty name each fails
            // with its own exception type.
            var exists = Assert.Throws<InvalidOperationException>(() => manager.CutWorkspace("b", "c"));
            Assert.Equal("The workspace already exists.", exists.Message);
            Assert.Throws<FileNotFoundException>(() => manager.CutWorkspace("none", "d"));
            Assert.Throws<ArgumentException>(() => manager.CutWorkspace("b", ""));
        }

        [Fact]
        public void MissingBucket_ComesBackAsTheIOExceptionTheCallersExpect()
        {
            // Reading Workspaces on a bucket that does not exist ends in IOException.
            Assert.Throws<IOException>(() => Create("s3://no-such-bucket-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "/6.1").Workspaces);
        }
    }

    public class WorkspacePathTests
    {
        [Theory]
        [InlineData("s3://bucket/6.1", "bucket", "6.1")]
        [InlineData("s3://bucket/a/b/", "bucket", "a/b/")]
        [InlineData("s3://bucket", null, null)]
        [InlineData("/data/workspaces", null, null)]
        public void S3PathsGoToTheS3Manager_OthersToTheDefault(string path, string bucket, string prefix)
        {
            Assert.Equal(bucket != null, S3ClientManager.IsS3Path(path));
            if (bucket == null)
            {
                Assert.Throws<ArgumentException>(() => S3ClientManager.GetBucketNameFromPath(path));
                // For non-S3 paths the factory calls the default builder from its constructor with
                // the path untouched; seen records that this fallback ran.
                string seen = null;
                var factory = new WorkspaceManagerFactory(p => { seen = p; return null; });
                factory.Register(S3WorkspaceManager.CreateWorkspaceManager, S3ClientManager.IsS3Path);
                Assert.Null(factory.Create(path));
                Assert.Equal(path, seen);
                return;
            }
            Assert.Equal(bucket, S3ClientManager.GetBucketNameFromPath(path));
            Assert.Equal(prefix, S3ClientManager.GetPrefixFromPath(path));
        }
    }
}
