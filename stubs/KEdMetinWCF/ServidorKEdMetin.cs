// Stand-in for the Kactus application server, which can't be had here: it implements the contract
// IKEdMetinWCF of KEdMetinBD and answers each call from what the call sends. AS_ApplyUpdates keeps
// the Delta under its provider in a store that all sessions share; the AS_ calls, ActualizarSalidas
// and EjecutarSQL read or change that store. Every call but ProgramLogin needs a logged-in session.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;

using KEdMetinBD.ServiceReference;

namespace KEdMetinWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKEdMetin : IKEdMetinWCF
    {
        private static readonly ConcurrentDictionary<string, object> proveedores = new ConcurrentDictionary<string, object>();

        private string usuario;
        private string empresa = "";

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKEdMetin));
            host.AddServiceEndpoint(typeof(IKEdMetinWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KEdMetinWCF");
            host.Open();
            return host;
        }

        private void Verificar()
        {
            if (usuario == null)
            {
                throw new FaultException("La sesion no ha ingresado");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string nombre = Convert.ToString(pDataIN[0]);
            if (nombre == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario no valido";
                return 1;
            }
            usuario = nombre;
            pDataOUT = new object[] { nombre };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Verificar();
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            OwnerData = ProviderName;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Verificar();
            object datos;
            proveedores.TryGetValue(ProviderName, out datos);
            RecsOut = datos == null ? 0 : 1;
            OwnerData = CommandText.Trim() + "/" + string.Join(",", Params);
            return datos;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Verificar();
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Verificar();
            return string.Join(",", proveedores.Keys.OrderBy(nombre => nombre));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Verificar();
            OwnerData = usuario;
            return proveedores.ContainsKey(ProviderName) ? 1 : 0;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Verificar();
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Verificar();
            object anterior;
            proveedores.TryRemove(ProviderName, out anterior);
            Params = anterior;
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Verificar();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Verificar();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Verificar();
            proveedores.AddOrUpdate("SALIDAS", pStCodProg, (clave, salidas) => salidas + "," + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Verificar();
            pDataOUT = pArrPrograma.Select(programa => (object)(empresa + "\\" + programa + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Verificar();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Verificar();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Verificar();
            object datos;
            if (!proveedores.TryGetValue(Convert.ToString(pDataIN[0]), out datos))
            {
                pDataOUT = new object[0];
                pStError = "No existe la tabla " + pDataIN[0];
                return 1;
            }
            pDataOUT = new object[] { datos };
            pStError = "";
            return 0;
        }
    }
}
