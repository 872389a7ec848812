/*
 * Builds the loader server's messages: each static method returns a new base CimeraError filled
 * with a fixed code, a message, a detail text built from its arguments, and two numbers passed
 * straight to the CimeraError constructor.
 */
using System;
using ZalvaRen.CimeraLoader.Common;

namespace ZalvaRen.CimeraLoader.Server
{
    public class CimeraLoaderServerError : CimeraError
    {
        public CimeraLoaderServerError()
        {
        }

        /// <summary>
        /// The detail text holds the exception's full ToString output, so its message, type and
        /// stack trace are all kept.
        /// </summary>
        public static CimeraError CLS001(Exception rzEx)
        {
            return new CimeraError("CLS001C", "Unhandled exception occurred", string.Format("Exception: {0}", rzEx.ToString()), 20, 0);
        }

        public static CimeraError CLS002(string rstrInvalidLoaderDir)
        {
            return new CimeraError("CLS002S", "Loader directory is invalid or does not exist. Check the config file", string.Format("Loader directory: {0}", rstrInvalidLoaderDir), 12, 0);
        }

        public static CimeraError CLS003(int rintPort, string rstrLoaderDir)
        {
            return new CimeraError("CLS003I", string.Format("Loader Server service started listening on port {0}", rintPort), string.Format("Loader directory: {0}", rstrLoaderDir), 1, 0);
        }

        public static CimeraError CLS004()
        {
            return new CimeraError("CLS004I", "Loader Server service stopped", "", 1, 0);
        }
    }
}
