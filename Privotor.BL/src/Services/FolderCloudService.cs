/*
 * Maps every cloud-service operation onto plain directory and file calls on the local disk, under
 * a fixed subfolder of the user's personal folder. Each method runs its slash-separated path
 * through ParsePath before touching the disk, and GetDirectoryItems turns the paths it returns
 * back into slashes with UnparsePath. Callers therefore see the same path form as with a remote
 * service. No state is kept between calls.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using Privotor.Services.Results;
using log4net;
using System.Net.Security;
using Privotor.Services;

namespace Privotor.BL.Services
{
    /// <summary>
    /// Local-disk implementation of the cloud service. Paths arrive with forward slashes and become
    /// the platform's separator before any file-system call. Connect, TestServer and IsConnected
    /// always report success because there is no connection.
    /// </summary>
    public class FolderCloudService : ICloudService
    {
        public string RootFolder
        {
            get
            {
                // The root is rebuilt on each read, and backslashes become slashes so it can be
                // combined with other slash paths and later fed through ParsePath.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Contagestión").Replace('\\', '/');
            }
        }

        private string ParsePath(string path)
        {
            return path.Replace('/', Path.DirectorySeparatorChar);
        }

        private string UnparsePath(string path)
        {
            return path.Replace(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>
        /// The arguments are ignored, because the root is fixed by RootFolder.
        /// </summary>
        public void Inicialize(string server, string root, params object[] options)
        { }

        public bool Connect(params object[] options)
        {
            return true;
        }

        public bool TestServer(params object[] options)
        {
            return true;
        }

        public void Disconnect()
        { }

        public void CreateFolder(string path)
        {
            Directory.CreateDirectory(ParsePath(path));
        }

        public bool ExistsFolder(string path)
        {
            return Directory.Exists(ParsePath(path));
        }

        public void RemoveFolder(string path)
        {
            // Passing false makes Directory.Delete throw an IOException when the folder still
            // holds files or subfolders.
            Directory.Delete(ParsePath(path), false);
        }

        public void DownloadFile(string url, string path)
        {
            // Here url is the source and path the local target, and File.Copy without the
            // overwrite flag throws if the target already exists.
            File.Copy(ParsePath(url), path);
        }

        public bool ExistsFile(string url)
        {
            return File.Exists(ParsePath(url));
        }

        public void UploadFile(string url, string path)
        {
            // url names a destination folder, and the copy keeps the source file's name; it throws
            // if a file of that name is already there.
            FileInfo finfo = new FileInfo(path);
            File.Copy(path, Path.Combine(ParsePath(url), finfo.Name));
        }

        public void DeleteFile(string url)
        {
            File.Delete(ParsePath(url));
        }

        public List<FtpDirectoryItem> GetDirectoryItems(string url)
        {
            List<FtpDirectoryItem> liItems = new List<FtpDirectoryItem>();
            DirectoryInfo dir = new DirectoryInfo(ParsePath(url));

            // Files
            foreach (var f in dir.GetFiles("*", SearchOption.TopDirectoryOnly))
            {
                // For files, BaseUri is the file's own directory, turned back into slash form.
                liItems.Add(new FtpDirectoryItem
                {
                    BaseUri = UnparsePath(f.DirectoryName),
                    DateCreated = f.CreationTime,
                    IsDirectory = false,
                    Items = null,
                    Name = f.Name,
                    Size = f.Length
                });
            }

            // Directories
            foreach (var d in dir.GetDirectories("*", SearchOption.TopDirectoryOnly))
            {
                // For subfolders, BaseUri is the listed folder and Size is 0. Items stays null, so
                // the listing is never recursive.
                liItems.Add(new FtpDirectoryItem
                {
                    BaseUri = UnparsePath(dir.FullName),
                    DateCreated = d.CreationTime,
                    IsDirectory = true,
                    Items = null,
                    Name = d.Name,
                    Size = 0
                });
            }

            return liItems;
        }

        public bool IsConnected
        {
            get { return true; }
        }
    }
}
