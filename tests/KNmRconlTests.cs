using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KNmRconlBD.Tests
{
    //Cada prueba abre el servidor sustituto en un puerto libre y llama a KNmRconl como el cliente MIDAS
    public class KNmRconlTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own client; Ingresar points it at this test's port through
        /// Set_Appserver.
        /// </summary>
        private KNmRconl server = new KNmRconl();
        private ServiceHost host;
        private int puerto;

        public KNmRconlTests()
        {
            // Port 0 lets the operating system choose a free loopback port. The listener is
            // stopped at once so that the host can bind that same port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = AppServerService.Abrir(puerto);
        }

        public void Dispose()
        {
            // Abort is used rather than Close, so teardown does not wait on client sessions that
            // are still open.
            host.Abort();
        }

        private int Ingresar(string usuario, out object dataOut, out string error)
        {
            // Set_Appserver runs before every login, so each login starts on a fresh session;
            // SetAppserver_AbreUnaSesionNueva shows that calling it again drops the logged-in
            // session.
            server.Set_Appserver("localhost:" + puerto, "KNmRconlWCF");
            return server.ProgramLogin(new object[] { usuario, "clave" }, out dataOut, out error);
        }

        private void Ingresar()
        {
            object dataOut;
            string error;
            // A result of 0 means user ana was accepted.
            Assert.Equal(0, Ingresar("ana", out dataOut, out error));
        }

        private void ReiniciarServidor()
        {
            // Aborting drops every open session and the user each one held. The static provider
            // data survives because the server runs in this process. The new host on the same port
            // starts with no logged-in sessions.
            host.Abort();
            host = AppServerService.Abrir(puerto);
        }

        private static string Salida(Action llamada)
        {
            // Console output is redirected only for the duration of the call and is restored in
            // finally, even when the call throws. The in-process server writes to the same
            // process-wide Console, which is what lets its lines be captured here.
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            Console.SetOut(salida);
            try
            {
                llamada();
            }
            finally
            {
                Console.SetOut(consola);
            }
            return salida.ToString();
        }

        [Fact]
        public void SetAppserver_AbreUnaSesionNueva()
        {
            Ingresar();
            server.BuscarFechaServidor();
            server.Set_Appserver("localhost:" + puerto, "KNmRconlWCF");
            // The new channel reaches the server as a session with no user, and the server's fault
            // is expected to arrive as a COMException.
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOError()
        {
            object dataOut;
            string error;
            Assert.Equal(0, Ingresar("ana", out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal(1, Ingresar("", out dataOut, out error));
            Assert.Equal("Usuario no valido", error);
        }

        [Fact]
        public void Generic_PasaLosDatos()
        {
            Ingresar();
            object dataOut;
            Assert.Equal(2, server.Generic(new object[] { "NM", 7 }, out dataOut));
            Assert.Equal(new object[] { "NM", 7 }, dataOut);
            // DBNull.Value as input is expected to reach the server as a one-item array holding an
            // empty string, so the echo count is 1.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaHoraDelServidor()
        {
            Ingresar();
            // A one-minute window on each side allows for the time between the server's clock read
            // and this one, both taken on this machine.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresa_LleganAlServidor()
        {
            Ingresar();
            Assert.Contains("ActualizarSalidas: KNmRconl", Salida(() => server.ActualizarSalidas("KNmRconl")));
            Assert.Contains("AsignaEmpresa: 1, Empresa", Salida(() => server.AsignaEmpresa(new object[] { 1, "Empresa" })));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLasRutas()
        {
            Ingresar();
            object dataOut;
            server.BuscarPathProgramaArreglo(new object[] { "KNmRconl", "KNmEmple" }, "?1", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "A/ana/KNmRconl?1", "A/ana/KNmEmple?1" }, dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveLaRespuesta()
        {
            Ingresar();
            Assert.Equal(2, server.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveDatosYError()
        {
            Ingresar();
            object dataOut;
            string error;
            Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Escrituras_GuardanEnElProveedor()
        {
            Ingresar();
            int errores;
            object ownerData = "";
            object parametros = "P1=1";
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("DspEscritura", new byte[] { 1, 2 }, -1, out errores, ref ownerData));
            Assert.Equal(0, errores);
            server.AS_Execute("DspEscritura", "UPDATE", ref parametros, ref ownerData);
            Assert.Equal("P1=1", server.AS_GetParams("DspEscritura", ref ownerData));
        }

        [Fact]
        public void Lecturas_DevuelvenLoGuardado()
        {
            Ingresar();
            int errores, registros;
            object ownerData = "";
            object parametros = DBNull.Value;
            server.AS_ApplyUpdates("DspLectura", new byte[] { 1, 2, 3 }, -1, out errores, ref ownerData);
            Assert.Equal(new byte[] { 1, 2, 3 }, server.AS_GetRecords("DspLectura", -1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            // Provider names come back as one comma-joined string built from both static
            // dictionaries. Providers from other tests may therefore appear as well, so only
            // membership is checked.
            Assert.Contains("DspLectura", ((string)server.AS_GetProviderNames()).Split(','));
            Assert.Equal("D1, D2", server.AS_DataRequest("DspLectura", new object[] { "D1", "D2" }));
            // DBNull data is expected to arrive as a single empty-string item, which the server's
            // join turns into an empty string.
            Assert.Equal("", server.AS_DataRequest("DspLectura", DBNull.Value));
            Assert.Equal("E1", server.AS_RowRequest("DspLectura", "E1", 1, ref ownerData));
        }

        [Fact]
        public void SesionPerdida_IngresaDeNuevoYRepite()
        {
            Ingresar();
            int errores, registros;
            object ownerData = "";
            object parametros = "";
            server.AS_ApplyUpdates("DspSesion", new byte[] { 4 }, -1, out errores, ref ownerData);
            // The restart loses the session but keeps the stored delta. The client is expected to
            // log in again with the saved user and repeat the call, so the bytes stored before the
            // restart still come back.
            ReiniciarServidor();
            Assert.Equal(new byte[] { 4 }, server.AS_GetRecords("DspSesion", -1, out registros, 0, "", ref parametros, ref ownerData));
            ReiniciarServidor();
            object dataOut;
            string error;
            // A second restart checks the same re-login path on a call that is not one of the AS_
            // methods.
            Assert.Equal(1, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }

        [Fact]
        public void SesionPerdida_ErrorDelNuevoIngreso()
        {
            object dataOut;
            string error;
            // The only login used an empty user and was refused. After the restart, the client's
            // repeated login gets the same refusal, and its error text is expected as the
            // COMException message.
            Assert.Equal(1, Ingresar("", out dataOut, out error));
            ReiniciarServidor();
            int registros;
            object ownerData = "";
            object parametros = "";
            COMException ex = Assert.Throws<COMException>(() => server.AS_GetRecords("DspSesion", -1, out registros, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Usuario no valido", ex.Message);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMException()
        {
            // The channel is set but no login is made, so the server's session check faults and
            // its text reaches the caller inside a COMException.
            server.Set_Appserver("localhost:" + puerto, "KNmRconlWCF");
            object dataOut;
            COMException ex = Assert.Throws<COMException>(() => server.Generic(new object[] { "NM" }, out dataOut));
            Assert.Contains("No hay una sesion iniciada", ex.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            // Dispose on a client that has never connected is expected to succeed.
            server.Dispose();
            Ingresar();
            server.Dispose();
            object dataOut;
            // After Dispose, calls are expected to fail with COMException until Set_Appserver is
            // called again.
            Assert.Throws<COMException>(() => server.Generic(new object[] { "NM" }, out dataOut));
            Ingresar();
            host.Abort();
            // With the host aborted and not reopened, the call has no server to reach and is
            // expected to fail as COMException.
            Assert.Throws<COMException>(() => server.Generic(new object[] { "NM" }, out dataOut));
            // Dispose after a failed call is also expected to succeed.
            server.Dispose();
        }
    }
}
