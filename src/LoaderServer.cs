/*
 * Answers WCF loader queries with a fresh instance per call. GetFileInfo reports through its
 * return code and ref parameters: 0 with the file's last write time in UTC, 8 when the configured
 * loader directory is missing, 9 when the name resolves outside that directory or to no file, and
 * 10 with the exception text when anything throws.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;

namespace ZalvaRen.CimeraLoader.Server
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class LoaderServer : ILoaderServer
    {
        public LoaderServer()
        {
        }

        public string Test()
        {
            return "TEST";
        }

        public int GetFileInfo(string rstrFileName, ref string rstrServerRootPath, ref DateTime rdteLastUpdatedUtc, ref string rstrExceptionText)
        {
            try
            {
                // Get loader base path
                rstrServerRootPath = ConfigurationManager.AppSettings["Loader_Directory"];

                // Check if dir exists
                if (!Directory.Exists(rstrServerRootPath))
                {
                    // An unset Loader_Directory also lands here, since Directory.Exists returns
                    // false for null. The configured root is already in the ref parameter for
                    // codes 0, 8 and 9.
                    return 8;
                }

                string strRootFull = Path.GetFullPath(rstrServerRootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string strFullPath = Path.GetFullPath(Path.Combine(rstrServerRootPath, rstrFileName));

                // Check if file exists
                if (!strFullPath.StartsWith(strRootFull, StringComparison.OrdinalIgnoreCase) || !File.Exists(strFullPath))
                {
                    return 9;
                }

                // Get file info
                FileInfo zinfo = new FileInfo(strFullPath);
                rdteLastUpdatedUtc = zinfo.LastWriteTime.ToUniversalTime();

                return 0;
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, and control falls through to return 10.
                rstrExceptionText = ex.ToString();
            }

            return 10;
        }
    }
}
