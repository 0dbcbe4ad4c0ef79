/*
 * Builds the cloud folder tree for a client: a folder for the Contador under the service root, the
 * client's folder inside it and, for each period, a year-month folder with fixed subfolders. Each
 * level is checked with ExistsFolder and created only when missing, so repeated calls add nothing
 * already present. CreatePeriodFolder reaches the client folder through the cached overload, which
 * loads the Client and its Contador from the DAOs. Downloads likewise creates its local folder on
 * the first read.
 */
using System;
using System.IO;
using Privotor.Entities;
using Common.Helpers;
using Privotor.Services;
using Privotor.Services.Const;
using Privotor.Data.DAO;
using Privotor.BL.Modules;

namespace Privotor.BL.Services
{
    public class FolderService : IFolderService
    {
        public string Downloads
        {
            get
            {
                return GetAndCreate(Path.Combine(Environment.CurrentDirectory, "Downloads"));
            }
        }

        private string GetAndCreate(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public string CreateContribFolder(ICloudService service, Contador client, Client contrib)
        {
            // The Contador folder is made before the client folder inside it, so each CreateFolder
            // call only needs to add one level.
            string url = URLHelper.Combine(service.RootFolder, client.Folder);
            if (!service.ExistsFolder(url)) {
                service.CreateFolder(url);
            }
            string url2 = URLHelper.Combine(url, contrib.Folder);
            if (!service.ExistsFolder(url2)) {
                service.CreateFolder(url2);
            }
            return url2;
        }

        public string CreateContribFolder(ICloudService service, int clientId)
        {
            // The resulting path is cached per clientId. Later calls skip the DAO lookups and the
            // folder checks, so folders deleted afterwards are not recreated while the entry stays
            // in the cache. The key ignores the service, so a call with another service gets the
            // same path.
            return CacheModule.Long.Get<string>("FolderService.CreateContribFolder." + clientId
                , delegate
                    {
                        ClientDAO dao = new ClientDAO();
                        Client contrib = dao.Get(new Client { Idclient = clientId }, Client.T.Contador, Client.T.Folder);
                        // client
                        ContadorDAO client_dao = new ContadorDAO();
                        // contrib.Contador holds the Contador's user id, which is the key used to
                        // load that Contador's Folder.
                        Contador client = client_dao.Get(new Contador { User_iduser = contrib.Contador }, Contador.T.Folder);

                        return this.CreateContribFolder(service, client, contrib);
                    });
        }

        public void CreatePeriodFolder(ICloudService service, int clientId, DateTime period)
        {
            // The format gives a four-digit year, a dash and a two-digit month, so month 3 ends in
            // "-03".
            string strPeriod = period.ToString("yyyy-MM");
            string strContrib = CreateContribFolder(service, clientId);
            strPeriod = URLHelper.Combine(strContrib, strPeriod);
            if (!service.ExistsFolder(strPeriod))
            {
                service.CreateFolder(strPeriod);
            }
            string url;
            // One subfolder is made under the period folder for each name in Users.ClientFolders.
            foreach (string folder in Users.ClientFolders)
            {
                url = URLHelper.Combine(strPeriod, folder);
                if (!service.ExistsFolder(url))
                {
                    service.CreateFolder(url);
                }
            }
        }
    }
}
