// Stand-in for the job submission client of the Microsoft .NET SDK for Hadoop / HDInsight. The cluster is not
// rebuilt: each job is completed at once, and its StatusFolder gets a stdout and a stderr telling what it was given.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Hadoop.Client.Authentication;
using Microsoft.Hadoop.WebHDFS;

namespace Microsoft.Hadoop.Client.Authentication
{
    public class JobSubmissionCertificateCredential
    {
        public JobSubmissionCertificateCredential(Guid subscriptionId, X509Certificate2 certificate, string clusterName)
        {
            SubscriptionId = subscriptionId;
            Certificate = certificate;
            ClusterName = clusterName;
        }

        public Guid SubscriptionId { get; private set; }
        public X509Certificate2 Certificate { get; private set; }
        public string ClusterName { get; private set; }
    }
}

namespace Microsoft.WindowsAzure.Management.HDInsight
{
    public static class JobSubmissionClientFactory
    {
        public static Microsoft.Hadoop.Client.IJobSubmissionClient Connect(JobSubmissionCertificateCredential credential)
        {
            // The SDK's factory connects to the cluster using the subscription and certificate.
            // This stub ignores both and uses only the cluster name to label job ids.
            return new Microsoft.Hadoop.Client.LocalJobSubmissionClient(credential.ClusterName);
        }
    }
}

namespace Microsoft.Hadoop.Client
{
    public enum JobStatusCode { Completed, Failed }

    public class JobCreationResults
    {
        public string JobId { get; set; }
    }

    public class JobDetails
    {
        public string JobId { get; set; }
        public JobStatusCode StatusCode { get; set; }
    }

    public abstract class JobCreateParameters
    {
        protected JobCreateParameters()
        {
            Arguments = new List<string>();
            Defines = new Dictionary<string, string>();
            Files = new List<string>();
        }

        public string JobName { get; set; }
        public string StatusFolder { get; set; }
        public ICollection<string> Arguments { get; private set; }
        public IDictionary<string, string> Defines { get; private set; }
        public ICollection<string> Files { get; private set; }
    }

    public class MapReduceJobCreateParameters : JobCreateParameters
    {
        public string JarFile { get; set; }
        public string ClassName { get; set; }
    }

    public class StreamingMapReduceJobCreateParameters : JobCreateParameters
    {
        public string Input { get; set; }
        public string Output { get; set; }
        public string Mapper { get; set; }
        public string Combiner { get; set; }
        public string Reducer { get; set; }
    }

    public class HiveJobCreateParameters : JobCreateParameters
    {
        public string Query { get; set; }
    }

    public class SqoopJobCreateParameters : JobCreateParameters
    {
        public string Command { get; set; }
    }

    public interface IJobSubmissionClient
    {
        JobCreationResults CreateMapReduceJob(MapReduceJobCreateParameters parameters);
        JobCreationResults CreateStreamingJob(StreamingMapReduceJobCreateParameters parameters);
        Task<JobCreationResults> CreateHiveJobAsync(HiveJobCreateParameters parameters);
        Task<JobCreationResults> CreateSqoopJobAsync(SqoopJobCreateParameters parameters);
        JobDetails GetJob(string jobId);
    }

    class LocalJobSubmissionClient : IJobSubmissionClient
    {
        static int lastJob;
        readonly ConcurrentDictionary<string, JobDetails> jobs = new ConcurrentDictionary<string, JobDetails>();
        readonly string cluster;

        public LocalJobSubmissionClient(string cluster)
        {
            this.cluster = cluster;
        }

        public JobCreationResults CreateMapReduceJob(MapReduceJobCreateParameters parameters)
        {
            return Complete("MapReduce", parameters, "jar: " + parameters.JarFile, "class: " + parameters.ClassName);
        }

        public JobCreationResults CreateStreamingJob(StreamingMapReduceJobCreateParameters parameters)
        {
            return Complete("Streaming MapReduce", parameters, "input: " + parameters.Input, "output: " + parameters.Output,
                "mapper: " + parameters.Mapper, "combiner: " + parameters.Combiner, "reducer: " + parameters.Reducer);
        }

        public Task<JobCreationResults> CreateHiveJobAsync(HiveJobCreateParameters parameters)
        {
            return Task.FromResult(Complete("Hive", parameters, "query: " + parameters.Query));
        }

        public Task<JobCreationResults> CreateSqoopJobAsync(SqoopJobCreateParameters parameters)
        {
            return Task.FromResult(Complete("Sqoop", parameters, "command: " + parameters.Command));
        }

        public JobDetails GetJob(string jobId)
        {
            return jobs[jobId];
        }

        /// <summary>
        /// In the SDK, a submitted job runs on the cluster and only finishes later. Here, every job
        /// is marked Completed before this returns. Its StatusFolder gets a stdout listing what the
        /// job was given, and a stderr that adds the submitted and completed lines. Ids count up
        /// from 0001, shared by all clients in the process.
        /// </summary>
        JobCreationResults Complete(string kind, JobCreateParameters parameters, params string[] details)
        {
            var id = "job_" + cluster + "_" + Interlocked.Increment(ref lastJob).ToString("0000");
            var given = details
                .Concat(parameters.Arguments.Select(x => "argument: " + x))
                .Concat(parameters.Defines.Select(x => "define: " + x.Key + "=" + x.Value))
                .Concat(parameters.Files.Select(x => "file: " + x));
            var stdout = string.Join("\n", given) + "\n";
            LocalFileSystem.Write(parameters.StatusFolder + "/stdout", stdout);
            LocalFileSystem.Write(parameters.StatusFolder + "/stderr",
                kind + " job " + id + " (" + parameters.JobName + ") submitted\n" + stdout + "Job " + id + " completed.\n");
            jobs[id] = new JobDetails() { JobId = id, StatusCode = JobStatusCode.Completed };
            return new JobCreationResults() { JobId = id };
        }
    }
}

namespace Microsoft.Hadoop.WebClient.WebHCatClient
{
    public class MapReduceResult
    {
    }
}

namespace System
{
    public static class HadoopTaskExtensions
    {
        /// <summary>Waits for the task and answers its result (an AggregateException when it failed).</summary>
        public static T WaitForResult<T>(this Task<T> task)
        {
            return task.Result;
        }
    }
}
