/*
 * Declares the loader service contract: a test call, and a file lookup that returns a numeric code
 * and fills its ref arguments.
 */
using System;
using System.ServiceModel;

namespace ZalvaRen.CimeraLoader.Server
{
    [ServiceContract]
    public interface ILoaderServer
    {
        [OperationContract]
        string Test();

        [OperationContract]
        int GetFileInfo(string rstrFileName, ref string rstrServerRootPath, ref DateTime rdteLastUpdatedUtc, ref string rstrExceptionText);
    }
}
