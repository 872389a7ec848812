/*
 * Declares the file download service contract, which reports a missing file to clients as a
 * FileNotFoundException fault.
 */
using System.IO;
using System.ServiceModel;

namespace ZalvaRen.CimeraLoader.Server
{
    [ServiceContract]
    public interface IDownloadFiles
    {
        [OperationContract]
        [FaultContract(typeof(FileNotFoundException))]
        RemoteFile DownloadFile(DownloadRequest rzRequest);
    }
}
