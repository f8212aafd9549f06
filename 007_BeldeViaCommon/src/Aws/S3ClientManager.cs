using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;

using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace BeldeVia.Common.Aws {
using Exception = System.Exception;

/// <inheritdoc />
public class S3ClientManager : IS3ClientManager {
    internal string _endpointUrl;
    /// <summary>
    /// Guards _clients; every public method that reads or adds clients locks on it.
    /// </summary>
    object _mut = new object();
    internal IAmazonS3 _bucketLocationClient = new AmazonS3Client(RegionEndpoint.EUWest1);
    internal Dictionary<string, IAmazonS3> _clients = new Dictionary<string, IAmazonS3>();

    /// <inheritdoc />
    public S3ClientManager(
    IAmazonS3 bucketLocationClient = null,
    string endpointUrl = null
    ) {
        _endpointUrl = endpointUrl;
        if (bucketLocationClient != null) {
            _bucketLocationClient = bucketLocationClient;
        }

        // An explicit endpoint wins. Otherwise RALTEFEN_OVERRIDE_S3_ENDPOINT is read, and null
        // keeps normal region lookup.
        if (string.IsNullOrEmpty(_endpointUrl)) {
            _endpointUrl = Environment.GetEnvironmentVariable(@"RALTEFEN_OVERRIDE_S3_ENDPOINT");
        }
    }

    public IAmazonS3 GetClient(string bucketName) {
        // The lock is held across the region lookup's network call, so first requests for
        // different buckets run one after another.
        lock (_mut) return _getClient(bucketName);
    }

    public static bool IsS3Path(string path) {
        var pathMap = _ParsePath(path);
        return pathMap != null;
    }

    public static Dictionary<string, string> _ParsePath(string path) {
        if (path == null) return null;
        var result = new Dictionary<string, string>();
        var regex = new Regex(@"^s3://(?<bucket>[^/;]*)(?<prefix>(.*/)([^/;]+$)?)");
        var matches = regex.Matches(path);
        // The ^ anchor allows at most one match, so this check only tests whether the path matched
        // at all.
        if (matches == null || matches.Count != 1) return null;
        try {
            result.Add("bucket", matches[0].Groups["bucket"].Value);
            result.Add("prefix", matches[0].Groups["prefix"].Value);
        } catch (Exception) {
            return null;
        }

        return result;
    }

    public static string GetBucketNameFromPath(string path) {
        var pathMap = _ParsePath(path);
        if (pathMap == null) throw new ArgumentException("wrong s3 path format");
        return pathMap["bucket"];
    }

    public static string GetPrefixFromPath(string path) {
        var pathMap = _ParsePath(path);
        if (pathMap == null) throw new ArgumentException("wrong s3 path format");
        // Drops one leading slash: "/a/b.txt" becomes "a/b.txt", and "/" becomes "".
        return pathMap["prefix"].StartsWith("/") ? pathMap["prefix"].Substring(1) : pathMap["prefix"];
    }

    public IAmazonS3 GetClientFromPath(string path) {
        lock (_mut) return _getClient(GetBucketNameFromPath(path));
    }

    public IAmazonS3 AddClient(string bucketName, AmazonS3Config config) {
        lock (_mut) return _addClient(bucketName, config);
    }

    public IAmazonS3 AddClient(string bucketName) {
        lock (_mut) return _addClient(bucketName, new AmazonS3Config { RegionEndpoint = GetBucketRegion(bucketName) });
    }

    public RegionEndpoint GetBucketRegion(string bucketName) {
        // The lookup runs only without an override endpoint; otherwise the region is fixed, and
        // _addClient sets it again anyway.
        if (string.IsNullOrEmpty(_endpointUrl)) {
            var req = new GetBucketLocationRequest { BucketName = bucketName };
            CancellationToken token = default(CancellationToken);
            var task = _bucketLocationClient.GetBucketLocationAsync(req, token);
            RegionEndpoint endpoint = RegionEndpoint.USEast1;
            // Blocks on the async call; a failed request surfaces as the S3 exception itself (not
            // an AggregateException). S3 reports us-east-1 buckets with an empty location, hence the
            // USEast1 fallback.
            S3Region location = task.GetAwaiter().GetResult().Location;
            if (location.Value != null && location.Value != "") endpoint = RegionEndpoint.GetBySystemName(location.Value);
            return endpoint;
        } else return RegionEndpoint.USEast1;
    }

    private IAmazonS3 _getClient(string bucketName) {
        // On a cache hit the client is returned without any network call.
        if (_clients.ContainsKey(bucketName)) return _clients[bucketName];
        var bucketRegion = GetBucketRegion(bucketName);
        var config = new AmazonS3Config { RegionEndpoint = bucketRegion };
        return _addClient(bucketName, config);
    }

    protected IAmazonS3 _addClient(string bucketName, AmazonS3Config config) {
        if (_endpointUrl != null) {
            config.RegionEndpoint = RegionEndpoint.USEast1;
            // With the override, the bucket name goes in the URL path rather than the host name.
            config.ServiceURL = "http://" + _endpointUrl;
            config.ForcePathStyle = true;
        }

        // Dictionary.Add throws on a duplicate bucket name, so calling AddClient for a cached
        // bucket fails.
        _clients.Add(bucketName, new AmazonS3Client(config));
        return _clients[bucketName];
    }
}
}
