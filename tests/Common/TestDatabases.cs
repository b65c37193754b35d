using System;
using System.Diagnostics;
using System.IO;

namespace Enterprise.Tests.Common
{
    /// <summary>
    /// Creates a PostgreSQL database fresh from schema files of db/, as the role pos that .ci/run makes.
    /// </summary>
    public static class TestDatabases
    {
        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "Enterprise.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static void CreateFresh(string name, params string[] schemaFiles)
        {
            Psql("postgres", "-c", "DROP DATABASE IF EXISTS " + name + " WITH (FORCE)");
            Psql("postgres", "-c", "CREATE DATABASE " + name);
            foreach (var file in schemaFiles)
                Psql(name, "-f", Path.Combine(RepoRoot, file));
        }

        public static void Psql(string database, params string[] args)
        {
            var info = new ProcessStartInfo("psql", "-h 127.0.0.1 -U pos -q -v ON_ERROR_STOP=1 -d " + database + " " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            info.EnvironmentVariables["PGPASSWORD"] = "pos";
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("psql " + string.Join(" ", args) + ": " + error + output.Result);
            }
        }
    }
}
