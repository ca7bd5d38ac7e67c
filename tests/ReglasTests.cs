/*
 * Checks what KEdMetin does when the stub's session drops, and how it converts DBNull and null
 * before they reach the stub. Reiniciar closes the host and reopens it on the same port, so the
 * next call from an existing KEdMetin meets a server with no session for it.
 */
using System;
using System.Runtime.InteropServices;

using Xunit;

namespace KEdMetinBD.Tests
{
    // Reingreso tras caer la sesion, errores y conversiones de DBNull y null.
    public class ReglasTests : ConServidor
    {
        [Fact]
        public void ApplyUpdatesYEjecutarSQLReingresanTrasCaerLaSesion()
        {
            int errores;
            object owner = null;
            object salida;
            string error;

            Reiniciar();
            // After each restart, the test expects the call to succeed on a new login. The second
            // one reads "fila" from the static store that survived.
            Assert.Equal(DBNull.Value, kedmetin.AS_ApplyUpdates("TABLA_R", "fila", 0, out errores, ref owner));
            Reiniciar();
            Assert.Equal(0, kedmetin.EjecutarSQL(new object[] { "TABLA_R" }, out salida, out error));
            Assert.Equal(new object[] { "fila" }, (object[])salida);
        }

        [Fact]
        public void ReingresoRechazadoLlegaComoCOMExceptionConElErrorDelServidor()
        {
            KEdMetin rechazado = Conectar();
            object salida;
            string error;
            Assert.Equal(1, rechazado.ProgramLogin(new object[] { "" }, out salida, out error));
            Assert.Equal("Usuario no valido", error);
            Reiniciar();
            int recibidos;
            object parametros = "";
            object owner = null;

            // This connection's own login was refused. After the drop, the test expects the
            // retried call to fail with the server's login error as the COMException message.
            COMException excepcion = Assert.Throws<COMException>(() => rechazado.AS_GetRecords("P", -1, out recibidos, 0, "", ref parametros, ref owner));

            Assert.Equal("Usuario no valido", excepcion.Message);
        }

        [Fact]
        public void SesionCaidaEnLoginDevuelveUnoConElError()
        {
            object salida;
            string error;
            Reiniciar();

            // On a dropped session, the test expects ProgramLogin to return 1 with a non-empty
            // error rather than throw.
            Assert.Equal(1, kedmetin.ProgramLogin(new object[] { "ana" }, out salida, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void SesionCaidaEnGenericDaElMensajeDeInactividad()
        {
            object salida;
            Reiniciar();

            // Unlike the calls above that log in again, Generic on a dropped session is expected
            // to throw with the inactivity message.
            COMException excepcion = Assert.Throws<COMException>(() => kedmetin.Generic(new object[] { "a" }, out salida));

            Assert.Contains("El tiempo de inactividad ha sido superado", excepcion.Message);
        }

        [Fact]
        public void GetRecordsConvierteCommandTextNuloYParams()
        {
            int recibidos;
            object owner = null;
            object parametros = DBNull.Value;

            // For owner to be "/", the stub must have received an empty command text and an empty
            // Params array in place of null and DBNull.
            kedmetin.AS_GetRecords("P", -1, out recibidos, 0, null, ref parametros, ref owner);
            Assert.Equal("/", owner);

            parametros = "uno";
            // A single string travels as a one-element array, giving "/uno", and Params again
            // comes back as "".
            kedmetin.AS_GetRecords("P", -1, out recibidos, 0, "", ref parametros, ref owner);
            Assert.Equal("/uno", owner);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void DataRequestYGenericMandanDBNullComoTextoVacio()
        {
            object salida;

            // DBNull reaches the stub as {""}, so DataRequest joins to "P:", and Generic returns
            // length 1 with {""} reversed.
            Assert.Equal("P:", kedmetin.AS_DataRequest("P", DBNull.Value));
            Assert.Equal(1, kedmetin.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
        }
    }
}
