using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

using KEdMetinBD;
using KEdMetinWCF;

namespace KEdMetinBD.Tests
{
    // Hospeda el servidor de aplicaciones de stubs/ en un puerto libre, y deja un KEdMetin ingresado como "ana".
    public abstract class ConServidor : IDisposable
    {
        protected readonly int puerto;
        protected ServiceHost host;
        protected readonly KEdMetin kedmetin;

        protected ConServidor()
        {
            // Port 0 makes the OS pick a free loopback port. The listener stops at once so the
            // host can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorKEdMetin.Abrir(puerto);
            object salida;
            string error;
            kedmetin = Conectar();
            // Every test starts from a session logged in as "ana". Sessions made by Conectar start
            // out not logged in.
            kedmetin.ProgramLogin(new object[] { "ana" }, out salida, out error);
        }

        protected KEdMetin Conectar()
        {
            KEdMetin nuevo = new KEdMetin();
            nuevo.Set_Appserver("localhost", puerto.ToString());
            return nuevo;
        }

        // Deja caer las sesiones abiertas: el servidor se cierra y vuelve a abrir en el mismo puerto.
        protected void Reiniciar()
        {
            host.Close();
            host = ServidorKEdMetin.Abrir(puerto);
        }

        public void Dispose()
        {
            host.Close();
        }
    }
}
