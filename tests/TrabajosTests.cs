using System;
using System.Runtime.InteropServices;

using Xunit;

namespace KEdMetinBD.Tests
{
    // Un caso por trabajo de ../shared/JOBS.md, por el camino de un cliente Kactus.
    public class TrabajosTests : ConServidor
    {
        private object Guardar(string proveedor, object delta)
        {
            int errores;
            object owner = null;
            return kedmetin.AS_ApplyUpdates(proveedor, delta, 0, out errores, ref owner);
        }

        [Fact]
        public void Job01_SetAppserverAbreUnaSesionPropia()
        {
            KEdMetin otro = Conectar();

            Assert.Throws<COMException>(() => otro.BuscarFechaServidor());
            kedmetin.BuscarFechaServidor();
        }

        [Fact]
        public void Job02_ProgramLoginDevuelveCodigoDatosYError()
        {
            object salida;
            string error;

            int codigo = Conectar().ProgramLogin(new object[] { "luis" }, out salida, out error);

            Assert.Equal(0, codigo);
            Assert.Equal(new object[] { "luis" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void Job03_GetProviderNamesListaLosProveedores()
        {
            Guardar("PROV03", "x");

            Assert.Contains("PROV03", ((string)kedmetin.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void Job04_GetRecordsLeeLoGuardado()
        {
            Guardar("PROV04", "registros");
            int recibidos;
            object parametros = new object[] { "a", "b" };
            object owner = null;

            object datos = kedmetin.AS_GetRecords("PROV04", -1, out recibidos, 0, "SELECT", ref parametros, ref owner);

            Assert.Equal("registros", datos);
            Assert.Equal(1, recibidos);
            Assert.Equal("SELECT/a,b", owner);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void Job05_ApplyUpdatesDevuelveErroresYOwnerData()
        {
            int errores = -1;
            object owner = null;

            object retorno = kedmetin.AS_ApplyUpdates("PROV05", "delta", 0, out errores, ref owner);

            Assert.Equal(DBNull.Value, retorno);
            Assert.Equal(0, errores);
            Assert.Equal("PROV05", owner);
        }

        [Fact]
        public void Job06_GetParamsDevuelveOwnerData()
        {
            Guardar("PROV06", "x");
            object owner = null;

            Assert.Equal(1, kedmetin.AS_GetParams("PROV06", ref owner));
            Assert.Equal("ana", owner);
        }

        [Fact]
        public void Job07_RowRequest()
        {
            object owner = null;

            Assert.Equal("fila", kedmetin.AS_RowRequest("PROV07", "fila", 3, ref owner));
            Assert.Equal(3, owner);
        }

        [Fact]
        public void Job08_DataRequest()
        {
            Assert.Equal("PROV08:a,b", kedmetin.AS_DataRequest("PROV08", new object[] { "a", "b" }));
        }

        [Fact]
        public void Job09_ExecuteDevuelveParamsYOwnerData()
        {
            Guardar("PROV09", "viejo");
            object parametros = "";
            object owner = null;

            kedmetin.AS_Execute("PROV09", "BORRAR", ref parametros, ref owner);

            Assert.Equal("viejo", parametros);
            Assert.Equal("BORRAR", owner);
            Assert.DoesNotContain("PROV09", ((string)kedmetin.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void Job10_Generic()
        {
            object salida;

            Assert.Equal(2, kedmetin.Generic(new object[] { "a", "b" }, out salida));
            Assert.Equal(new object[] { "b", "a" }, (object[])salida);
        }

        [Fact]
        public void Job11_BuscarFechaServidor()
        {
            Assert.InRange(kedmetin.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Job12_ActualizarSalidasRegistraElPrograma()
        {
            kedmetin.ActualizarSalidas("PRG12");
            object salida;
            string error;

            kedmetin.EjecutarSQL(new object[] { "SALIDAS" }, out salida, out error);

            Assert.Contains("PRG12", ((string)((object[])salida)[0]).Split(','));
        }

        [Fact]
        public void Job13_BuscarPathProgramaArreglo()
        {
            object salida;

            kedmetin.BuscarPathProgramaArreglo(new object[] { "NOMINA", "PERSONAL" }, "-p", "A", "ana", out salida);

            Assert.Equal(new object[] { "\\NOMINA.exe -p", "\\PERSONAL.exe -p" }, (object[])salida);
        }

        [Fact]
        public void Job14_GenerarRMT()
        {
            Assert.Equal(3, kedmetin.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void Job15_AsignaEmpresaRigeLasRutas()
        {
            object salida;

            kedmetin.AsignaEmpresa(new object[] { "EMP1" });
            kedmetin.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "", "A", "ana", out salida);

            Assert.Equal("EMP1\\NOMINA.exe ", ((object[])salida)[0]);
        }

        [Fact]
        public void Job16_EjecutarSQL()
        {
            Guardar("TABLA16", "fila");
            object salida;
            string error;

            Assert.Equal(0, kedmetin.EjecutarSQL(new object[] { "TABLA16" }, out salida, out error));
            Assert.Equal(new object[] { "fila" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void Job17_TrasCaerLaSesionReingresaYRepiteLaLlamada()
        {
            Guardar("PROV17", "guardado");
            Reiniciar();
            int recibidos;
            object parametros = "";
            object owner = null;

            Assert.Equal("guardado", kedmetin.AS_GetRecords("PROV17", -1, out recibidos, 0, "", ref parametros, ref owner));
        }

        [Fact]
        public void Job18_UnFaultLlegaComoCOMException()
        {
            COMException error = Assert.Throws<COMException>(() => Conectar().GenerarRMT(new object[] { "a" }));

            Assert.Equal("La sesion no ha ingresado", error.Message);
        }

        [Fact]
        public void Job19_DisposeCierraElCanal()
        {
            kedmetin.Dispose();

            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kedmetin.AS_GetProviderNames()).Message);
        }
    }
}
