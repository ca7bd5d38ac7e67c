/*
 * Checks each KEdMetin call once against the stub server that ConServidor hosts, using the
 * fixture's KEdMetin logged in as "ana" or a fresh connection from Conectar. xUnit builds a new
 * instance for every test, and with it a new host on a free port. The stub's provider store is
 * static, so it outlives each host, and what one test writes stays visible to the others. Each
 * test therefore writes under its own provider name, and checks on lists use Contains rather than
 * exact equality.
 */
using System;
using System.Runtime.InteropServices;

using Xunit;

namespace KEdMetinBD.Tests
{
    // Un caso por llamada de KEdMetin, por el camino de un cliente Kactus.
    public class LlamadasTests : ConServidor
    {
        /// <summary>
        /// Stores delta under proveedor through AS_ApplyUpdates on the logged-in session. Later
        /// calls in the same test then read it back from the stub's shared store.
        /// </summary>
        private object Guardar(string proveedor, object delta)
        {
            int errores;
            object owner = null;
            return kedmetin.AS_ApplyUpdates(proveedor, delta, 0, out errores, ref owner);
        }

        [Fact]
        public void SetAppserverAbreUnaSesionPropia()
        {
            // Conectar opens a separate channel that never logged in. The stub rejects its call
            // with a fault, while the fixture's own session still answers.
            KEdMetin otro = Conectar();

            Assert.Throws<COMException>(() => otro.BuscarFechaServidor());
            kedmetin.BuscarFechaServidor();
        }

