// Stand-in for the maker's network helpers (namespace RaltaLia.Net).
using System;

namespace RaltaLia.Net
{
    public class LVTcpBase
    {
        /// <summary>
        /// The port of a remoting URI such as "tcp://localhost:9165/LVDacEmsAcq.rem".
        /// </summary>
        public static int ParseURIPort(string uri)
        {
            return new Uri(uri).Port;
        }
    }
}
