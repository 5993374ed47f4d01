// Does the desktop client's part: mono Cliente.exe HOST PORT USER PASSWORD
namespace Cliente {
    using System;
    using System.Linq;
    using KNmCalsalorBD;
    
    
    /// <summary>
    /// Calls each client operation once against the server named on the command line and prints
    /// what comes back. It returns 1 when the login is rejected and 0 otherwise.
    /// </summary>
    public class Programa {
        
        /// <summary>
        /// Renders nested object arrays recursively, null as "null" and DBNull as "DBNull". For
        /// example, new object[] { 1, new object[] { "Ana" } } prints as "[1, [Ana]]".
        /// </summary>
        private static string Texto(object valor) {
            if ((valor is object[])) {
                return "[" + string.Join(", ", ((object[])(valor)).Select(Texto)) + "]";
            }
            return (valor == null) ? "null" : ((valor is DBNull) ? "DBNull" : valor.ToString());
        }
        
        public static int Main(string[] args) {
            KNmCalsalor cliente = new KNmCalsalor();
            // Host and port are passed as strings, and the arguments are not checked, so fewer
            // than four arguments throws IndexOutOfRangeException here or at the login.
            cliente.Set_Appserver(args[0], args[1]);
            object salida;
            string error;
            // The login must succeed before the other calls. A non-zero result means rejection,
            // and error then holds the reason.
            if ((cliente.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error) != 0)) {
                Console.WriteLine("ProgramLogin rechazado: " + error);
                return 1;
            }
            Console.WriteLine("ProgramLogin: " + Texto(salida));
            object owner = null;
            // owner is passed by ref to every AS_ call. parametros starts as DBNull.Value, meaning
            // no query parameters for AS_GetRecords.
            object parametros = DBNull.Value;
            int cuenta;
            Console.WriteLine("EjecutarSQL: " + cliente.EjecutarSQL(new object[] { "CREATE TABLE IF NOT EXISTS empleados (codigo INTEGER, nombre TEXT)" }, out salida, out error) + " " + error);
            // Each inner array is one row, with its values in the table's column order.
            object delta = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" }, new object[] { 3, "Eva" } };
            Console.WriteLine("AS_ApplyUpdates: " + Texto(cliente.AS_ApplyUpdates("empleados", delta, 0, out cuenta, ref owner)) + ", errores " + cuenta);
            // Values after the SQL text fill @p1, @p2 and so on in order, so 1 becomes @p1 here.
            Console.WriteLine("EjecutarSQL: " + cliente.EjecutarSQL(new object[] { "SELECT nombre FROM empleados WHERE codigo > @p1", 1 }, out salida, out error) + " " + Texto(salida));
            // Count 2 asks for at most two rows, and cuenta receives how many came back.
            Console.WriteLine("AS_GetRecords: " + Texto(cliente.AS_GetRecords("empleados", 2, out cuenta, 0, null, ref parametros, ref owner)) + ", filas " + cuenta);
            Console.WriteLine("AS_GetProviderNames: " + Texto(cliente.AS_GetProviderNames()));
            Console.WriteLine("AS_GetParams: " + Texto(cliente.AS_GetParams("empleados", ref owner)));
            Console.WriteLine("AS_RowRequest: " + Texto(cliente.AS_RowRequest("empleados", 2, 0, ref owner)));
            Console.WriteLine("AS_DataRequest: " + Texto(cliente.AS_DataRequest("empleados", new object[] { 1, 3 })));
            parametros = new object[] { "Luisa", 2 };
            cliente.AS_Execute("empleados", "UPDATE empleados SET nombre = @p1 WHERE codigo = @p2", ref parametros, ref owner);
            // AS_Execute returns nothing, so row 2 is read again to show that the UPDATE took
            // effect.
            Console.WriteLine("AS_Execute: " + Texto(cliente.AS_RowRequest("empleados", 2, 0, ref owner)));
            Console.WriteLine("Generic: " + cliente.Generic(new object[] { "a", "b" }, out salida) + " " + Texto(salida));
            Console.WriteLine("BuscarFechaServidor: " + cliente.BuscarFechaServidor());
            cliente.BuscarPathProgramaArreglo(new object[] { "nomina" }, "/p", "A", args[2], out salida);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(salida));
            Console.WriteLine("GenerarRMT: " + cliente.GenerarRMT(new object[] { "rmt", 2026 }));
            cliente.AsignaEmpresa(new object[] { "001" });
            cliente.ActualizarSalidas("nomina");
            Console.WriteLine("AsignaEmpresa, ActualizarSalidas: hechos");
            // After Dispose, the client must be pointed at a server and log in again before
            // further calls.
            cliente.Dispose();
            return 0;
        }
    }
}
