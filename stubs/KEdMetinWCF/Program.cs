// Starts the stand-in Kactus application server (ServidorKEdMetin) at net.tcp://localhost:{port}/KEdMetinWCF
// and serves until the process is stopped.
using System;
using System.Threading;

namespace KEdMetinWCF
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int puerto = int.Parse(args[0]);
            ServidorKEdMetin.Abrir(puerto);
            Console.WriteLine("KEdMetinWCF escucha en net.tcp://localhost:" + puerto + "/KEdMetinWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
