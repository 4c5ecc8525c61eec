// A stand-in for the cloud REST API (server), not the real service: the command line that hosts it.
namespace TELTATRO.CloudServer
{
    using System;
    using System.IO;
    using System.Threading;

    internal static class Program
    {
        private const string Usage = "CloudServer --port N --user name:password [--user ...] [--data DIR] "
            + "[--blob http://127.0.0.1:10000/devstoreaccount1] [--target id:projectId] [--group id:projectId]";

        /// <summary>
        /// Starts the stand-in on 127.0.0.1 and runs until Enter or until it is killed.
        /// </summary>
        private static int Main(string[] args)
        {
            int port = 0;
            string data = Path.Combine(Path.GetTempPath(), "cloudserver-data");
            string blob = "http://127.0.0.1:10000/devstoreaccount1";
            var users = new System.Collections.Generic.List<string[]>();
            var targets = new System.Collections.Generic.List<string[]>();
            var groups = new System.Collections.Generic.List<string[]>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    case "--blob": blob = args[i + 1]; break;
                    case "--user": users.Add(args[i + 1].Split(new[] { ':' }, 2)); break;
                    case "--target": targets.Add(args[i + 1].Split(':')); break;
                    case "--group": groups.Add(args[i + 1].Split(':')); break;
                    default: port = 0; i = args.Length; break;
                }
            }

            if (port <= 0 || args.Length % 2 != 0 || users.Exists(u => u.Length != 2))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            using (var server = new CloudApiServer(data, blob))
            {
                foreach (var user in users)
                {
                    var added = server.AddUser(user[0], user[1]);
                    Console.WriteLine($"user {added.UserName}: id {added.Id}, license {added.LicenseId}");
                }

                targets.ForEach(t => server.AddTarget(int.Parse(t[0]), int.Parse(t[1])));
                groups.ForEach(g => server.AddTargetGroup(int.Parse(g[0]), int.Parse(g[1])));
                server.Start(port);
                Console.WriteLine($"Cloud API stand-in on http://127.0.0.1:{port}/ (data {Path.GetFullPath(data)}, blobs {blob}); Enter stops it.");
                if (Console.ReadLine() == null)
                {
                    // No console input (started in the background): run until killed.
                    Thread.Sleep(Timeout.Infinite);
                }
            }

            return 0;
        }
    }
}
