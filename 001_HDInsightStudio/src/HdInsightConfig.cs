/*
 * Holds the cluster, storage and certificate settings for an HDInsight connection. The constructor
 * loads them from application settings and Save writes them back. Setup turns these values into
 * two clients: a job submission client, authenticated by a certificate from the local store, and a
 * WebHDFS client over blob storage. The connect command runs Setup, opens the studio view, closes
 * this view and only then saves, so settings are persisted only after Setup returns without
 * throwing. Job view models read both clients from the shared Instance.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Microsoft.Hadoop.Client;
using Microsoft.Hadoop.WebHDFS;
using System.Net.Http;
using Microsoft.Hadoop.WebHDFS.Adapters;
using Microsoft.WindowsAzure.Management.HDInsight;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Hadoop.Client.Authentication;
using Microsoft.Hadoop.WebClient.WebHCatClient;
using ViewMaker;
using ViewMaker.Core;
using System.Windows.Input;

namespace HDInsightStudio
{
    [View(typeof(HdInsightConfigView))]
    public class HdInsightConfig : ViewModelBase
    {
        public string ClusterName { get; set; }
        public string AsvAccount { get; set; }
        public string AsvKey { get; set; }
        public string AsvContainer { get; set; }
        public string HadoopUser { get; set; }
        public string SubscriptionID { get; set; }
        public string CertFriendlyName { get; set; }
        public IJobSubmissionClient JobClient { get; set; }
        public WebHDFSClient HdfsClient { get; set; }

        public HdInsightConfig()
        {
            ClusterName = Properties.Settings.Default.HDInsightClusterName;
            AsvAccount = Properties.Settings.Default.AsvAccount;
            AsvKey = Properties.Settings.Default.AsvKey;
            AsvContainer = Properties.Settings.Default.AsvContainer;
            HadoopUser = Properties.Settings.Default.HadoopUser;
            SubscriptionID = Properties.Settings.Default.SubscriptionID;
            CertFriendlyName = Properties.Settings.Default.CertFriendlyName;
        }

        /// <summary>
        /// Shared object that JobViewModelBase reads its clients from; JobClient and HdfsClient
        /// stay null on it until Setup has run on this same object.
        /// </summary>
        public static readonly HdInsightConfig Instance = new HdInsightConfig();

        public ICommand ConnectCommand
        {
            get
            {
                // If Setup throws, none of the later steps run, so no view opens and the settings
                // are not saved.
                return CreateCommand(() =>
                {
                    Setup();
                    var view = ViewMaker.ViewUtil.BuildView(new HdfsStudio(), true);
                    view.Show();
                    ExecuteViewCommand(ViewCommands.Close);
                    Save();
                });
            }
        }

        public void Save()
        {
            Properties.Settings.Default.HDInsightClusterName = this.ClusterName;
            Properties.Settings.Default.AsvAccount = this.AsvAccount;
            Properties.Settings.Default.AsvKey = this.AsvKey;
            Properties.Settings.Default.AsvContainer = this.AsvContainer;
            Properties.Settings.Default.HadoopUser = this.HadoopUser;
            Properties.Settings.Default.SubscriptionID = this.SubscriptionID;
            Properties.Settings.Default.CertFriendlyName = this.CertFriendlyName;
            Properties.Settings.Default.Save();
        }

        public void Setup()
        {
            // The parameterless constructor opens the current user's personal certificate store.
            // First throws when no certificate's friendly name equals CertFriendlyName, and new
            // Guid throws when SubscriptionID is not in GUID format.
            X509Store store = new X509Store();
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2 cert = store.Certificates.Cast<X509Certificate2>().First(item => item.FriendlyName == CertFriendlyName);
            JobSubmissionCertificateCredential credential = new JobSubmissionCertificateCredential(new Guid(SubscriptionID), cert, ClusterName);
            JobClient = JobSubmissionClientFactory.Connect(credential);


            var storage = new BlobStorageAdapter(AsvAccount, AsvKey, AsvContainer, true);
            HdfsClient = new WebHDFSClient(HadoopUser, storage);
        }

        public ICommand CloseCommand
        {
            get
            {
                return CreateViewCommand(ViewCommands.Close);
            }
        }
    }
}
