// Hace la parte del cliente Kactus: crea un KEdMetin, ingresa y hace una vez cada llamada.
// Uso: Ejemplo.exe servidor puerto usuario [mas datos]
using System;
using System.Runtime.InteropServices;

using KEdMetinBD;

namespace Ejemplo
{
    public static class Program
    {
        /// <summary>
        /// The server and port come from args[0] and args[1]. Everything from args[2] on, starting
        /// with the user, becomes the data sent to the calls. For "Ejemplo.exe srv 9000 ana EMP1",
        /// datos is {"ana", "EMP1"} and texto is "ana EMP1".
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Uso: Ejemplo.exe servidor puerto usuario [mas datos]");
                return;
            }
            object[] datos = new object[args.Length - 2];
            Array.Copy(args, 2, datos, 0, datos.Length);
            string proveedor = "EJEMPLO";
            string texto = string.Join(" ", datos);

            KEdMetin kedmetin = new KEdMetin();
            kedmetin.Set_Appserver(args[0], args[1]);
            object salida;
            string error;
            // The calls below run only when the login returns code 0. On any other code, only the
            // login result is printed before the channel is disposed.
            int codigo = kedmetin.ProgramLogin(datos, out salida, out error);
            Console.WriteLine("ProgramLogin: " + codigo + " " + Texto(salida) + " error=" + error);
            if (codigo == 0)
            {
                int numero = 0;
                object owner = null;
                // The lambdas below capture parametros and owner and pass them by ref, so each
                // call starts from what the earlier ones wrote back. parametros begins as the user
                // data.
                object parametros = datos;
                Llamar("AS_GetProviderNames", () => Texto(kedmetin.AS_GetProviderNames()));
                Llamar("AS_GetRecords", () => Texto(kedmetin.AS_GetRecords(proveedor, -1, out numero, 0, "", ref parametros, ref owner)) + " RecsOut=" + numero + " OwnerData=" + Texto(owner));
                Llamar("AS_ApplyUpdates", () => Texto(kedmetin.AS_ApplyUpdates(proveedor, texto, 0, out numero, ref owner)) + " ErrorCount=" + numero + " OwnerData=" + Texto(owner));
                Llamar("AS_GetParams", () => Texto(kedmetin.AS_GetParams(proveedor, ref owner)) + " OwnerData=" + Texto(owner));
                Llamar("AS_RowRequest", () => Texto(kedmetin.AS_RowRequest(proveedor, texto, 1, ref owner)) + " OwnerData=" + Texto(owner));
                Llamar("AS_DataRequest", () => Texto(kedmetin.AS_DataRequest(proveedor, datos)));
                // AS_Execute returns nothing, so the lambda reports the Params and OwnerData it
                // got back instead.
                Llamar("AS_Execute", () => { kedmetin.AS_Execute(proveedor, "BORRAR", ref parametros, ref owner); return "Params=" + Texto(parametros) + " OwnerData=" + Texto(owner); });
                Llamar("Generic", () => kedmetin.Generic(datos, out salida) + " " + Texto(salida));
                Llamar("BuscarFechaServidor", () => Texto(kedmetin.BuscarFechaServidor()));
                Llamar("ActualizarSalidas", () => { kedmetin.ActualizarSalidas(proveedor); return "ok"; });
                Llamar("BuscarPathProgramaArreglo", () => { kedmetin.BuscarPathProgramaArreglo(datos, "", "A", args[2], out salida); return Texto(salida); });
                Llamar("GenerarRMT", () => Texto(kedmetin.GenerarRMT(datos)));
                Llamar("AsignaEmpresa", () => { kedmetin.AsignaEmpresa(datos); return "ok"; });
                Llamar("EjecutarSQL", () => kedmetin.EjecutarSQL(new object[] { "SALIDAS" }, out salida, out error) + " " + Texto(salida) + " error=" + error);
            }
            // Runs whether or not the login succeeded.
            kedmetin.Dispose();
        }

        /// <summary>
        /// Runs one call and prints its result under its name. A COMException is printed as text,
        /// so the remaining calls still run; any other exception ends the program.
        /// </summary>
        private static void Llamar(string nombre, Func<string> llamada)
        {
            try
            {
                Console.WriteLine(nombre + ": " + llamada());
            }
            catch (COMException ex)
            {
                Console.WriteLine(nombre + ": COMException " + ex.Message);
            }
        }

        /// <summary>
        /// Formats a result for printing. An object array becomes its elements in braces, so {"a",
        /// "b"} prints as "{a, b}". null prints as "null", and anything else goes through
        /// Convert.ToString.
        /// </summary>
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo != null)
            {
                return "{" + string.Join(", ", arreglo) + "}";
            }
            return valor == null ? "null" : Convert.ToString(valor);
        }
    }
}