        [Fact]
        public void ProgramLoginDevuelveCodigoDatosYError()
        {
            object salida;
            string error;

            int codigo = Conectar().ProgramLogin(new object[] { "luis" }, out salida, out error);

            Assert.Equal(0, codigo);
            Assert.Equal(new object[] { "luis" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void GetProviderNamesListaLosProveedores()
        {
            Guardar("NOMBRES", "x");

            // Contains is used because the static store also lists providers written by other
            // tests.
            Assert.Contains("NOMBRES", ((string)kedmetin.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void GetRecordsLeeLoGuardado()
        {
            Guardar("REGISTROS", "registros");
            int recibidos;
            object parametros = new object[] { "a", "b" };
            object owner = null;

            // The stub builds OwnerData as the trimmed CommandText, a slash and the joined Params:
            // "SELECT" + "/" + "a,b".
            object datos = kedmetin.AS_GetRecords("REGISTROS", -1, out recibidos, 0, "SELECT", ref parametros, ref owner);

            Assert.Equal("registros", datos);
            Assert.Equal(1, recibidos);
            Assert.Equal("SELECT/a,b", owner);
            // The stub leaves its Params array unchanged, yet the test expects Params to come back
            // as an empty string.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ApplyUpdatesDevuelveErroresYOwnerData()
        {
            int errores = -1;
            object owner = null;

            // errores starts at -1 so the check below shows it was overwritten. The stub returns
            // null here, and the test expects it to arrive as DBNull.Value.
            object retorno = kedmetin.AS_ApplyUpdates("CAMBIOS", "delta", 0, out errores, ref owner);

            Assert.Equal(DBNull.Value, retorno);
            Assert.Equal(0, errores);
            Assert.Equal("CAMBIOS", owner);
        }

        [Fact]
        public void GetParamsDevuelveOwnerData()
        {
            Guardar("PARAMETROS", "x");
            object owner = null;

            // The stub answers 1 because the provider exists. It sets OwnerData to the session's
            // user, "ana", from the fixture's login.
            Assert.Equal(1, kedmetin.AS_GetParams("PARAMETROS", ref owner));
            Assert.Equal("ana", owner);
        }

        [Fact]
        public void RowRequestDevuelveLaFilaYOwnerData()
        {
            object owner = null;

            Assert.Equal("fila", kedmetin.AS_RowRequest("FILAS", "fila", 3, ref owner));
            // The stub echoes the row and returns RequestType, here 3, as OwnerData.
            Assert.Equal(3, owner);
        }

        [Fact]
        public void DataRequestMandaElArreglo()
        {
            // The stub joins the provider name and the array: "DATOS" + ":" + "a,b".
            Assert.Equal("DATOS:a,b", kedmetin.AS_DataRequest("DATOS", new object[] { "a", "b" }));
        }

        [Fact]
        public void ExecuteDevuelveParamsYOwnerData()
        {
            Guardar("COMANDO", "viejo");
            object parametros = "";
            object owner = null;

            // The stub removes COMMAND's entry, hands back its old value in Params and the command
            // text in OwnerData. That is why the provider is no longer listed afterwards.
            kedmetin.AS_Execute("COMANDO", "BORRAR", ref parametros, ref owner);

            Assert.Equal("viejo", parametros);
            Assert.Equal("BORRAR", owner);
            Assert.DoesNotContain("COMANDO", ((string)kedmetin.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void GenericDevuelveCodigoYSalida()
        {
            object salida;

            // The stub returns the array's length as the code and the array reversed.
            Assert.Equal(2, kedmetin.Generic(new object[] { "a", "b" }, out salida));
            Assert.Equal(new object[] { "b", "a" }, (object[])salida);
        }

        [Fact]
        public void BuscarFechaServidorDevuelveLaFecha()
        {
            // The one-minute window on each side allows for the time the call takes.
            Assert.InRange(kedmetin.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasRegistraElPrograma()
        {
            kedmetin.ActualizarSalidas("PROGRAMA");
            object salida;
            string error;

            // ActualizarSalidas appends the program to the "SALIDAS" entry with a comma, so after
            // "X" it holds "X,PROGRAMA". EjecutarSQL then returns that string as the only element.
            kedmetin.EjecutarSQL(new object[] { "SALIDAS" }, out salida, out error);

            Assert.Contains("PROGRAMA", ((string)((object[])salida)[0]).Split(','));
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveLasRutas()
        {
            object salida;

            kedmetin.BuscarPathProgramaArreglo(new object[] { "NOMINA", "PERSONAL" }, "-p", "A", "ana", out salida);

            // A new session's company is empty, so each path is "" + "\" + name + ".exe " + "-p",
            // giving "\NOMINA.exe -p".
            Assert.Equal(new object[] { "\\NOMINA.exe -p", "\\PERSONAL.exe -p" }, (object[])salida);
        }

        [Fact]
        public void GenerarRMTDevuelveElCodigo()
        {
            Assert.Equal(3, kedmetin.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresaRigeLasRutas()
        {
            object salida;

            kedmetin.AsignaEmpresa(new object[] { "EMP1" });
            kedmetin.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "", "A", "ana", out salida);

            // The company set for this session now leads the path. The empty pStParams leaves the
            // trailing space.
            Assert.Equal("EMP1\\NOMINA.exe ", ((object[])salida)[0]);
        }

        [Fact]
        public void EjecutarSQLDevuelveCodigoDatosYError()
        {
            Guardar("TABLA", "fila");
            object salida;
            string error;

            Assert.Equal(0, kedmetin.EjecutarSQL(new object[] { "TABLA" }, out salida, out error));
            Assert.Equal(new object[] { "fila" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void TrasCaerLaSesionReingresaYRepiteLaLlamada()
        {
            Guardar("REINGRESO", "guardado");
            // Closing the host drops the fixture's session. The test expects KEdMetin to log in
            // again and repeat the call, which finds the value because the static store survives
            // the restart.
            Reiniciar();
            int recibidos;
            object parametros = "";
            object owner = null;

            Assert.Equal("guardado", kedmetin.AS_GetRecords("REINGRESO", -1, out recibidos, 0, "", ref parametros, ref owner));
        }

        [Fact]
        public void UnFaultLlegaComoCOMException()
        {
            // The stub throws a FaultException for a session that never logged in, and the test
            // expects its text as the COMException message.
            COMException error = Assert.Throws<COMException>(() => Conectar().GenerarRMT(new object[] { "a" }));

            Assert.Equal("La sesion no ha ingresado", error.Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            kedmetin.Dispose();

            // After Dispose, the test expects a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kedmetin.AS_GetProviderNames()).Message);
        }
    }
}
