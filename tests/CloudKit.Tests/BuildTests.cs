/*
 * Exercises the build calls of the client that the fixture's container resolves, against the
 * in-process server the fixture hosts. Targets and target groups are seeded directly on that
 * server before builds are started through the client. The first test takes one project's builds
 * through starting, listing, the keep flag, assets, publishing and deletion. The second swaps in
 * an HTTP client factory whose handler strips the Succeeded field from replies to build starts,
 * and shows that such starts report false while their builds still exist on the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Domain.Builds;
using TELTATRO.Example;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Builds through MadCloudClient as the registry makes it.
    /// </summary>
    public class BuildTests : IClassFixture<CloudFixture>
    {
        /// <summary>
        /// One fixture instance serves every test of this class, so projects and builds from one
        /// test stay on the server for the next; each test works only on its own project and target
        /// ids.
        /// </summary>
        private readonly CloudFixture mCloud;

        public BuildTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        [Fact]
        public async Task BuildsAreStartedListedUpdatedPublishedAndDeleted()
        {
            mCloud.SignIn("alice");
            // Resolved after SignIn because SignIn replaces the fixture's Container with a newly
            // wired one.
            var client = (MadCloudClient)mCloud.Container.GetInstance<IMadCloudClient>();
            var project = await client.CreateProject("Builds", null, mCloud.Alice.LicenseId);
            mCloud.Server.AddTarget(7001, project.Id);
            // Group 7002 holds targets 7003 and 7004; the listing below shows one build per member
            // and none for the group itself.
            mCloud.Server.AddTargetGroup(7002, project.Id, 7003, 7004);

            Assert.True(await client.StartBuild(7001));
            Assert.True(await client.StartBatchBuild(7002));
            // A single start accepts only a target id and a batch start only a group id, so both
            // the unknown id 7999 and target 7001 passed as a group give false.
            Assert.False(await client.StartBuild(7999));
            Assert.False(await client.StartBatchBuild(7001));

            var builds = await client.GetBuildsByProject(project.Id);
            // Three builds: 7001 from the single start plus 7003 and 7004 from the batch. Ids are
            // sorted because the listing order is not part of the contract checked here.
            Assert.Equal(new[] { 7001, 7003, 7004 }, builds.Items.Select(b => b.OutputTarget.Id).OrderBy(id => id));
            Assert.Null(builds.NextPageLink);
            // GetBuilds spans every project on the server, so it is filtered to this project's
            // builds.
            Assert.Equal(3, (await client.GetBuilds()).Items.Count(b => b.ProjectId == project.Id));

            var build = await client.GetBuild(builds.Items[0].Id);
            build.IsKept = true;
            build.SetKeepByUserId = mCloud.Alice.Id;
            var updated = await client.UpdateBuild(build.Id, build);
            Assert.True(updated.IsKept);
            // Read back with a fresh GetBuild so the check covers what the server stored, not just
            // the returned copy.
            Assert.Equal(mCloud.Alice.Id, (await client.GetBuild(build.Id)).SetKeepByUserId);

            Assert.Equal(build.Id, (await client.AddBuildAssets(build.Id, new List<BuildAsset> { new BuildAsset { FileName = "index.htm", SizeInBytes = 12 } })).Id);
            // Checked on the server's own build model, since AddBuildAssets only returns the
            // build.
            Assert.Equal("index.htm", (string)mCloud.Server.GetBuildModel(build.Id)["Assets"][0]["FileName"]);
            // Publishing makes the build the project's default and records the signed-in user,
            // alice, as the one who set it.
            var published = await client.PublishBuild(build.Id, project.Id);
            Assert.True(published.IsDefault);
            Assert.Equal(mCloud.Alice.Id, published.SetAsDefaultByUserId);

            var other = builds.Items[1].Id;
            Assert.True(await client.DeleteBuild(other));
            Assert.Null(await client.GetBuild(other));
            // A second delete of the same build reports false, and GetBuild returns null for it
            // instead of throwing.
            Assert.False(await client.DeleteBuild(other));
            Assert.Equal(2, (await client.GetBuildsByProject(project.Id)).Items.Length);
        }

        [Fact]
        public async Task AStartReplyWithoutSucceededCountsAsNotStarted()
        {
            mCloud.SignIn("alice");
            // Wires a container of its own so the factory override applies before the client is
            // first resolved; the fixture's Container keeps what SignIn set.
            var container = Program.Wire(mCloud.ApiUrl, new StringReader(""), TextWriter.Null);
            container.Configure(c => c.For<IHttpClientFactory>().Use(new NoSucceededFactory()));
            var client = (MadCloudClient)container.GetInstance<IMadCloudClient>();
            // Initialized here because nothing else on this container initializes the client.
            client.Initialize(mCloud.ApiUrl);
            var project = await client.CreateProject("Unconfirmed", null, mCloud.Alice.LicenseId);
            mCloud.Server.AddTarget(7101, project.Id);
            mCloud.Server.AddTargetGroup(7102, project.Id);

            Assert.False(await client.StartBuild(7101));
            Assert.False(await client.StartBatchBuild(7102));
            // Although both starts reported false, the server still made one build per target,
            // which shows the result comes only from the Succeeded field.
            Assert.Equal(2, (await client.GetBuildsByProject(project.Id)).Items.Length);
        }

        /// <summary>
        /// Clients whose replies to build starts lose their Succeeded field.
        /// </summary>
        private sealed class NoSucceededFactory : IHttpClientFactory
        {
            /// <summary>
            /// Each call builds a new client around the rewriting handler; GetClient caches
            /// nothing.
            /// </summary>
            public HttpClient CreateClient(string url) => new HttpClient(new Handler()) { BaseAddress = new Uri(url) };

            public HttpClient GetClient(string url) => CreateClient(url);

            private sealed class Handler : DelegatingHandler
            {
                /// <summary>
                /// Wraps a plain HttpClientHandler, so requests still reach the real server and
                /// only the replies are altered.
                /// </summary>
                public Handler() : base(new HttpClientHandler())
                {
                }

                protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
                {
                    var response = await base.SendAsync(request, token);
                    // Only replies under /api/Builds/Target are rewritten. Both start calls in the
                    // test come back without Succeeded, so both go under that prefix.
                    if (request.RequestUri.AbsolutePath.StartsWith("/api/Builds/Target"))
                    {
                        // Parse requires the reply to be a JSON object. The status code is kept,
                        // and the new StringContent carries the body without the field.
                        var body = JObject.Parse(await response.Content.ReadAsStringAsync());
                        body.Remove("Succeeded");
                        response.Content = new StringContent(body.ToString());
                    }

                    return response;
                }
            }
        }
    }
}
