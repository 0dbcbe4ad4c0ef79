/*
 * Contract for creating a contributor's folder, either from its objects or from a client id, and a
 * period folder, through a given cloud service.
 */
using System;

using Privotor.Entities;

namespace Privotor.Services
{
    public interface IFolderService
    {
        string Downloads { get; }

        string CreateContribFolder(ICloudService service, Contador client, Client contrib);
        string CreateContribFolder(ICloudService service, int clientId);
        void CreatePeriodFolder(ICloudService service, int clientId, DateTime period);
    }
}
