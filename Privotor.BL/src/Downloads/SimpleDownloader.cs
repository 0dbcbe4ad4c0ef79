using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using Privotor.BL.Modules;

namespace Privotor.BL.Downloads
{
    /// <summary>
    /// Un archivo a descargar y dónde guardarlo.
    /// </summary>
    public class SimpleDownload
    {
        public string Url { get; private set; }
        public string File { get; private set; }

        public SimpleDownload(string url, string file)
        {
            Url = url;
            File = file;
        }
    }

    /// <summary>
    /// Descarga los archivos agregados uno tras otro en segundo plano. OnDownloadFinish se lanza por
    /// cada archivo descargado (el emisor es la SimpleDownload) y OnFinish al terminar todos;
    /// Cancel detiene la descarga en curso y las que faltan, sin lanzar OnFinish.
    /// </summary>
    public class SimpleDownloader
    {
        public event EventHandler OnFinish;
        public event EventHandler OnDownloadFinish;

        private readonly Queue<SimpleDownload> downloads = new Queue<SimpleDownload>();
        private WebClient client;
        private volatile bool cancelled;

        public void Add(SimpleDownload download)
        {
            downloads.Enqueue(download);
        }

        public void Start()
        {
            new Thread(Work) { IsBackground = true, Name = "SimpleDownloader" }.Start();
        }

        public void Cancel()
        {
            cancelled = true;
            WebClient current = client;
            if (current != null)
                current.CancelAsync();
        }

        private void Work()
        {
            while (downloads.Count > 0 && !cancelled)
            {
                SimpleDownload download = downloads.Dequeue();
                using (ManualResetEvent done = new ManualResetEvent(false))
                using (client = new WebClient())
                {
                    AsyncCompletedEventArgs result = null;
                    client.DownloadFileCompleted += (s, e) => { result = e; done.Set(); };
                    client.DownloadFileAsync(new Uri(download.Url), download.File);
                    done.WaitOne();
                    client = null;
                    if (result.Cancelled)
                        return;
                    if (result.Error != null)
                        LLog.Instance.Error("No se pudo descargar " + download.Url, result.Error);
                    else if (OnDownloadFinish != null)
                        OnDownloadFinish(download, EventArgs.Empty);
                }
            }
            if (!cancelled && OnFinish != null)
                OnFinish(this, EventArgs.Empty);
        }
    }
}
