using System.ServiceModel;

namespace ZalvaRen.CimeraLoader.Server
{
    [MessageContract]
    public class DownloadRequest
    {
        /// <summary>
        /// The file's path relative to the loader folder.
        /// </summary>
        [MessageBodyMember]
        public string FilePath;
    }
}
