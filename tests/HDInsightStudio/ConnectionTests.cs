/*
 * Checks that HdInsightConfig.Save keeps all seven connection fields, so that a new
 * HdInsightConfig reads them back.
 */
using System;
using HDInsightStudio;
using Xunit;

namespace Tests.HDInsightStudio
{
    public class ConnectionTests
    {
        [Fact]
        public void ConnectionSettingsAreKeptForTheNextStart()
        {
            // A random cluster name makes sure the value read back comes from this save and not
            // from an earlier run.
            var cluster = "cluster" + Guid.NewGuid().ToString("N");
            var config = new HdInsightConfig()
            {
                ClusterName = cluster,
                AsvAccount = "account",
                AsvKey = "key",
                AsvContainer = "container",
                HadoopUser = "hadoop",
                SubscriptionID = Guid.Empty.ToString(),
                CertFriendlyName = "studio",
            };
            config.Save();

            // A new instance is read, so the values must come through Save and not from the same
            // object.
            var next = new HdInsightConfig();
            Assert.Equal(new[] { cluster, "account", "key", "container", "hadoop", Guid.Empty.ToString(), "studio" },
                new[] { next.ClusterName, next.AsvAccount, next.AsvKey, next.AsvContainer, next.HadoopUser, next.SubscriptionID, next.CertFriendlyName });
        }
    }
}
