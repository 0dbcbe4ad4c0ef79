/*
 * Builds a temporary web root with three release zips and a repo.xml that lists each version, URL
 * and uppercase MD5 hash. It serves that root with Python's http.server. UpdateService is then
 * driven in order: download and parse the repository, compare versions, download releases, verify
 * hashes, and install .Overwrite files. It works in a temporary app folder that is made the
 * current directory, because version.txt and the installed files are read relative to it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Common.Helpers;
using Privotor.BL.Services;
using Xunit;

namespace Privotor.Tests
{
    // Updates from a release repository served over HTTP.
    public class UpdateTests
    {
        [Fact]
        public void DownloadCheckAndInstallReleases()
        {
            // A Guid suffix keeps each run's folders apart.
            string www = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "privotor-tests-www-" + Guid.NewGuid().ToString("N"))).FullName;
            string app = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "privotor-tests-app-" + Guid.NewGuid().ToString("N"))).FullName;
            int port = StorageTests.FreePort();
            string url = "http://127.0.0.1:" + port + "/";
            string releases = "";
            for (int v = 1; v <= 3; v++)
            {
                File.WriteAllText(Path.Combine(www, "r" + v + ".zip"), "release " + v);
                releases += "<Release><version>" + v + "</version><url>" + url + "r" + v + ".zip</url><hash>" +
                    HashingHelper.GetMd5HashFile(Path.Combine(www, "r" + v + ".zip")).ToUpper() + "</hash></Release>";
            }
            File.WriteAllText(Path.Combine(www, "repo.xml"), "<?xml version=\"1.0\"?><Privotor>" + releases + "</Privotor>");

            // The original directory is saved here and restored in finally, so later tests don't
            // run inside the temporary app folder.
            string cwd = Environment.CurrentDirectory;
            using (Process http = StorageTests.Serve(port, "-m http.server --bind 127.0.0.1 " + port + " --directory " + www))
            {
                try
                {
                    Environment.CurrentDirectory = app;
                    File.WriteAllText("version.txt", "1\n");
                    var update = new UpdateService { RepositoryUrl = url + "repo.xml" };
                    var repoDone = new ManualResetEvent(false);
                    update.DownloadRepository(Path.Combine(app, "Downloads"), (s, e) => repoDone.Set());
                    // The repository download is asynchronous; the completion callback sets the
                    // event, and the test waits up to 10 seconds.
                    Assert.True(repoDone.WaitOne(10000));
                    Assert.True(update.ProcessRepository());
                    Assert.Equal(1, update.GetCurrentVersion());
                    Assert.Equal(3, update.GetLastVersion());
                    // With version 1 installed and 3 published, the next version is 2.
                    Assert.Equal(2, update.GetNextVersion());
                    File.WriteAllText("version.txt", "3\n");
                    // A fresh service reads version.txt as 3, the latest, and reports 3 as next
                    // when given the already parsed Repository.
                    Assert.Equal(3, new UpdateService { Repository = update.Repository }.GetNextVersion());
                    Assert.False(update.IsUpdated(1));
                    Assert.True(update.IsUpdated(3));

                    var done = new ManualResetEvent(false);
                    int files = 0;
                    // StartUpdate reports two downloads; the per-file callback counts them from
                    // worker threads, hence Interlocked.
                    Assert.Equal(2, update.StartUpdate((s, e) => done.Set(), (s, e) => Interlocked.Increment(ref files)));
                    Assert.True(done.WaitOne(10000));
                    Assert.Equal(2, files);
                    // Release 3 is saved as install_3.zip in the Downloads folder passed at 385.
                    Assert.Equal("release 3", File.ReadAllText(Path.Combine(app, "Downloads", "install_3.zip")));
                    Assert.True(update.CheckDownload());
                    // One extra byte changes the file's MD5, so CheckDownload must then fail.
                    File.AppendAllText(Path.Combine(app, "Downloads", "install_3.zip"), "x");
                    Assert.False(update.CheckDownload());
                    update.CancelDownloads();

                    File.WriteAllText("a.dll", "vieja");
                    File.WriteAllText("a.dll.Overwrite", "nueva");
                    // A file with the .Overwrite suffix replaces its namesake and is deleted; the
                    // return value counts the files replaced.
                    Assert.Equal(1, update.ClientInstallUpdates());
                    Assert.Equal("nueva", File.ReadAllText("a.dll"));
                    Assert.False(File.Exists("a.dll.Overwrite"));

                    File.Delete("version.txt");
                    // A missing version.txt reads as 0 and is recreated with that value.
                    Assert.Equal(0, new UpdateService().GetCurrentVersion());
                    Assert.Equal("0", File.ReadAllText("version.txt").Trim());
                }
                finally
                {
                    Environment.CurrentDirectory = cwd;
                    http.Kill();
                }
            }
        }
    }
}
