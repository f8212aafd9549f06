/*
 * Manages workspaces stored as key prefixes in a single S3 bucket, laid out as
 * "<version>/<workspace>/...". Listing, deleting, checking for an autosave and renaming all build
 * ListObjectsV2 requests and read keys through FetchKeys, which pages lazily with continuation
 * tokens. A rename copies every object to the new prefix and then deletes the old one. S3 calls
 * run synchronously by blocking on the async SDK methods. AmazonS3Exception (and, for renames,
 * AggregateException) is logged under a fresh GUID and rethrown as an IOException that carries
 * only that GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;
using NLog;
using BeldeVia.Common.Properties;
using BeldeVia.Logging;

namespace BeldeVia.Common.Aws
{
    using Exception = System.Exception;
    using InvalidOperationException = System.InvalidOperationException;

	public class S3WorkspaceManager : ITrainingWorkspaceManager, IWorkspaceManager
	{
        /// <summary>
        /// The path is split into a bucket and a prefix; the prefix becomes the version that every
        /// key is scoped under.
        /// </summary>
        public static ITrainingWorkspaceManager CreateWorkspaceManager(string workspacePath)
        {
            return new S3WorkspaceManager(new S3ClientManager(null, null), S3ClientManager.GetBucketNameFromPath(workspacePath), S3ClientManager.GetPrefixFromPath(workspacePath));
        }

        /// <summary>
        /// The delimiter is appended to the version, so "v1" becomes "v1/", and every prefix this
        /// class builds starts with it.
        /// </summary>
        protected S3WorkspaceManager(IS3ClientManager s3ClientManager, string bucketName, string version)
		{
			if (s3ClientManager == null)
			{
				throw new ArgumentNullException("s3ClientManager");
			}
            if (String.IsNullOrEmpty(bucketName))
            {
                throw new ArgumentException("bucketName");
            }
            if (String.IsNullOrEmpty(version))
            {
                throw new ArgumentException("version");
            }
			_s3ClientManager = s3ClientManager;
            _bucketName = bucketName;
            _versionPrefix = version + _delimiter;
        }

        /// <summary>
        /// The delimiter makes S3 group deeper keys into common prefixes, so workspace folders come
        /// back as entries like "v1/ws1/".
        /// </summary>
        public Dictionary<string, string> Workspaces
        {
            get
            {
                var workspaces = new Dictionary<string, string>();

                var listObjectsRequest = new ListObjectsV2Request
                {
                    BucketName = _bucketName,
                    MaxKeys = _keysPerRequest,
                    Prefix = _versionPrefix,
                    Delimiter = _delimiter
                };

                var objectKeys = FetchKeys(listObjectsRequest);

                foreach (var key in objectKeys)
                {
                    // For "v1/ws1/", splitting on "/" gives ["v1","ws1",""]. The trailing empty
                    // part is why three parts mark a workspace and why the name is at Length-2.
                    // Keys such as "v1/file" give only two parts and are skipped.
                    var parts = key.Split(_delimiter.ToCharArray());
                    if (parts.Length == 3)
                    {
                        var workspaceName = parts[parts.Length - 2];
                        // A repeated name overwrites the earlier entry. The value has the same
                        // form that NewWorkspacePath returns.
                        workspaces[workspaceName] = "s3://" + _bucketName + "/" + key;
                    }
                }

                return workspaces;
            }
        }

        /// <summary>
        /// The getter is always false. The setter rejects any value, so callers can only read this
        /// property.
        /// </summary>
        public bool ShouldCalculateWorkspaceSize
        {
            get => false;
            set => throw new NotSupportedException("Calculating workspace size is not currently supported for workspaces living in S3");
        }

        /// <summary>
        /// The arguments are ignored, and -1 signals that the size is not known.
        /// </summary>
        public long GetWorkspaceSize(string workspaceName, string lastModifiedAt)
        {
            return -1;
        }

        public string NewWorkspacePath(string workspace)
        {
            if (string.IsNullOrEmpty(workspace))
            {
                throw new InvalidArgumentException("workspace");
            }
            return "s3://" + _bucketName + "/" + _versionPrefix + workspace + _delimiter;
        }

        public void DeleteWorkspace(string workspaceName)
        {
            if (String.IsNullOrEmpty(workspaceName))
            {
                throw new ArgumentException("workspaceName");
            }
            // ToList finishes the lazy listing before any delete starts, so Count and Skip do not
            // query S3 again.
            var allS3Objects = ListAllObjectsInWorkspace(workspaceName).ToList();

            if (allS3Objects.Count == 0)
                throw new FileNotFoundException(workspaceName);

            // Each request deletes at most 1000 keys. For 2500 keys the loop sends batches of
            // 1000, 1000 and 500. Batches deleted before a failing one stay deleted.
            for (int i = 0; i < allS3Objects.Count; i += _keysPerRequest)
            {
                var objectsToDelete = allS3Objects.Skip(i).Take(_keysPerRequest).ToList();
                var deleteObjectsRequest = new DeleteObjectsRequest
                {
                    BucketName = _bucketName,
                    Objects = objectsToDelete.Select(s3ObjectKey => new KeyVersion { Key = s3ObjectKey }).ToList()
                };

                try
                {
                    var _ = _s3ClientManager.GetClient(_bucketName).DeleteObjectsAsync(deleteObjectsRequest).GetAwaiter().GetResult();
                }
                catch (DeleteObjectsException e)
                {
                    var exceptionToThrow = LogIssueAndWrapException(e, e.Message + "; ID2: " + e.AmazonId2);
                    // At most 10 per-key errors are logged, after the wrapped exception's own log
                    // entry.
                    var errorsCount = Math.Min(_maxErrorsToLog, e.Response.DeleteErrors.Count);
                    for (var errorIndex = 0; errorIndex < errorsCount; errorIndex++)
                    {
                        var deleteError = e.Response.DeleteErrors[errorIndex];
                        _logger.Error("Error deleting " + deleteError.Key + "; Code: " + deleteError.Code + "; Message: " + deleteError.Message);
                    }
                    throw exceptionToThrow;
                }
                catch (AmazonS3Exception e)
                {
                    throw LogIssueAndWrapException(e, e.Message + "; ID2: " + e.AmazonId2);
                }
            }
        }

        /// <summary>
        /// Lists only the workspace's top-level keys that begin with "workspace_". The result is
        /// true when one of them ends in ".vws~". When nothing matches the prefix at all,
        /// FileNotFoundException is thrown, even if the workspace holds other objects.
        /// </summary>
        public bool HasAutoSave(string workspaceName)
        {
            if (String.IsNullOrEmpty(workspaceName))
            {
                throw new ArgumentException("workspaceName");
            }

            var listObjectsRequest = new ListObjectsV2Request
            {
                BucketName = _bucketName,
                MaxKeys = _keysPerRequest,
                Prefix = _versionPrefix + workspaceName + _delimiter + @"workspace_",
                Delimiter = _delimiter
            };
        
            var objectKeys = FetchKeys(listObjectsRequest);

            var hasObjectsListed = false;

            foreach (var key in objectKeys)
            {
                hasObjectsListed = true;
                if (key.EndsWith(".vws~"))
                {
                    // Returning here stops the enumeration, so later pages are never requested.
                    return true;
                }
            }

            if (!hasObjectsListed)
            {
                throw new FileNotFoundException(workspaceName);
            }

            return false;
        }

		/// <summary>
		/// Both names must be non-empty, the source must hold objects and the target must hold
		/// none. On success the source is removed, so this works as a rename.
		/// </summary>
		public void CutWorkspace(string workspaceID, string copiedWorkspaceID)
		{
            if (String.IsNullOrEmpty(workspaceID) || String.IsNullOrEmpty(copiedWorkspaceID))
		    {
		        throw new ArgumentException(Resources.Error_EmptyString);
		    }

            var workspaceS3Objects = ListAllObjectsInWorkspace(workspaceID).ToList();

		    if (workspaceS3Objects.Count == 0)
		    {
		        throw new FileNotFoundException(string.Format(Resources.Error_WorkspaceDoesNotExist, workspaceID));
		    }

		    if (ListAllObjectsInWorkspace(copiedWorkspaceID).Any())
		    {
		        throw new InvalidOperationException(string.Format(Resources.Error_WorkspaceAlreadyExist, copiedWorkspaceID));
		    }

            // With version "v1/" and workspace "ws1", key "v1/ws1/a/b.vws" gives prefix "v1/" and
            // remainder "/a/b.vws". The key is rewritten to "v1/ws2/a/b.vws" for target "ws2".
            // Escaping makes names match literally.
            var replacerRegex = new Regex("(?<prefix>" + Regex.Escape(_versionPrefix) + ")(" + Regex.Escape(workspaceID) + ")(?<remainder>" + Regex.Escape(_delimiter) + ".*)", RegexOptions.Compiled);
            
            var copyRequestTasks = new List<Task>();
		    foreach (var objectKey in workspaceS3Objects)
		    {
		        var copyRequest = new CopyObjectRequest
		        {
		            SourceBucket = _bucketName,
		            SourceKey = objectKey,
                    DestinationBucket = _bucketName,
                    DestinationKey = replacerRegex.Replace(objectKey, "${prefix}" + copiedWorkspaceID + "${remainder}")
                };

		        // Every copy is started at once, one task per object, with no limit on how many
		        // run together.
		        copyRequestTasks.Add(_s3ClientManager.GetClient(_bucketName).CopyObjectAsync(copyRequest));
            }

            try
		    {
                // Waits for every copy and throws AggregateException if any copy faulted.
                Task.WaitAll(copyRequestTasks.ToArray());
		    }
		    catch (AggregateException e)
		    {
		        var exceptionToThrow = LogIssueAndWrapException(e, "One or more files couldn't be copied when renaming " + workspaceID + " to " + copiedWorkspaceID);
                var errorsCount = Math.Min(_maxErrorsToLog, e.InnerExceptions.Count);
                for (var errorIndex = 0; errorIndex < errorsCount; errorIndex++)
                {
                    var innerException = e.InnerExceptions[errorIndex];
                    _logger.Error("Error copying a file when renaming a workspace; Message: " + innerException.Message);
                }
		        // Fewer failures than copies means some copies landed, so the partial target is
		        // removed. If every copy failed there is nothing to remove, and DeleteWorkspace
		        // would throw FileNotFoundException. The source stays intact either way.
		        if (e.InnerExceptions.Count < copyRequestTasks.Count)
		        {
		            DeleteWorkspace(copiedWorkspaceID);
		        }
		        throw exceptionToThrow;
            }
            DeleteWorkspace(workspaceID); // Since rename excuses the workspace we are renaming delete the copied-from workspace.
        }
        
        /// <summary>
        /// A lazy iterator: each page is fetched only when enumeration reaches it. It yields object
        /// keys first and then common prefixes. The continuation token is written back into the
        /// caller's request, so each returned sequence is enumerated only once by its callers.
        /// </summary>
        protected IEnumerable<string> FetchKeys(ListObjectsV2Request listObjectsRequest)
        {
            ListObjectsV2Response listObjectsResponse;
            do
            {
                try
                {
                    listObjectsResponse = _s3ClientManager.GetClient(_bucketName).ListObjectsV2Async(listObjectsRequest).GetAwaiter().GetResult();
                }
                catch (AmazonS3Exception e)
                {   // Throw an IOException since ITrainingWorkspaceManager's methods don't usually declare AmazonS3Exception as a throw.
                    throw LogIssueAndWrapException(e, e.Message + "; ID2: " + e.AmazonId2);
                }

                foreach (var s3Object in listObjectsResponse.S3Objects.Select(s3Object => s3Object.Key))
                {
                    yield return s3Object;
                }

                foreach (var folders in listObjectsResponse.CommonPrefixes)
                {
                    yield return folders;
                }
                
                // The loop carries the token into the next request and stops once a page is not
                // truncated.
                listObjectsRequest.ContinuationToken = listObjectsResponse.NextContinuationToken;
            } while (listObjectsResponse.IsTruncated);
        }

        /// <summary>
        /// Without a delimiter, S3 returns every key at any depth under the workspace prefix.
        /// </summary>
        private IEnumerable<string> ListAllObjectsInWorkspace(string workspaceName)
        {
            var listObjectsRequest = new ListObjectsV2Request
            {
                BucketName = _bucketName,
                MaxKeys = _keysPerRequest,
                Prefix = _versionPrefix + workspaceName + _delimiter
            };

            return FetchKeys(listObjectsRequest);
        }

        /// <summary>
        /// The GUID ties the detailed log entry to the generic message the caller sees. The
        /// exception is returned rather than thrown, so callers can log more before throwing it, as
        /// DeleteWorkspace does.
        /// </summary>
        private IOException LogIssueAndWrapException(Exception s3ExceptionToWrap, string issueMessageToLog)
        {
            var uniqueGuid = Guid.NewGuid();
            _logger.Error(s3ExceptionToWrap, string.Format("Error {0}: {1}", uniqueGuid, issueMessageToLog));
            return new IOException(string.Format(Resources.AnIssueWasEncounteredWhileHandlingYourRequest, uniqueGuid));
        }

        private static readonly ILogger _logger = RalteFenLogManager.GetLogger(typeof(S3WorkspaceManager));
        protected static readonly string _delimiter = "/";
        /// <summary>
        /// Used both as the ListObjectsV2 page size and as the batch size for deletes.
        /// </summary>
        protected static readonly int _keysPerRequest = 1000;
        private readonly IS3ClientManager _s3ClientManager;
        protected readonly string _bucketName;
        protected readonly string _versionPrefix;
        /// <summary>
        /// Caps how many individual errors are logged for one failed delete batch or rename.
        /// </summary>
        private static readonly int _maxErrorsToLog = 10;
	}
}
