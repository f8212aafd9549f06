/*
 * Declares how Amazon S3 clients are registered and looked up by bucket name or storage path, and
 * how a bucket's region is found.
 */
using Amazon;
using Amazon.S3;

namespace BeldeVia.Common.Aws
{
    public interface IS3ClientManager
    {
        IAmazonS3 AddClient(string bucketName, AmazonS3Config config);
        IAmazonS3 AddClient(string bucketName);
        RegionEndpoint GetBucketRegion(string bucketName);
        IAmazonS3 GetClient(string bucketName);
        IAmazonS3 GetClientFromPath(string path);
    }
}
