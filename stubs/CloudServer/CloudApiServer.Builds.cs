// A stand-in for the cloud REST API (server), not the real service: builds, and publishing
// through a SAS token for a build's blob container in the Azurite emulator.
namespace TELTATRO.CloudServer
{
    using Microsoft.WindowsAzure.Storage.Blob;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Globalization;
    using System.Linq;

    public partial class CloudApiServer
    {
        private static readonly string[] PublishResults = { "Success", "Failed", "Canceled", "Aborted" };

        private Reply Builds(Call c) => BuildList(mBuilds.Values);

        private Reply ProjectBuilds(Call c) => BuildList(mBuilds.Values.Where(b => b.ProjectId == c.Int("id")));

        private Reply GetBuild(Call c)
        {
            var b = FindBuild(c.Int("id"));
            return b == null ? NotFound("Build") : Json(b.Model);
        }

        private Reply StartBuild(Call c)
        {
            if (!mTargets.TryGetValue(c.Int("id"), out var projectId) || !mProjects.ContainsKey(projectId))
            {
                return NotFound("Output target");
            }

            NewBuild(projectId, c.Int("id"), c.User);
            return Done();
        }

        /// <summary>
        /// One build per target of the group, or one for the group when it lists no targets.
        /// </summary>
        private Reply StartBatchBuild(Call c)
        {
            if (!mGroups.TryGetValue(c.Int("id"), out var targets) || !mProjects.ContainsKey(mGroupProjects[c.Int("id")]))
            {
                return NotFound("Target group");
            }

            foreach (var target in targets.Length > 0 ? targets.Select(t => (int?)t) : new int?[] { null })
            {
                NewBuild(mGroupProjects[c.Int("id")], target, c.User).Model["OutputTargetGroupId"] = c.Int("id");
            }

            return Done();
        }

        /// <summary>
        /// Takes what the BuildModel sent sets; the id, project and stored size stay.
        /// </summary>
        private Reply UpdateBuild(Call c)
        {
            var b = FindBuild(c.Int("id"));
            if (b == null)
            {
                return NotFound("Build");
            }

            b.Model.Merge(JObject.Parse(c.Body));
            b.Model["Id"] = b.Id;
            b.Model["ProjectId"] = b.ProjectId;
            b.Model["AzureStorageSize"] = b.Bytes;
            return Json(b.Model);
        }

        private Reply AddBuildAssets(Call c)
        {
            var b = FindBuild(c.Int("id"));
            if (b == null)
            {
                return NotFound("Build");
            }

            var assets = b.Model["Assets"] as JArray ?? new JArray();
            foreach (var asset in JArray.Parse(c.Body).OfType<JObject>())
            {
                asset["Id"] = NextId();
                asset["BuildId"] = b.Id;
                assets.Add(asset);
            }

            b.Model["Assets"] = assets;
            return Json(b.Model);
        }

        /// <summary>
        /// Makes the build the project's published one.
        /// </summary>
        private Reply PublishBuild(Call c)
        {
            var b = FindBuild(c.Int("id"));
            if (b == null)
            {
                return NotFound("Build");
            }

            if (b.ProjectId != int.Parse(c.Query["projectId"] ?? ""))
            {
                return Error(400, "The build is not of that project.");
            }

            foreach (var other in mBuilds.Values.Where(x => x.ProjectId == b.ProjectId))
            {
                other.Model["IsDefault"] = false;
            }

            b.Model["IsDefault"] = true;
            b.Model["SetAsDefaultOn"] = DateTime.UtcNow;
            b.Model["SetAsDefaultByUserId"] = c.User.Id;
            return Json(b.Model);
        }

        private Reply DeleteBuild(Call c)
        {
            var b = FindBuild(c.Int("id"));
            if (b == null)
            {
                return NotFound("Build");
            }

            if (b.Container != null)
            {
                mBlobs.GetContainerReference(b.Container).DeleteIfExists();
            }

            mBuilds.Remove(b.Id);
            return Done();
        }

