/*
 * Exercises KNmCalsalor against an AppServer host started in the same process on a free loopback
 * port. The first test instance starts the host and sends all Console output into a shared
 * StringWriter, so tests can check both the client's results and the call lines the server prints.
 * Each test gets its own client, which is disposed after the test. All tests share one in-memory
 * database, so each test creates its own table name. Every test that restarts the host leaves it
 * running with the password "clave".
 */
namespace KNmCalsalorBD.Tests {
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;
    
    
    public class KNmCalsalorTests : IDisposable {
        
        /// <summary>
        /// The port is picked once per process and reused by every restart of the host.
        /// </summary>
        private static readonly int puerto = PuertoLibre();
        
        /// <summary>
        /// Wrapped with TextWriter.Synchronized because the host's threads and the test thread
        /// write to it concurrently.
        /// </summary>
        private static readonly StringWriter lineas = new StringWriter();
        
        private static ServiceHost host;
        
        private KNmCalsalor cliente = new KNmCalsalor();
        
        private object owner;
        
        private object salida;
        
        private string error;
        
        private int filas;
        
        public KNmCalsalorTests() {
            // xUnit builds one instance per test, so this check makes only the first instance
            // start the host.
            if ((host == null)) {
                Console.SetOut(TextWriter.Synchronized(lineas));
                host = AppServer.Servidor.Abrir(puerto, "clave");
            }
        }
        
        public void Dispose() {
            cliente.Dispose();
        }
        
        /// <summary>
        /// Binding port 0 lets the system choose a free port, and stopping the listener at once
        /// leaves that port for the host.
        /// </summary>
        private static int PuertoLibre() {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int libre = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return libre;
        }
        
        /// <summary>
        /// The database survives the restart because the server opens its connection only while its
        /// static field is null. A new password makes later logins fail.
        /// </summary>
        private static void Reabrir(string clave) {
            host.Close();
            host = AppServer.Servidor.Abrir(puerto, clave);
        }
        
        /// <summary>
        /// Points the client at the host and logs in as "ana". The server returns 0 for the right
        /// password and 1 otherwise.
        /// </summary>
        private int Login(string clave) {
            cliente.Set_Appserver("localhost", puerto.ToString());
            return cliente.ProgramLogin(new object[] { "ana", clave }, out salida, out error);
        }
        
        // Logs in and creates the table with the rows (1, 'Ana'), (2, 'Luis'), (3, 'Eva').
        private void Tabla(string nombre) {
            Assert.Equal(0, Login("clave"));
            // The result is not checked, since each test uses a table name no other test creates.
            cliente.EjecutarSQL(new object[] { "CREATE TABLE " + nombre + " (codigo INTEGER, nombre TEXT)" }, out salida, out error);
            object delta = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" }, new object[] { 3, "Eva" } };
            // The server returns null when no row fails, and the client hands that back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates(nombre, delta, 0, out filas, ref owner));
            Assert.Equal(0, filas);
        }
        
        [Fact]
        public void LlamadaAntesDeSetAppserverFallaConCOMException() {
            // A fresh client that was never given a server throws COMException.
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
        }
        
