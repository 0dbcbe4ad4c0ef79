/*
 * Runs one set of ICloudService checks against storage in a local folder and against an FTP
 * server. The server is pyftpdlib, run as a child Python process on a free loopback port. The FTP
 * test also zips the Logs folder into Upload and sends that zip to the server under the signed-in
 * user's name. FreePort and Serve are internal static so UpdateTests can start its HTTP server the
 * same way.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Privotor.BL.Services;
using Privotor.Entities.Enums;
using Privotor.Services;
using Xunit;

namespace Privotor.Tests
{
    // File storage on the local disk and on FTP; zipping and sending the logs.
    public class StorageTests : DbTest
    {
        internal static int FreePort()
        {
            // Port 0 makes the OS choose an unused port, which is read back and then released for
            // the server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts Debian's Python with a module serving on 127.0.0.1:port, and waits until it answers.
        /// </summary>
        internal static Process Serve(int port, string args)
        {
            Process p = Process.Start(new ProcessStartInfo("/usr/bin/python3", args) { UseShellExecute = false, RedirectStandardError = true });
            // Standard error is redirected and read asynchronously into an empty handler. This
            // drains the pipe so a chatty server cannot block on a full buffer.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            // Polls until a TCP connect succeeds, so callers only get the process once it is
            // accepting connections.
            WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
            return p;
        }

        private static void Exercise(ICloudService cloud, string root)
        {
            string folder = root + "/a/b";
            // The parent folder is created before the child.
            cloud.CreateFolder(root + "/a");
            cloud.CreateFolder(folder);
            Assert.True(cloud.ExistsFolder(folder));
            Assert.False(cloud.ExistsFolder(root + "/a/zz"));
            // An empty subfolder gives the listing at 267 one directory next to the one file.
            cloud.CreateFolder(folder + "/sub");

            string local = Path.Combine(NewFolder("up"), "datos.txt");
            File.WriteAllText(local, "contenido 123");
            cloud.UploadFile(folder, local);
            Assert.True(cloud.ExistsFile(folder + "/datos.txt"));
            Assert.False(cloud.ExistsFile(folder + "/otro.txt"));
            var items = cloud.GetDirectoryItems(folder).OrderBy(i => i.Name).ToList();
            Assert.Equal(new[] { "datos.txt", "sub" }, items.Select(i => i.Name));
            // "contenido 123" is 13 ASCII bytes.
            Assert.Equal(13, items[0].Size);
            Assert.False(items[0].IsDirectory);
            Assert.True(items[1].IsDirectory);
            // Only checks that the creation time falls within a day of now, which allows for clock
            // and time-zone differences on the server side.
            Assert.True(Math.Abs((items[0].DateCreated - DateTime.Now).TotalDays) < 1);

            string copy = Path.Combine(NewFolder("down"), "copia.txt");
            cloud.DownloadFile(folder + "/datos.txt", copy);
            Assert.Equal("contenido 123", File.ReadAllText(copy));
            cloud.DeleteFile(folder + "/datos.txt");
            Assert.False(cloud.ExistsFile(folder + "/datos.txt"));
            cloud.RemoveFolder(folder + "/sub");
            Assert.False(cloud.ExistsFolder(folder + "/sub"));
        }

        [Fact]
        public void LocalDisk()
        {
            var cloud = new FolderCloudService();
            Assert.StartsWith("/tmp/privotor-tests-home/", cloud.RootFolder);
            Exercise(cloud, cloud.RootFolder + "/disco");
            Assert.True(Directory.Exists(Path.Combine(cloud.RootFolder, "disco", "a", "b")));
        }

        [Fact]
        public void FtpServerAndSendingTheLogs()
        {
            string dir = NewFolder("ftp");
            int port = FreePort();
            // Arguments to pyftpdlib: interface, port, write permission (-w), served directory,
            // user and password.
            using (Process ftp = Serve(port, "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + dir + " -u privotor -P clave"))
            {
                try
                {
                    var cloud = new FtpCloudService();
                    Assert.False(cloud.TestServer("ftp://127.0.0.1:" + port, "privotor", "mala"));
                    Assert.True(cloud.TestServer("ftp://127.0.0.1:" + port, "privotor", "clave"));
                    // Inicialize takes host:port without a scheme, and creates the root folder
                    // "raiz" on the server (checked at 305).
                    cloud.Inicialize("localhost:" + port, "raiz", "privotor", "clave");
                    Assert.True(Directory.Exists(Path.Combine(dir, "raiz")));
                    Assert.Equal("raiz", cloud.RootFolder);
                    Assert.True(cloud.Connect());
                    Assert.True(cloud.IsConnected);
                    Exercise(cloud, "raiz");
                    string bin = Path.Combine(NewFolder("bin"), "datos.bin");
                    File.WriteAllBytes(bin, new byte[] { 0xFF, 0x00, 0xC3, 0x28 });
                    cloud.UploadFile_("raiz", bin);
                    // UploadFile_ must carry arbitrary bytes, including zero and high bytes,
                    // unchanged.
                    Assert.Equal(new byte[] { 0xFF, 0x00, 0xC3, 0x28 }, File.ReadAllBytes(Path.Combine(dir, "raiz", "datos.bin")));

                    // Logs and Upload are relative to the current directory, so both are cleared
                    // first to make the counts below exact.
                    foreach (string f in Directory.GetFiles("Logs"))
                        File.Delete(f);
                    if (Directory.Exists("Upload"))
                        Directory.Delete("Upload", true);
                    var users = new UserService(null);
                    for (int i = 0; i < 4; i++)
                        File.WriteAllText(Path.Combine("Logs", "log" + i + ".txt"), "linea " + i);
                    // Four log files produce no Upload folder. The fifth log at 324 makes the next
                    // call write one zip and empty Logs.
                    users.ZipAndCleanLogs();
                    Assert.False(Directory.Exists("Upload"));
                    File.WriteAllText(Path.Combine("Logs", "log4.txt"), "linea 4");
                    users.ZipAndCleanLogs();
                    Assert.Empty(Directory.GetFiles("Logs"));
                    string zip = Directory.GetFiles("Upload").Single();
                    Assert.EndsWith(".zip", zip);

                    NewUser("ana", UserType.Client);
                    // SendLogs uploads the zip to raiz/Logs under a name starting with the user id
                    // and a dash, and removes it from Upload.
                    users.SendLogs(Login("ana"), cloud);
                    Assert.Empty(Directory.GetFiles("Upload"));
                    string sent = Directory.GetFiles(Path.Combine(dir, "raiz", "Logs")).Single();
                    Assert.StartsWith("ana-", Path.GetFileName(sent));
                    cloud.Disconnect();
                    Assert.False(cloud.IsConnected);
                }
                finally
                {
                    // Kill runs in finally, so the server stops even when an assertion fails; the
                    // using block then disposes the Process object.
                    ftp.Kill();
                }
            }
        }
    }
}
