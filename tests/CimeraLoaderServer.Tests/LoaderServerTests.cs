/*
 * Exercises the server both through real HTTP channels and by calling the service classes
 * directly. The constructor creates the loader folder holding a.txt and writes outside.txt one
 * level above it, and Dispose removes the folder. The tests pin the GetFileInfo codes: 0 on
 * success, 8 without the loader folder, 9 for a missing file or one reached through "..", and 10
 * for an invalid name. A download from outside the folder must fault the same way as a missing
 * file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace ZalvaRen.CimeraLoader.Server.Tests
{
    /// <summary>
    /// App.config points Loader_Directory at "loader" in the working folder; each test makes it anew,
    /// with a file beside it.
    /// </summary>
    public class LoaderServerTests : IDisposable
    {
        private readonly string strLoaderDir = Path.GetFullPath("loader");
        /// <summary>
        /// These fields only receive the ref outputs of GetFileInfo and are reused across the calls
        /// in a test.
        /// </summary>
        private string strRoot, strExceptionText;
        private DateTime dteUpdated;

        public LoaderServerTests()
        {
            Directory.CreateDirectory(strLoaderDir);
            File.WriteAllText(Path.Combine(strLoaderDir, "a.txt"), "hello");
            File.WriteAllText("outside.txt", "secret");
        }

        public void Dispose()
        {
            if (Directory.Exists(strLoaderDir))
            {
                Directory.Delete(strLoaderDir, true);
            }
        }

        [Fact]
        public void StartedServerAnswersClients()
        {
            // Binding to port 0 lets the system pick a free port. The listener is stopped at once
            // so the service host can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int intPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string strBaseAddress = "http://localhost:" + intPort + "/";

            ServiceHost[] hosts = Program.Start(intPort);
            try
            {
                ILoaderServer loader = ChannelFactory<ILoaderServer>.CreateChannel(new BasicHttpBinding(), new EndpointAddress(strBaseAddress + "LoaderServer"));
                Assert.Equal("TEST", loader.Test());
                Assert.Equal(0, loader.GetFileInfo("a.txt", ref strRoot, ref dteUpdated, ref strExceptionText));
                // The root comes back as the bare folder name, not the full path.
                Assert.Equal("loader", strRoot);
                // The reported time must equal the file's UTC last write time exactly.
                Assert.Equal(File.GetLastWriteTimeUtc(Path.Combine(strLoaderDir, "a.txt")), dteUpdated);

                IDownloadFiles download = ChannelFactory<IDownloadFiles>.CreateChannel(new BasicHttpBinding { TransferMode = TransferMode.Streamed }, new EndpointAddress(strBaseAddress + "FileDownloadServer"));
                // Disposing the RemoteFile closes the received stream.
                using (RemoteFile file = download.DownloadFile(new DownloadRequest { FilePath = "a.txt" }))
                {
                    Assert.Equal("hello", new StreamReader(file.FileByteStream).ReadToEnd());
                }
                // A missing file reaches the client as the typed fault that the contract declares.
                Assert.Throws<FaultException<FileNotFoundException>>(() => download.DownloadFile(new DownloadRequest { FilePath = "missing.txt" }));
            }
            finally
            {
                // Closing the hosts in finally frees the port even when an assertion fails.
                foreach (ServiceHost host in hosts)
                {
                    host.Close();
                }
            }
        }

        [Fact]
        public void WithoutLoaderFolderStartPrintsCLS002AndGetFileInfoGives8()
        {
            // With the folder gone, Start fails its check, and Dispose's Exists test then skips
            // the deletion.
            Directory.Delete(strLoaderDir, true);
            StringWriter output = new StringWriter();
            // Console output is redirected so that the CLS002 line Print writes can be inspected.
            Console.SetOut(output);

            // Port 0 is never bound here, because the folder check returns null first.
            Assert.Null(Program.Start(0));
            Assert.StartsWith("CLS002S", output.ToString());
            Assert.Equal(8, new LoaderServer().GetFileInfo("a.txt", ref strRoot, ref dteUpdated, ref strExceptionText));
        }

        [Fact]
        public void GetFileInfoCodesMissingOutsideAndBadNames()
        {
            LoaderServer server = new LoaderServer();

            Assert.Equal(9, server.GetFileInfo("missing.txt", ref strRoot, ref dteUpdated, ref strExceptionText));
            // A path that climbs out through ".." counts as not found, even though outside.txt
            // exists.
            Assert.Equal(9, server.GetFileInfo("../outside.txt", ref strRoot, ref dteUpdated, ref strExceptionText));
            // An embedded NUL makes the name invalid, which gives 10 and fills in the exception
            // text.
            Assert.Equal(10, server.GetFileInfo("a\0.txt", ref strRoot, ref dteUpdated, ref strExceptionText));
            Assert.Contains("Exception", strExceptionText);
        }

        [Fact]
        public void DownloadFileFaultsForFileOutsideFolder()
        {
            // Called directly, with no host, the outside path still raises the typed fault.
            Assert.Throws<FaultException<FileNotFoundException>>(() => new FileDownloadServer().DownloadFile(new DownloadRequest { FilePath = "../outside.txt" }));
        }
    }
}
