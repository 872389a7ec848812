using System;
using System.IO;
using System.ServiceModel;

namespace ZalvaRen.CimeraLoader.Server
{
    /// <summary>
    /// A file sent back with streamed transfer: the stream is the only body member, so the name
    /// and length go as headers.
    /// </summary>
    [MessageContract]
    public class RemoteFile : IDisposable
    {
        [MessageHeader]
        public string FileName;

        [MessageHeader]
        public long Length;

        [MessageBodyMember]
        public Stream FileByteStream;

        public RemoteFile()
        {
        }

        public RemoteFile(FileInfo rzInfo, FileStream rzStream)
        {
            FileName = rzInfo.Name;
            Length = rzInfo.Length;
            FileByteStream = rzStream;
        }

        public void Dispose()
        {
            if (FileByteStream != null)
            {
                FileByteStream.Close();
                FileByteStream = null;
            }
        }
    }
}
