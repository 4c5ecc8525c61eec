using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using StructureMap;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit;
using TELTATRO.CloudServer;
using TELTATRO.Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// The cloud stand-in hosted in-process on a free port with two users, and hosts wired the way
    /// the example program wires the kit. Git's global settings go to a folder of its own.
    /// </summary>
    public sealed class CloudFixture : IDisposable
    {
        public const string BlobEndpoint = "http://127.0.0.1:10000/devstoreaccount1";

        public CloudFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "cloudkit-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "home"));
            Environment.SetEnvironmentVariable("HOME", Path.Combine(Folder, "home"));
            Server = new CloudApiServer(Path.Combine(Folder, "server"), BlobEndpoint);
            Alice = Server.AddUser("alice", "secret");
            Bob = Server.AddUser("bob", "secret");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server.Start(port);
            ApiUrl = $"http://127.0.0.1:{port}";
        }

        public string Folder { get; }

        public CloudApiServer Server { get; }

        public CloudUser Alice { get; }

        public CloudUser Bob { get; }

        public string ApiUrl { get; }

        public IContainer Container { get; private set; }

        /// <summary>
        /// Wires a new host and returns its "Console" provider, initialized on the stand-in; the
        /// login dialog reads its answers from dialogInput.
        /// </summary>
        public MadCloudController Connect(string dialogInput = "")
        {
            Container = Program.Wire(ApiUrl, new StringReader(dialogInput), TextWriter.Null);
            var controller = (MadCloudController)Container.GetInstance<IMadCloudProvider>("Console");
            controller.Initialize(ApiUrl);
            return controller;
        }

        /// <summary>
        /// A new host signed in as the given user (a stored session of another user is signed out
        /// first).
        /// </summary>
        public MadCloudController SignIn(string user)
        {
            var controller = Connect();
            if (controller.IsLoggedIn && controller.GetCurrentUserModel().UserName != user)
            {
                controller.LogoutAsync().Wait();
            }

            if (!controller.IsLoggedIn)
            {
                Assert.True(controller.LoginAsync(user, "secret").Result.Item1);
            }

            return controller;
        }

        /// <summary>
        /// A new folder under the fixture's own.
        /// </summary>
        public string NewFolder(string name)
        {
            var path = Path.Combine(Folder, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(path);
            return path;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