        /// <summary>
        /// A target comes with its type loaded (the kit reads it); the stand-in keeps no target
        /// types, so every target answers as HTML.
        /// </summary>
        private Build NewBuild(int projectId, int? targetId, CloudUser user)
        {
            var b = new Build { Id = NextId(), ProjectId = projectId };
            b.Model = JObject.FromObject(new
            {
                b.Id, ProjectId = projectId, OutputTarget = targetId == null ? null : new { Id = targetId, OutputTargetType = new { OutputType = "HTML" } }, IsDefault = false,
                AzureStorageSize = 0L, CreatedOn = DateTime.UtcNow, CreatedByUserId = user.Id
            });
            mBuilds[b.Id] = b;
            return b;
        }

        private Build FindBuild(int id) => mBuilds.TryGetValue(id, out var b) ? b : null;

        private static Reply BuildList(System.Collections.Generic.IEnumerable<Build> builds)
        {
            var items = builds.Select(b => b.Model).ToList();
            return Json(new { Items = items, NextPageLink = (string)null, Count = items.Count });
        }

        /// <summary>
        /// Makes (or reuses, with buildId) a build and its blob container, named anew since the
        /// emulator outlives the stand-in, and answers a container SAS for two hours.
        /// </summary>
        private Reply SasToken(Call c)
        {
            var p = FindProject(c);
            if (p == null)
            {
                return NotFound("Project");
            }

            Build b;
            if (c.Query["buildId"] != null)
            {
                b = FindBuild(int.Parse(c.Query["buildId"]));
                if (b == null || b.ProjectId != p.Id)
                {
                    return NotFound("Build");
                }
            }
            else
            {
                b = NewBuild(p.Id, null, c.User);
            }

            var container = mBlobs.GetContainerReference(b.Container ?? (b.Container = $"build-{b.Id}-{Guid.NewGuid():N}"));
            container.CreateIfNotExists();
            var sas = container.GetSharedAccessSignature(new SharedAccessBlobPolicy
            {
                Permissions = SharedAccessBlobPermissions.Write | SharedAccessBlobPermissions.Create | SharedAccessBlobPermissions.Add
                    | SharedAccessBlobPermissions.List | SharedAccessBlobPermissions.Read,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(2)
            });
            return Wrap(new { b.Id, Sas = container.Uri + sas, ContainerName = b.Container, HasCommonRootContainer = false });
        }

        /// <summary>
        /// Keeps the progress and answers whether a test has since canceled or aborted the build.
        /// </summary>
        private Reply Progress(Call c)
        {
            var b = FindBuild(c.Int("id"));
            if (b == null)
            {
                return NotFound("Build");
            }

            b.Model["Progress"] = double.Parse(c.Query["progress"] ?? "", CultureInfo.InvariantCulture);
            return Json(new { b.IsCanceled, b.IsAborted, CanceledByUserName = b.CanceledBy });
        }

        /// <summary>
        /// Records the result and counts the bytes uploaded to the build's container.
        /// </summary>
        private Reply SasUploadComplete(Call c)
        {
            var b = FindBuild(int.Parse(c.Query["buildId"] ?? ""));
            var result = PublishResults.FirstOrDefault(r => r.Equals(c.Query["result"], StringComparison.OrdinalIgnoreCase));
            if (b == null || b.ProjectId != c.Int("id"))
            {
                return NotFound("Build");
            }

            if (result == null)
            {
                return Error(400, "Unknown result " + c.Query["result"]);
            }

            b.Model["Result"] = result;
            if (b.Container != null)
            {
                b.Bytes = mBlobs.GetContainerReference(b.Container).ListBlobs(null, true).OfType<CloudBlob>().Sum(x => x.Properties.Length);
                b.Model["AzureStorageSize"] = b.Bytes;
            }

            return Done();
        }

        /// <summary>
        /// A copy of the build as kept here, with the Progress and Result it was sent and its
        /// Container (test-only).
        /// </summary>
        public JObject GetBuildModel(int buildId)
        {
            lock (mLock)
            {
                var model = (JObject)mBuilds[buildId].Model.DeepClone();
                model["Container"] = mBuilds[buildId].Container;
                return model;
            }
        }

        private sealed class Build
        {
            public int Id;
            public int ProjectId;
            public JObject Model;
            public string Container;
            public long Bytes;
            public bool IsCanceled;
            public bool IsAborted;
            public string CanceledBy;
        }
    }
}
