/*
 * Hosts the loader and download services over basic HTTP on the configured port until a line is
 * read from standard input. Main reads Loader_Port and passes it to Start, which checks
 * Loader_Directory and opens one host per service. A null result from Start makes Main exit with
 * 1. After input, Main closes every host, prints CLS004 and returns 0, and Print renders each
 * coded message as one console line.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using ZalvaRen.CimeraLoader.Common;

namespace ZalvaRen.CimeraLoader.Server
{
    public static class Program
    {
        public static int Main()
        {
            // Any unhandled exception is printed as CLS001, in the same console format.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Print(CimeraLoaderServerError.CLS001((Exception)e.ExceptionObject));

            // A missing or non-numeric Loader_Port makes int.Parse throw, which reaches the
            // handler above.
            ServiceHost[] hosts = Start(int.Parse(ConfigurationManager.AppSettings["Loader_Port"]));
            if (hosts == null)
            {
                return 1;
            }

            // Blocks until a line, or end of input, arrives; the hosts serve requests meanwhile.
            Console.ReadLine();
            foreach (ServiceHost host in hosts)
            {
                host.Close();
            }

            Print(CimeraLoaderServerError.CLS004());
            return 0;
        }

        /// <summary>
        /// Opens both services at http://localhost:{port}/, or prints CLS002 and opens nothing when
        /// Loader_Directory is not an existing folder.
        /// </summary>
        public static ServiceHost[] Start(int rintPort)
        {
            string strLoaderDir = ConfigurationManager.AppSettings["Loader_Directory"];
            if (!Directory.Exists(strLoaderDir))
            {
                Print(CimeraLoaderServerError.CLS002(strLoaderDir));
                return null;
            }

            string strBaseAddress = string.Format("http://localhost:{0}/", rintPort);

            ServiceHost loaderHost = new ServiceHost(typeof(LoaderServer));
            loaderHost.AddServiceEndpoint(typeof(ILoaderServer), new BasicHttpBinding(), strBaseAddress + "LoaderServer");
            ServiceHost downloadHost = new ServiceHost(typeof(FileDownloadServer));
            // Streamed transfer sends the file body as a stream rather than buffering it, so
            // clients must use a matching binding, as the tests do.
            downloadHost.AddServiceEndpoint(typeof(IDownloadFiles), new BasicHttpBinding { TransferMode = TransferMode.Streamed }, strBaseAddress + "FileDownloadServer");
            loaderHost.Open();
            downloadHost.Open();

            Print(CimeraLoaderServerError.CLS003(rintPort, strLoaderDir));
            return new[] { loaderHost, downloadHost };
        }

        private static void Print(CimeraError rzError)
        {
            // TrimEnd drops what an empty detail leaves behind: code X, message M and a null
            // detail give "X: M. ", which is printed as "X: M.".
            Console.WriteLine(string.Format("{0}: {1}. {2}", rzError.Code, rzError.Message, rzError.Detail).TrimEnd());
        }
    }
}
