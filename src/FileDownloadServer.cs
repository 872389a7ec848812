/*
 * Serves file downloads over WCF, with a new instance for each call and no shared state.
 * DownloadFile maps the requested path into the configured loader directory. A path that escapes
 * the directory and a missing file both give the same not-found fault. Otherwise it returns the
 * file's metadata with an open read stream.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;

namespace ZalvaRen.CimeraLoader.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class FileDownloadServer : IDownloadFiles
    {
        public FileDownloadServer()
        {
        }

        public RemoteFile DownloadFile(DownloadRequest rzRequest)
        {
            string strFullPath = ResolveInLoaderDirectory(rzRequest.FilePath);
            if (strFullPath == null)
            {
                throw new FaultException<FileNotFoundException>(new FileNotFoundException("File not found on server: " + rzRequest.FilePath));
            }

            FileInfo fileInfo = new FileInfo(strFullPath);
            if (!fileInfo.Exists)
            {
                throw new FaultException<FileNotFoundException>(new FileNotFoundException("File not found on server: " + rzRequest.FilePath));
            }

            // The stream is not closed here; it leaves inside the RemoteFile for the caller to
            // read.
            FileStream fileStream = new FileStream(strFullPath, FileMode.Open, FileAccess.Read);

            return new RemoteFile(fileInfo, fileStream);
        }

        private static string ResolveInLoaderDirectory(string rstrPath)
        {
            string strRoot = ConfigurationManager.AppSettings["Loader_Directory"];
            if (string.IsNullOrEmpty(strRoot))
            {
                strRoot = ".";
            }

            // The trailing separator keeps a sibling such as loader2 from passing the prefix test
            // for loader. For example, with root C:\srv\loader\ the request ..\x.txt resolves to
            // C:\srv\x.txt, fails the test and yields null.
            string strRootFull = Path.GetFullPath(strRoot).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string strFull = Path.GetFullPath(Path.Combine(strRootFull, rstrPath));
            if (!strFull.StartsWith(strRootFull, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return strFull;
        }
    }
}
