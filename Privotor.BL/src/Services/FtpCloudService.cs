/*
 * Talks to an FTP server through FtpWebRequest, using one request per operation with keep-alive
 * turned off. Inicialize resolves the host, chooses between the given server and an optional local
 * server, and makes sure the root folder exists; later paths are joined onto the chosen server
 * URL. Most operations store their request in the shared request field and run under
 * requestLocker, so only one runs at a time and Disconnect can abort the one in flight.
 * DownloadFile and TestServer build requests of their own. Connect and Disconnect only set
 * credentials and a flag, and no session is held open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using Privotor.Services.Results;
using System.Threading;
using log4net;
using Common.Helpers;
using Privotor.BL.Modules;
using Privotor.Services;

namespace Privotor.BL.Services
{
    /// <summary>
    /// FTP implementation of the cloud service.
    /// </summary>
    public class FtpCloudService : ICloudService
    {
        /// <summary>
        /// This holds the request of the operation in flight. CreateRequest(url, method) replaces
        /// it under requestLocker, and Disconnect aborts it.
        /// </summary>
        private FtpWebRequest request;
        private string user;
        private string pass;
        private string server;
        private string localServer;
        private string root;
        /// <summary>
        /// Set by Connect and cleared by Disconnect. Only Inicialize and IsConnected read it, and
        /// the other operations run whether it is set or not.
        /// </summary>
        private bool connected;
        private bool ssl;
        private ILog logger;
        /// <summary>
        /// Serializes every operation that uses the shared request field.
        /// </summary>
        private object requestLocker = new object();
        private bool passive = true;
        /// <summary>
        /// Given to each request as FtpWebRequest.Timeout, in milliseconds, so 20 seconds.
        /// </summary>
        private int timeout = 20000;

        public FtpCloudService()
        {
            logger = LLog.Instance;
        }

        public void Inicialize(string server, string root, params object[] options)
        {
            if (!string.IsNullOrEmpty(server))
            {
                string host = server;
                if (host.Contains("://"))
                {
                    host = host.Substring(host.IndexOf("://") + 3);
                    if (host.EndsWith("/"))
                    {
                        host = host.Substring(0, host.Length - 1);
                    }
                }
                IPAddress address;
                if (!IPAddress.TryParse(host, out address))
                {
                    server = HttpHelper.GetIpFromHostname(host);
                }
            }
            if (!server.Contains("://"))
            {
                this.server = "ftp://" + server;
            }
            else
            {
                this.server = server;
            }
            // options[0] and options[1] are the user and the password, so at least two options are
            // required. A null entry becomes an empty string.
            user = (options[0] ?? "").ToString();
            pass = (options[1] ?? "").ToString();
            if (options.Length >= 3)
            {
                localServer = (options[2] ?? "").ToString();
            }
            if (options.Length >= 4)
            {
                // The passive and SSL flags go through ToString and bool.Parse, so both booleans
                // and "True"/"false" strings work. Any other text throws FormatException.
                passive = bool.Parse((options[3] ?? (object)true).ToString());
            }
            if (options.Length >= 5)
            {
                ssl = bool.Parse((options[4] ?? (object)false).ToString());
            }
            this.root = root;
            // The local server is probed with the same credentials and modes, and it replaces the
            // server only if its listing succeeds.
            if (!string.IsNullOrEmpty(localServer) && !localServer.Equals(this.server))
            {
                if (TestServer(localServer, user, pass, passive, ssl))
                {
                    this.server = localServer;
                }
            }
            try
            {
                // The method connects only for the root check, then disconnects again if it was
                // disconnected before. Any exception, for example from CreateFolder, is swallowed,
                // so a root that could not be made gives no sign here.
                bool wasDisconnected = !connected;
                if (!connected)
                {
                    Connect();
                }
                if (!ExistsFolder(root))
                {
                    CreateFolder(root);
                }
                if (wasDisconnected)
                {
                    Disconnect();
                }
            }
            catch
            {
            }
        }

        public bool TestServer(params object[] options)
        {
            try
            {
                // options holds the URL, the user, the password and optionally the passive and SSL
                // flags. Unlike in Inicialize, the flags are cast directly, so they must be boxed
                // bools. Other types throw InvalidCastException, which is not caught here.
                string url = options[0].ToString();
                // An empty URL, or one that is just two quote characters, is rejected without a
                // request.
                if (string.IsNullOrEmpty(url) || url.Equals("\"\""))
                {
                    return false;
                }
                string testUser = (options[1] ?? "").ToString();
                string testPass = (options[2] ?? "").ToString();
                bool testPassive = true;
                bool testSsl = false;
                if (options.Length >= 4)
                {
                    testPassive = (bool)(options[3] ?? (object)true);
                }
                if (options.Length >= 5)
                {
                    testSsl = (bool)(options[4] ?? (object)false);
                }
                FtpWebRequest testRequest = CreateRequest(url, "NLST", testUser, testPass, testPassive, testSsl);
                // Any successful NLST response counts as a working server, and the response is
                // closed at once.
                testRequest.GetResponse().Close();
            }
            catch (WebException)
            {
                return false;
            }
            return true;
        }

        public bool Connect(params object[] options)
        {
            // Disconnect runs first, so a request in flight is aborted. Options are optional:
            // options[0] replaces the user and options[1] the password, and null entries keep the
            // current values.
            Disconnect();
            if (options != null && options.Length > 0)
            {
                user = (options[0] ?? user).ToString();
                if (options.Length > 1)
                {
                    pass = (options[1] ?? pass).ToString();
                }
            }
            connected = true;
            return true;
        }

        public void Disconnect()
        {
            if (request != null)
            {
                // Abort is called outside the lock, so it can interrupt a request whose thread
                // holds the lock. Only the clearing of the field waits for the lock.
                request.Abort();
                lock (requestLocker)
                {
                    request = null;
                }
            }
            connected = false;
        }

        /// <summary>
        /// Probes with a listing (NLST) of the folder URL, which fails on a missing folder. Any
        /// WebException, including a connection failure, is reported as a missing folder.
        /// </summary>
        public bool ExistsFolder(string path)
        {
            Log(string.Format("FTP Exists folder: '{0}'", path));
            path = URLHelper.Combine(server, path);
            lock (requestLocker)
            {
                try
                {
                    CreateRequest(path, "NLST");
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    Stream stream = response.GetResponseStream();
                    stream.Close();
                    response.Close();
                    Log("exists");
                    return true;
                }
                catch (WebException ex)
                {
                    FtpWebResponse response = (FtpWebResponse)ex.Response;
                    if (response != null)
                    {
                        response.Close();
                    }
                    Log("not exists");
                    return false;
                }
            }
        }

        public void CreateFolder(string path)
        {
            // A null or empty path returns without a request. Any other failure, such as a folder
            // that already exists, reaches the caller as a WebException.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            Log(string.Format("FTP Making folder: '{0}'", path));
            path = URLHelper.Combine(server, path);
            lock (requestLocker)
            {
                CreateRequest(path, "MKD");
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Log(string.Format("{0} {1}", response.StatusCode, response.StatusDescription));
                }
            }
        }

        /// <summary>
        /// The request is stored in the shared field, so callers hold requestLocker first.
        /// </summary>
        private void CreateRequest(string url, string method)
        {
            request = CreateRequest(url, method, user, pass, passive, ssl);
        }

        private FtpWebRequest CreateRequest(string url, string method, string user, string pass, bool passive, bool ssl)
        {
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(url);
            ftpRequest.Method = method;
            ftpRequest.Credentials = new NetworkCredential(user, pass);
            // With KeepAlive off, the control connection closes after each request. Binary mode
            // transfers the file bytes unchanged.
            ftpRequest.KeepAlive = false;
            ftpRequest.UsePassive = passive;
            ftpRequest.UseBinary = true;
            ftpRequest.EnableSsl = ssl;
            ftpRequest.Timeout = timeout;
            return ftpRequest;
        }

        /// <summary>
        /// Reads the whole file into memory before writing it. It uses its own request instead of
        /// the shared one, so it takes no lock and Disconnect cannot abort it.
        /// </summary>
        public void DownloadFile(string url, string path)
        {
            // File.Create replaces any existing local file. The data is held twice in memory, in
            // the MemoryStream and in the array from ToArray.
            url = URLHelper.Combine(server, url);
            using (WebResponse response = CreateRequest(url, "RETR", user, pass, passive, ssl).GetResponse())
            using (MemoryStream memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                byte[] data = memory.ToArray();
                using (FileStream fs = File.Create(path))
                {
                    fs.Write(data, 0, data.Length);
                    fs.Close();
                }
            }
        }

        public void UploadFile(string url, string path)
        {
            url = URLHelper.Combine(server, url);
            Log("Uploading '" + path + "'");
            lock (requestLocker)
            {
                FileInfo finfo = new FileInfo(path);
                // url is a destination folder, and the remote name is the local file's name.
                // ContentLength is set to the file size before the stream opens.
                CreateRequest(URLHelper.Combine(url, finfo.Name), "STOR");
                request.ContentLength = finfo.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    using (FileStream fs = File.OpenRead(path))
                    {
                        int bufferSize = 32768;
                        byte[] buffer = new byte[bufferSize];
                        int read = 0;
                        do
                        {
                            // The file is copied in chunks of 32768 bytes. The last Read returns
                            // 0, which writes nothing and ends the loop.
                            read = fs.Read(buffer, 0, bufferSize);
                            requestStream.Write(buffer, 0, read);
                        } while (read != 0);
                        fs.Close();
                    }
                    requestStream.Close();
                }
                // The server's reply is read only after the upload stream is closed, and its
                // status goes to the console rather than the logger.
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Console.WriteLine("Upload File Complete, status {0}", response.StatusDescription);
                response.Close();
            }
        }

        /// <summary>
        /// Does the same upload as UploadFile, but reads the whole file into memory and writes it
        /// in one call.
        /// </summary>
        public void UploadFile_(string url, string path)
        {
            url = URLHelper.Combine(server, url);
            Log("Uploading '" + path + "'");
            lock (requestLocker)
            {
                byte[] data = File.ReadAllBytes(path);
                CreateRequest(URLHelper.Combine(url, Path.GetFileName(path)), "STOR");
                request.ContentLength = data.Length;
                using (Stream requestStream = request.GetRequestStream())
                {
                    requestStream.Write(data, 0, data.Length);
                    requestStream.Close();
                }
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Console.WriteLine("Upload File Complete, status {0}", response.StatusDescription);
                response.Close();
            }
        }

        public bool ExistsFile(string url)
        {
            Log(string.Format("FTP Exists file: '{0}'", url));
            url = URLHelper.Combine(server, url);
            lock (requestLocker)
            {
                try
                {
                    // MDTM asks for the file's modification time, and any WebException, including
                    // a connection failure, is reported as a missing file.
                    CreateRequest(url, "MDTM");
                    FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                    Stream stream = response.GetResponseStream();
                    stream.Close();
                    response.Close();
                    Log("exists");
                    return true;
                }
                catch (WebException ex)
                {
                    FtpWebResponse response = (FtpWebResponse)ex.Response;
                    if (response != null)
                    {
                        response.Close();
                    }
                    Log("not exists");
                    return false;
                }
            }
        }

        public void RemoveFolder(string url)
        {
            Log(string.Format("FTP Removing folder: '{0}'", url));
            url = URLHelper.Combine(server, url);
            lock (requestLocker)
            {
                // RMD removes the folder, and a refusal by the server reaches the caller as a
                // WebException.
                CreateRequest(url, "RMD");
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Log(string.Format("{0} {1}", response.StatusCode, response.StatusDescription));
                }
            }
        }

        public void DeleteFile(string url)
        {
            Log(string.Format("FTP Deleting file: '{0}'", url));
            url = URLHelper.Combine(server, url);
            lock (requestLocker)
            {
                CreateRequest(url, "DELE");
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Log(string.Format("{0} {1}", response.StatusCode, response.StatusDescription));
                }
            }
        }

        public List<FtpDirectoryItem> GetDirectoryItems(string url)
        {
            Log(string.Format("FTP Getting dir. items: '{0}'", url));
            url = URLHelper.Combine(server, url);
            List<FtpDirectoryItem> liItems = new List<FtpDirectoryItem>();
            lock (requestLocker)
            {
                CreateRequest(url, "LIST");
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Log(string.Format("{0} {1}", response.StatusCode, response.StatusDescription));
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        // Line endings are reduced to LF and empty lines dropped. Each remaining
                        // line of the server's LIST output is parsed by the FtpDirectoryItem
                        // constructor, together with the full folder URL.
                        string[] lines = reader.ReadToEnd().Replace("\r\n", "\n").Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string line in lines)
                        {
                            FtpDirectoryItem item = new FtpDirectoryItem(url, line);
                            liItems.Add(item);
                        }
                        reader.Close();
                    }
                }
            }
            return liItems;
        }

        public string RootFolder
        {
            // Returns the root as given to Inicialize, relative to the server URL and not combined
            // with it.
            get { return root; }
        }

        private void Log(string message)
        {
            // With no logger, messages are dropped.
            if (logger != null)
            {
                logger.Debug(message);
            }
        }

        public bool IsConnected
        {
            get { return connected; }
        }
    }
}
