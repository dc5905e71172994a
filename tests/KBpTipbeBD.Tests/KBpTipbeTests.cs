using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KBpTipbeBD;
using KBpTipbeWCF;
using Xunit;

namespace KBpTipbeBD.Tests
{
    // Each test opens the stand-in app server in this process and drives KBpTipbe as the Delphi COM caller does.
    public class KBpTipbeTests : IDisposable
    {
        readonly int puerto;
        ServiceHost host;
        readonly KBpTipbe tipbe = new KBpTipbe();
        /// <summary>
        /// This is passed by ref to every call and starts as null.
        /// </summary>
        object ownerData;
        object datos;
        string error;

        public KBpTipbeTests()
        {
            // Port 0 makes the system pick a free port. The listener is stopped right away so the
            // host can bind that port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = TipbeService.Abrir(puerto, "admin", "clave");
            tipbe.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            host.Close();
        }

        void Ingresar()
        {
            // These are the credentials given to Abrir in the constructor, so the login must
            // return 0.
            Assert.Equal(0, tipbe.ProgramLogin(new object[] { "admin", "clave" }, out datos, out error));
        }

        void ReiniciarServidor(string clave)
        {
            // Closing the host ends the session. Abrir then replaces the static user and password,
            // so a new password takes effect for the next login.
            host.Close();
            host = TipbeService.Abrir(puerto, "admin", clave);
        }

        void Escribir(string proveedor, string registros)
        {
            int errores;
            Assert.Equal(DBNull.Value, tipbe.AS_ApplyUpdates(proveedor, registros, 0, out errores, ref ownerData));
            Assert.Equal(0, errores);
        }

        object Leer(string proveedor, int cantidad, out int leidos)
        {
            // GetRecords is called with DBNull.Value as its parameters, as in the example client.
            object parametros = DBNull.Value;
            return tipbe.AS_GetRecords(proveedor, cantidad, out leidos, 0, null, ref parametros, ref ownerData);
        }

        [Fact]
        public void ProgramLogin_ReturnsServerDataOrItsErrorText()
        {
            Ingresar();
            Assert.Equal(new object[] { "admin" }, datos);
            Assert.Equal(1, tipbe.ProgramLogin(new object[] { "admin", "mala" }, out datos, out error));
            Assert.Equal("Usuario o clave no válidos", error);
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_ReadsTheRecordsBack()
        {
            Ingresar();
            Escribir("clientes", "1;Ana\n2;Luis\n3;Eva");
            int leidos;
            Assert.Equal("1;Ana\n2;Luis\n3;Eva", Leer("clientes", -1, out leidos));
            Assert.Equal(3, leidos);
            Assert.Equal("1;Ana\n2;Luis", Leer("clientes", 2, out leidos));
            Assert.Equal(2, leidos);
            // Provider names arrive as one string with one name per line.
            Assert.Contains("clientes", ((string)tipbe.AS_GetProviderNames()).Split('\n'));
        }

        [Fact]
        public void ExecuteParamsRowAndDataRequests_ReachTheProvider()
        {
            Ingresar();
            object parametros = "codigo=7";
            tipbe.AS_Execute("nomina", "UPDATE", ref parametros, ref ownerData);
            // AS_Execute stores Params under the provider, and AS_GetParams returns the stored
            // value.
            Assert.Equal("codigo=7", tipbe.AS_GetParams("nomina", ref ownerData));
            Escribir("nomina", "7;Pago\n8;Prima");
            // RowRequest gives the first record that starts with the row text: "8" matches
            // "8;Prima", not "7;Pago".
            Assert.Equal("8;Prima", tipbe.AS_RowRequest("nomina", "8", 0, ref ownerData));
            Assert.Equal("a\nb", tipbe.AS_DataRequest("nomina", new object[] { "a", "b" }));
            Assert.Equal("", tipbe.AS_DataRequest("nomina", DBNull.Value));
        }

        [Fact]
        public void Generic_EchoesItsInput_AndServerDateIsRead()
        {
            Ingresar();
            object salida;
            Assert.Equal(2, tipbe.Generic(new object[] { "x", "y" }, out salida));
            Assert.Equal(new object[] { "x", "y" }, salida);
            Assert.Equal(1, tipbe.Generic(DBNull.Value, out salida));
            // Allows one minute either way between client and server clocks.
            Assert.InRange(tipbe.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresa_GivesTheProgramPaths()
        {
            Ingresar();
            tipbe.AsignaEmpresa(new object[] { "EMP1" });
            object rutas;
            tipbe.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "", "U", "admin", out rutas);
            Assert.Equal(new object[] { "EMP1/P01", "EMP1/P02" }, rutas);
            tipbe.ActualizarSalidas("P01");
            Assert.Equal(3, tipbe.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQL_ReturnsItsData_AndRefusesAnEmptyStatement()
        {
            Ingresar();
            Assert.Equal(0, tipbe.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, datos);
            Assert.Equal(1, tipbe.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void CallBeforeLogin_ReachesTheCallerAsComExceptionWithTheServerText()
        {
            var ex = Assert.Throws<COMException>(() => tipbe.AS_GetProviderNames());
            Assert.Contains("Debe ingresar al sistema", ex.Message);
        }

        [Fact]
        public void LostSession_IsOpenedAgainWithTheSavedLogin()
        {
            Ingresar();
            Escribir("sesion", "1;Uno");
            ReiniciarServidor("clave");
            int leidos;
            Assert.Equal("1;Uno", Leer("sesion", -1, out leidos));
            // A second restart checks that reconnection also works for a call other than
            // GetRecords.
            ReiniciarServidor("clave");
            Assert.Equal(0, tipbe.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
        }

        [Fact]
        public void LostSession_WithChangedPassword_GivesTheLoginError()
        {
            Ingresar();
            // After the restart the saved password no longer matches, so the new login fails and
            // its error text surfaces as a COMException.
            ReiniciarServidor("otra");
            int leidos;
            var ex = Assert.Throws<COMException>(() => Leer("clientes", -1, out leidos));
            Assert.Contains("Usuario o clave no válidos", ex.Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Ingresar();
            tipbe.Dispose();
            // After Dispose any server call must fail with a COMException.
            Assert.Throws<COMException>(() => tipbe.BuscarFechaServidor());
        }
    }
}
