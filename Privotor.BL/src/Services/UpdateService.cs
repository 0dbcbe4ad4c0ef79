/*
 * Fetches an XML release list from RepositoryUrl, downloads every release newer than the locally
 * recorded version as zip files, checks their MD5 hashes, and swaps staged files into place.
 * DownloadRepository must run first because it records the folder that ProcessRepository,
 * StartUpdate and CheckDownload build their paths from. ProcessRepository must succeed before any
 * version query, since those read Repository. StartUpdate fills the shared releases list that
 * CheckDownload later checks, and simpleDownloader holds the running download so CancelDownloads
 * can stop it until a finish handler sets it back to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Privotor.Services;
using Privotor.Services.Xml;
using Privotor.BL.Downloads;
using System.Xml.Serialization;
using Common.Helpers;
using System.Threading;

namespace Privotor.BL.Services
{
    public class UpdateService : IUpdateService
    {
        public UpdateService() { }

        /// <summary>
        /// Caches the version read by GetCurrentVersion; once set it is not reread, so later edits
        /// to version.txt are not seen by this instance.
        /// </summary>
        private int? currentVersion = null;
        /// <summary>
        /// Holds the releases queued by the last StartUpdate; CheckDownload rebuilds the zip names
        /// from this same list.
        /// </summary>
        private List<PrivotorRelease> releases = new List<PrivotorRelease>();

        /// <summary>
        /// Points to the running downloader, or null when idle, which is the case CancelDownloads
        /// tests for.
        /// </summary>
        private SimpleDownloader simpleDownloader;
        public string RepositoryUrl
        {
            get { return repositoryUrl; }
            set { repositoryUrl = value; }
        }
        private string repositoryUrl;
        /// <summary>
        /// Set by DownloadRepository; until then Path.Combine receives null in ProcessRepository,
        /// StartUpdate and CheckDownload and throws ArgumentNullException.
        /// </summary>
        private string lastDownloadFolder;

        public Privotor.Services.Xml.Privotor Repository
        {
            get { return repository; }
            set { repository = value; }
        }
        private Privotor.Services.Xml.Privotor repository;

        public void DownloadRepository(string downloadsFolder, EventHandler onFinish)
        {
            // Creates the folder if it is missing, otherwise deletes any earlier repo.xml so the
            // new download takes its place.
            FileInfo file = new FileInfo(Path.Combine(downloadsFolder, "repo.xml"));
            if (!file.Directory.Exists)
                file.Directory.Create();
            else if (file.Exists)
                file.Delete();

            lastDownloadFolder = downloadsFolder;

            // The folder is already prepared and recorded before this check, so a blank URL throws
            // but leaves lastDownloadFolder set.
            if (string.IsNullOrEmpty(RepositoryUrl))
                throw new NullReferenceException("El repositorio no puede ser nulo.");

            simpleDownloader = new SimpleDownloader();
            // The caller's handler is subscribed before the clearing handler, so it runs while
            // simpleDownloader is still set.
            simpleDownloader.OnFinish += onFinish;
            simpleDownloader.OnFinish += simpleDownloader_OnRepositoryFinish;
            simpleDownloader.Add(new SimpleDownload(RepositoryUrl, file.FullName));
            simpleDownloader.Start();
        }

        void simpleDownloader_OnRepositoryFinish(object sender, EventArgs e)
        {
            simpleDownloader = null;
        }

        public bool ProcessRepository()
        {
            // Returns false when repo.xml cannot be deserialized.
            Repository = GetRepository(Path.Combine(lastDownloadFolder, "repo.xml"));
            return Repository != null;
        }

        private Privotor.Services.Xml.Privotor GetRepository(string fullname)
        {
            Privotor.Services.Xml.Privotor repo = null;
            // Only deserialization errors are caught and turned into null; failing to open the
            // file throws out of this method.
            using (StreamReader sr = new StreamReader(fullname))
            {
                try
                {
                    XmlSerializer sRepository = new XmlSerializer(typeof(Privotor.Services.Xml.Privotor));
                    repo = (Privotor.Services.Xml.Privotor)sRepository.Deserialize(sr);
                }
                catch
                {
                    repo = null;
                }
                sr.Close();
            }
            return repo;
        }

        /// <summary>
        /// Scans linearly for the highest version and needs at least one release, because indexing
        /// an empty array throws.
        /// </summary>
        private PrivotorRelease GetLastRelease()
        {
            PrivotorRelease lastRelease = Repository.Release[0];
            for (int i = 1; i < Repository.Release.Length; i++)
            {
                if (Repository.Release[i].version > lastRelease.version)
                    lastRelease = Repository.Release[i];
            }
            return lastRelease;
        }

        private PrivotorRelease GetNextRelease()
        {
            var releases = Repository.Release.OrderBy(m => m.version).ToList();
            int currentVersion = GetCurrentVersion();
            // FindIndex gives -1 when the current version is not listed, so next becomes 0 and the
            // oldest release is chosen. With versions 3, 5, 7: current 5 gives 7, current 4 gives
            // 3, and current 7 gives index 3, which equals Count and returns null.
            int next = 1 + releases.FindIndex(m => m.version == currentVersion);
            if (next < releases.Count)
                return releases[next];

            return null;
        }

        /// <summary>
        /// Uses the same index rule as GetNextRelease but yields every release after it; the
        /// iterator runs lazily when AddRange enumerates it.
        /// </summary>
        private IEnumerable<PrivotorRelease> GetNextReleases()
        {
            var releases = Repository.Release.OrderBy(m => m.version).ToList();
            int currentVersion = GetCurrentVersion();
            int next = 1 + releases.FindIndex(m => m.version == currentVersion);
            while (next < releases.Count)
                yield return releases[next++];
        }

        /// <summary>
        /// Returns how many zips were queued. When nothing is newer it returns 0 and creates no
        /// downloader, so no finish event fires.
        /// </summary>
        public int StartUpdate(EventHandler onFinish, EventHandler onFinishFile)
        {
            int upCount = 0;

            releases.Clear();
            releases.AddRange(GetNextReleases());

            if (releases.Count > 0)
            {
                simpleDownloader = new SimpleDownloader();
                if (onFinish != null)
                    simpleDownloader.OnFinish += onFinish;
                if (onFinishFile != null)
                    simpleDownloader.OnDownloadFinish += onFinishFile;
                simpleDownloader.OnFinish += simpleDownloader_OnUpdateFinish;

                foreach (var release in releases)
                {
                    upCount++;
                    // Names each zip install_<version>.zip, the pattern CheckDownload relies on to
                    // find the file again.
                    simpleDownloader.Add(new SimpleDownload(release.url, Path.Combine(lastDownloadFolder, "install_" + release.version + ".zip")));
                }

                simpleDownloader.Start();
            }

            return upCount;
        }

        void simpleDownloader_OnUpdateFinish(object sender, EventArgs e)
        {
            simpleDownloader = null;
        }

        /// <summary>
        /// Releases with an empty hash pass unchecked, and an empty list returns true; hashes are
        /// compared without regard to case.
        /// </summary>
        public bool CheckDownload()
        {
            foreach (var release in releases)
            {
                string name = Path.Combine(this.lastDownloadFolder, "install_" + release.version + ".zip");
                if (!string.IsNullOrEmpty(release.hash) && !HashingHelper.GetMd5HashFile(name).Equals(release.hash, StringComparison.InvariantCultureIgnoreCase))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Needs an exact match with the highest listed version.
        /// </summary>
        public bool IsUpdated(int currentVersion)
        {
            return GetLastRelease().version == currentVersion;
        }

        public int GetLastVersion()
        {
            return GetLastRelease().version;
        }

        public int GetNextVersion()
        {
            // Already on the newest release, the next version is the current one.
            PrivotorRelease next = GetNextRelease();
            return next == null ? GetCurrentVersion() : next.version;
        }

        public void CancelDownloads()
        {
            if (simpleDownloader != null)
                simpleDownloader.Cancel();
        }

        /// <summary>
        /// Paths are relative to the current directory. An install.txt marker deletes both files,
        /// forcing the version to be copied again from Data/version.txt.
        /// </summary>
        public int GetCurrentVersion()
        {
            if (!currentVersion.HasValue)
            {
                if (System.IO.File.Exists("install.txt"))
                {
                    System.IO.File.Delete("install.txt");
                    System.IO.File.Delete("version.txt");
                }

                FileInfo version = new FileInfo("version.txt");
                if (!version.Exists)
                {
                    FileInfo fVersion = new FileInfo(System.IO.Path.Combine("Data", "version.txt"));
                    if (fVersion.Exists)
                    {
                        fVersion.CopyTo(version.FullName, true);
                    }
                    else
                    {
                        // With no version file anywhere it writes "0" and returns 0 without
                        // caching, so the next call reads the new file.
                        using (StreamWriter sw = version.CreateText())
                        {
                            sw.WriteLine("0");
                            sw.Close();
                        }
                        return 0;
                    }
                }

                string numberText;
                using (StreamReader reader = new StreamReader(version.OpenRead()))
                {
                    numberText = reader.ReadLine();
                    reader.Close();
                }

                // Only the first line is parsed, and int.Parse throws if it is not a whole number.
                currentVersion = int.Parse(numberText);
            }

            return currentVersion.Value;
        }

        /// <summary>
        /// Treats each *.Overwrite file in the working directory as a staged replacement and
        /// returns how many were installed. A failed file is skipped rather than aborting the rest.
        /// </summary>
        public int ClientInstallUpdates()
        {
            int upCount = 0;
            DirectoryInfo workingDirectory = new DirectoryInfo(Environment.CurrentDirectory);

            FileInfo[] overwrites = workingDirectory.GetFiles("*.Overwrite");
            if (overwrites.Length > 0)
            {
                Thread.Sleep(1000);
                foreach (FileInfo overwrite in overwrites)
                {
                    // Strips the last extension to get the target, so app.exe.Overwrite replaces
                    // app.exe.
                    FileInfo original = new FileInfo(overwrite.FullName.Remove(overwrite.FullName.LastIndexOf(".")));
                    FileInfo backup = new FileInfo(original.FullName + ".Backup");

                    try
                    {
                        if (original.Exists)
                        {
                            // A backup copy is kept until the move succeeds, so the catch can
                            // restore it if the original is gone.
                            original.CopyTo(backup.FullName, true);
                            original.Delete();
                        }

                        overwrite.MoveTo(original.FullName);
                        backup.Delete();
                        upCount++;
                    }
                    catch
                    {
                        if (!original.Exists && backup.Exists)
                            backup.MoveTo(original.FullName);
                    }
                }
            }

            return upCount;
        }
    }
}
