// Plain stand-in of the application server that KNmJuzgaBD talks to: it hosts the IKNmJuzgaWCF
// contract over net.tcp so the library can run here. What it answers is computed from what it
// receives; it is not the real server.
using System;
using System.ServiceModel;
using System.Threading;

namespace KNmJuzgaWCF
{
    class Program
    {
        /// <summary>
        /// Serves on the port given as first argument (8090 when none) until the process is stopped.
        /// </summary>
        static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8090";
            ServiceHost host = KNmJuzgaWCFService.Open(port);
            Console.WriteLine("Escuchando en " + host.BaseAddresses[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