        [Fact]
        public void ProgramLogin() {
            Assert.Equal(0, Login("clave"));
            Assert.Equal(new object[] { "ana" }, salida);
            Assert.Equal(1, Login("otra"));
            Assert.Equal("Usuario o clave no validos", error);
            // Each Set_Appserver releases the channel it replaces, or the server stops taking new ones.
            System.Threading.Tasks.Task inicios = System.Threading.Tasks.Task.Run(() => { for (int i = 0; i < 20; i++) { Assert.Equal(0, Login("clave")); } });
            Assert.True(inicios.Wait(TimeSpan.FromSeconds(30)));
            // Mono's channel connects when it is created: the server is lost after Set_Appserver.
            Reabrir("clave");
            // Once the host is back, the login still returns 0, but error is no longer empty.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "clave" }, out salida, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }
        
        [Fact]
        public void EjecutarSQLConParametros() {
            Tabla("t_sql");
            // An INSERT reads no rows, so the result is the changed-row count, 1. The SELECT
            // matches codigo 3 "Eva" and 4 "Rosa", giving 2.
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "INSERT INTO t_sql VALUES (@p1, @p2)", 4, "Rosa" }, out salida, out error));
            Assert.Equal(2, cliente.EjecutarSQL(new object[] { "SELECT nombre FROM t_sql WHERE codigo > @p1 AND nombre <> @p2", 1, "Luis" }, out salida, out error));
            Assert.Equal(new object[] { new object[] { "Eva" }, new object[] { "Rosa" } }, salida);
        }
        
        [Fact]
        public void AS_GetRecords() {
            Tabla("t_rec");
            object parametros = DBNull.Value;
            object leidas = cliente.AS_GetRecords("t_rec", 2, out filas, 0, null, ref parametros, ref owner);
            // Count 2 cuts the three rows to two. SQLite INTEGER values come back as Int64, hence
            // 1L.
            Assert.Equal(new object[] { new object[] { 1L, "Ana" }, new object[] { 2L, "Luis" } }, leidas);
            Assert.Equal(2, filas);
            // The server's log line shows that the client sent a null CommandText as "" and the
            // DBNull parameters as [""]. The caller then gets "" back in parametros.
            Assert.Equal("", parametros);
            Assert.Contains("AS_GetRecords(\"t_rec\", 2, 0, \"\", [\"\"])", lineas.ToString());
            parametros = new object[] { 3 };
            // Count -1 keeps every row, and this query matches only codigo 3 anyway.
            leidas = cliente.AS_GetRecords("t_rec", -1, out filas, 0, "SELECT nombre FROM t_rec WHERE codigo = @p1", ref parametros, ref owner);
            Assert.Equal(new object[] { new object[] { "Eva" } }, leidas);
        }
        
        [Fact]
        public void AS_GetProviderNamesYAS_GetParams() {
            Tabla("t_nombres");
            // Provider names arrive as one comma-separated string, so the test splits it.
            Assert.Contains("t_nombres", ((string)cliente.AS_GetProviderNames()).Split(','));
            // Column names come back in declaration order.
            Assert.Equal(new object[] { "codigo", "nombre" }, cliente.AS_GetParams("t_nombres", ref owner));
        }
        
        [Fact]
        public void AS_RowRequestYAS_DataRequest() {
            Tabla("t_filas");
            // The row is found by its first column, codigo.
            Assert.Equal(new object[] { 2L, "Luis" }, cliente.AS_RowRequest("t_filas", 2, 0, ref owner));
            Assert.Equal(new object[] { new object[] { 1L, "Ana" }, new object[] { 3L, "Eva" } }, cliente.AS_DataRequest("t_filas", new object[] { 1, 3 }));
            // DBNull reaches the server as [""], and "" matches no integer codigo, so the result
            // is empty.
            Assert.Equal(new object[0], cliente.AS_DataRequest("t_filas", DBNull.Value));
            Assert.Contains("AS_DataRequest(\"t_filas\", [\"\"])", lineas.ToString());
        }
        
        [Fact]
        public void AS_Execute() {
            Tabla("t_exec");
            object parametros = new object[] { "Luisa", 2 };
            cliente.AS_Execute("t_exec", "UPDATE t_exec SET nombre = @p1 WHERE codigo = @p2", ref parametros, ref owner);
            Assert.Equal(new object[] { 2L, "Luisa" }, cliente.AS_RowRequest("t_exec", 2, 0, ref owner));
            // A SQLite error on the server reaches the client as a COMException whose message
            // still names the missing table.
            COMException fallo = Assert.Throws<COMException>(() => cliente.AS_Execute("t_exec", "DELETE FROM no_existe", ref parametros, ref owner));
            Assert.Contains("no_existe", fallo.Message);
        }
        
        [Fact]
        public void GenericConDBNull() {
            Assert.Equal(0, Login("clave"));
            // DBNull is sent as one empty string, echoed back, and counted as 1.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
        }
        
        [Fact]
        public void ProcedimientosDelServidor() {
            Assert.Equal(0, Login("clave"));
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.BuscarPathProgramaArreglo(new object[] { "nomina", "cesantias" }, "/p", "A", "ana", out salida);
            Assert.Equal(new object[] { "nomina.exe /p", "cesantias.exe /p" }, salida);
            // The server returns the number of elements it receives, here 3.
            Assert.Equal(3, cliente.GenerarRMT(new object[] { "rmt", 2026, 12 }));
            cliente.AsignaEmpresa(new object[] { "001" });
            cliente.ActualizarSalidas("nomina");
            // These two calls return nothing, so they are checked through the server's log lines.
            Assert.Contains("AsignaEmpresa([\"001\"])", lineas.ToString());
            Assert.Contains("ActualizarSalidas(\"nomina\")", lineas.ToString());
        }
        
        [Fact]
        public void ReconexionTrasPerderElServidor() {
            Tabla("t_reconexion");
            // After the restart, the client still returns all three rows, and the data is intact.
            Reabrir("clave");
            object parametros = DBNull.Value;
            Assert.Equal(3, ((object[])cliente.AS_GetRecords("t_reconexion", -1, out filas, 0, "", ref parametros, ref owner)).Length);
            // With the password changed, the server's rejection message becomes the COMException
            // message.
            Reabrir("otra");
            // corta is created before the try so that finally can stop it. It starts only after
            // host.Close has freed the port.
            TcpListener corta = new TcpListener(IPAddress.Loopback, puerto);
            try {
                COMException rechazo = Assert.Throws<COMException>(() => cliente.AS_GetRecords("t_reconexion", -1, out filas, 0, "", ref parametros, ref owner));
                Assert.Equal("Usuario o clave no validos", rechazo.Message);
                // The server takes the new connection and drops it: the replayed login fails.
                host.Close();
                corta.Start();
                corta.BeginAcceptSocket(r => corta.EndAcceptSocket(r).Close(), null);
                Assert.Throws<COMException>(() => cliente.AS_GetRecords("t_reconexion", -1, out filas, 0, "", ref parametros, ref owner));
            }
            finally {
                corta.Stop();
                // Restores the host with "clave" so later tests can log in.
                Reabrir("clave");
            }
        }
        
        [Fact]
        public void SinReintentoAS_ExecuteYGeneric() {
            Tabla("t_sin_reintento");
            Reabrir("clave");
            object parametros = DBNull.Value;
            // After the restart, AS_Execute and Generic both throw instead of returning as
            // AS_GetRecords did after a restart. Only Generic's message carries the inactivity
            // notice.
            COMException fallo = Assert.Throws<COMException>(() => cliente.AS_Execute("t_sin_reintento", "DELETE FROM t_sin_reintento", ref parametros, ref owner));
            Assert.DoesNotContain("inactividad", fallo.Message);
            fallo = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", fallo.Message);
        }
        
        [Fact]
        public void DisposeCierraElCanal() {
            // Disposing a client that never connected does not throw. After a second Dispose
            // following a login, calls fail.
            cliente.Dispose();
            Assert.Equal(0, Login("clave"));
            cliente.Dispose();
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "a" }, out salida));
        }
    }
}
