/*
 * Inicialize receives the server, the root and untyped options. Connect and TestServer take
 * untyped options as well and report the result as a bool, and the folder and file members work by
 * path or url.
 */
using System.Collections.Generic;

using Privotor.Services.Results;

namespace Privotor.Services
{
    /// <summary>
    /// Storage of the users' folders and files: the local disk or an FTP server.
    /// </summary>
    public interface ICloudService
    {
        string RootFolder { get; }
        bool IsConnected { get; }

        void Inicialize(string server, string root, params object[] options);
        bool Connect(params object[] options);
        bool TestServer(params object[] options);
        void Disconnect();

        void CreateFolder(string path);
        bool ExistsFolder(string path);
        void RemoveFolder(string path);
        void DownloadFile(string url, string path);
        bool ExistsFile(string url);
        void UploadFile(string url, string path);
        void DeleteFile(string url);
        /// <summary>
        /// Returns FtpDirectoryItem values, the type that parses listing lines.
        /// </summary>
        List<FtpDirectoryItem> GetDirectoryItems(string url);
    }
}
