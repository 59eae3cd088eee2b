/*
 * xUnit tests that run ServidorKPeCerti in this process on a free loopback port and drive it
 * through a KPeCerti client. xUnit builds a new instance per test, so each test gets its own host
 * and client from the constructor, and Dispose closes the host afterwards. User and company live
 * on the server's session, but the provider dictionary is static and outlives each host, so tests
 * that need a provider register it themselves. Several tests close and reopen the host to check
 * how the client behaves once its session is gone.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KPeCertiWCF;
using Xunit;

namespace KPeCertiBD.Tests
{
    public class KPeCertiTests : IDisposable
    {
        private readonly int puerto;
        private ServiceHost servidor;
        private readonly KPeCerti kpeCerti = new KPeCerti();

        public KPeCertiTests()
        {
            // Binding port 0 lets the OS pick a free port; the listener is stopped at once so the
            // server can take that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            this.puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            this.servidor = ServidorKPeCerti.Abrir(this.puerto);
            this.kpeCerti.Set_Appserver("localhost", this.puerto.ToString());
        }

        public void Dispose()
        {
            this.servidor.Close();
        }

        private int Ingresar(string usuario, out object datos, out string error)
        {
            return this.kpeCerti.ProgramLogin(new object[] { usuario }, out datos, out error);
        }

        private void CerrarServidor(bool reabrir)
        {
            // Closing the host drops its sessions, so a reopened host on the same port starts new
            // sessions with no user or company set.
            this.servidor.Close();
            if (reabrir)
                this.servidor = ServidorKPeCerti.Abrir(this.puerto);
        }

        [Fact]
        public void ProgramLogin_IngresaConUsuarioYRechazaVacio()
        {
            object datos;
            string error;
            Assert.Equal(0, this.Ingresar("ana", out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            // An empty user makes the stub return 1 with its error text, and the test expects that
            // text unchanged.
            Assert.Equal(1, this.Ingresar("", out datos, out error));
            Assert.Equal("Usuario requerido", error);
        }

        [Fact]
        public void Midas_EscribeYLeeLosMismosDatos()
        {
            byte[] delta = { 1, 2, 3 };
            int errores;
            object owner = "";
            // The stub returns null from AS_ApplyUpdates, while the test expects DBNull.Value from
            // the client.
            Assert.Equal(DBNull.Value, this.kpeCerti.AS_ApplyUpdates("clientes", delta, -1, out errores, ref owner));
            Assert.Equal(0, errores);
            // Contains rather than Equal, because the static dictionary may also hold providers
            // written by other tests.
            Assert.Contains("clientes", (string)this.kpeCerti.AS_GetProviderNames());
            int leidos;
            object parametros = new object[] { "a" };
            // The stub returns the stored delta and sets RecsOut to Count, so the same three bytes
            // and 5 come back.
            Assert.Equal(delta, this.kpeCerti.AS_GetRecords("clientes", 5, out leidos, 0, "select", ref parametros, ref owner));
            Assert.Equal(5, leidos);
            // The stub never assigns Params, yet the test expects parametros to come back as an
            // empty string.
            Assert.Equal("", parametros);
        }

        [Fact]
        public void Midas_ConvierteArgumentosNulosYSueltos()
        {
            int errores, leidos;
            object owner = "";
            this.kpeCerti.AS_ApplyUpdates("empleados", new byte[] { 9 }, -1, out errores, ref owner);
            object parametros = DBNull.Value;
            // With CommandText null and parameters whose items join to nothing, the stub builds
            // OwnerData as "" + "(" + "" + ")", which is "()".
            this.kpeCerti.AS_GetRecords("empleados", 1, out leidos, 0, null, ref parametros, ref owner);
            Assert.Equal("()", owner);
            parametros = "x";
            // A loose "x" reaches the stub as parameters that join to "x", so OwnerData becomes
            // "cmd(x)".
            this.kpeCerti.AS_GetRecords("empleados", 1, out leidos, 0, "cmd", ref parametros, ref owner);
            Assert.Equal("cmd(x)", owner);
            Assert.Equal("", this.kpeCerti.AS_DataRequest("empleados", DBNull.Value));
            object datos;
            // Generic echoes its input and returns its length, so 1 and {""} show DBNull arrived
            // as a single element that reads back as an empty string.
            Assert.Equal(1, this.kpeCerti.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
        }

        [Fact]
        public void Midas_ParametrosFilaYEjecucionVuelvenDelServidor()
        {
            object owner = "propio";
            // The stub returns OwnerData and Row unchanged here and never looks up the provider,
            // so nothing needs registering first.
            Assert.Equal("propio", this.kpeCerti.AS_GetParams("empleados", ref owner));
            Assert.Equal("fila", this.kpeCerti.AS_RowRequest("empleados", "fila", 1, ref owner));
            object parametros = "p";
            this.kpeCerti.AS_Execute("empleados", "delete", ref parametros, ref owner);
            // The stub sets OwnerData to CommandText, so owner turning into "delete" shows the ref
            // value is copied back.
            Assert.Equal("delete", owner);
        }

        [Fact]
        public void BuscarFechaServidor_DaLaFechaActual()
        {
            // The stub answers with its own DateTime.Now; the one-minute margin covers the time
            // the call takes.
            Assert.InRange(this.kpeCerti.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void EjecutarSQL_UsaUsuarioYEmpresaYRechazaSentenciaVacia()
        {
            object datos;
            string error;
            // Login and company are kept on the stub's session, so both go through the same client
            // before EjecutarSQL, which returns user, company and statement.
            this.Ingresar("ana", out datos, out error);
            this.kpeCerti.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal(0, this.kpeCerti.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "ana", "E01", "select 1" }, (object[])datos);
            Assert.Equal(1, this.kpeCerti.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void ProgramasRMTYSalidas_LleganAlServidor()
        {
            object datos;
            this.kpeCerti.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "par", "T", "U", out datos);
            Assert.Equal(new object[] { "P1|par|T|U", "P2|par|T|U" }, (object[])datos);
            // The stub joins each program with the three strings by "|" and GenerarRMT returns the
            // number of items sent, here 3.
            Assert.Equal(3, this.kpeCerti.GenerarRMT(new object[] { "a", "b", "c" }));
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            // ActualizarSalidas returns nothing, so the only trace is the stub's console line; the
            // host runs in this process, so redirecting Console.Out catches it.
            Console.SetOut(salida);
            try
            {
                this.kpeCerti.ActualizarSalidas("P01");
            }
            finally
            {
                // Console.Out is process-wide, so it is put back even if the call throws.
                Console.SetOut(consola);
            }
            Assert.Contains("ActualizarSalidas(P01)", salida.ToString());
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            int leidos;
            object parametros = DBNull.Value, owner = "";
            // No test registers "nada", so the stub throws a FaultException, and the test expects
            // its text as the COMException message.
            COMException ex = Assert.Throws<COMException>(() => this.kpeCerti.AS_GetRecords("nada", 1, out leidos, 0, "", ref parametros, ref owner));
            Assert.Equal("Proveedor desconocido: nada", ex.Message);
        }

        [Fact]
        public void EjecutarSQL_ReconectaEIngresaDeNuevo()
        {
            object datos;
            string error;
            this.Ingresar("ana", out datos, out error);
            // The reopened host has no session holding "ana", yet the test expects EjecutarSQL to
            // succeed with "ana" as user.
            this.CerrarServidor(true);
            Assert.Equal(0, this.kpeCerti.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal("ana", ((object[])datos)[0]);
            this.Ingresar("", out datos, out error);
            this.CerrarServidor(true);
            // The last login given was empty, so after reopening the test expects the stub's
            // "Usuario requerido" text as the COMException message.
            COMException ex = Assert.Throws<COMException>(() => this.kpeCerti.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal("Usuario requerido", ex.Message);
        }

        [Fact]
        public void SinServidor_LasLlamadasSinReintentoAvisanInactividad()
        {
            object datos;
            string error;
            this.Ingresar("ana", out datos, out error);
            KPeCerti otro = new KPeCerti();
            otro.Set_Appserver("localhost", this.puerto.ToString());
            // This call runs while the host is up, so the failure asserted below comes from losing
            // the host, not from never reaching it.
            otro.BuscarFechaServidor();
            this.CerrarServidor(false);
            COMException ex = Assert.Throws<COMException>(() => otro.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
            // ProgramLogin is expected to report the lost server as result 1 with error text
            // instead of throwing.
            Assert.Equal(1, this.Ingresar("ana", out datos, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_CierraLaSesion()
        {
            // After Dispose the client is expected to throw COMException on a call, even though
            // the host is still open.
            this.kpeCerti.Dispose();
            Assert.Throws<COMException>(() => this.kpeCerti.BuscarFechaServidor());
        }
    }
}
