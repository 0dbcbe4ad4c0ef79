/*
 * Declares the update contract. Versions are plain ints, a repository is downloaded into a folder
 * and then processed, and StartUpdate takes callbacks for the end of the update and for each file.
 */
using System;

namespace Privotor.Services
{
    public interface IUpdateService
    {
        int GetCurrentVersion();
        int GetLastVersion();
        String RepositoryUrl { get; set; }
        void DownloadRepository(string downloadsFolder, EventHandler onFinish);
        bool ProcessRepository();
        int StartUpdate(EventHandler onFinish, EventHandler onFinishFile);
        bool CheckDownload();
        bool IsUpdated(int currentVersion);
        void CancelDownloads();
        int ClientInstallUpdates();
        int GetNextVersion();
    }
}
