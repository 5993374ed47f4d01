// Stand-in for the application server: hosts the contract of src/ServiceReference over one
// in-memory SQLite database. Start: mono AppServer.exe PORT PASSWORD
namespace AppServer {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using KNmCalsalorBD.ServiceReference;
    using Mono.Data.Sqlite;
    
    
    public class Servidor : IAppServerService {
        
        private static SqliteConnection conexion;
        
        private static string clave;
        
        public static void Main(string[] args) {
            Abrir(int.Parse(args[0]), args[1]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
        
        public static ServiceHost Abrir(int puerto, string password) {
            clave = password;
            if ((conexion == null)) {
                conexion = new SqliteConnection("Data Source=:memory:");
                conexion.Open();
            }
            ServiceHost host = new ServiceHost(typeof(Servidor));
            string direccion = "net.tcp://127.0.0.1:" + puerto + "/IAppServerService";
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), direccion);
            KactusDiscovery.KnownTypesBehavior.Apply(endpoint.Contract);
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            Console.WriteLine("AppServer escuchando en " + direccion);
            return host;
        }
        
        private static string Texto(object valor) {
            if ((valor is object[])) {
                return "[" + string.Join(", ", ((object[])(valor)).Select(Texto)) + "]";
            }
            return (valor is string) ? "\"" + valor + "\"" : (valor ?? "null").ToString();
        }
        
        private static void Linea(string operacion, params object[] argumentos) {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
        }
        
        private static object[] Valores(object parametros) {
            return (parametros as object[]) ?? ((parametros == null) ? new object[0] : new object[] { parametros });
        }
        
        // Runs sql with valores bound as @p1, @p2, ...; cambiadas is the count of rows changed.
        private static List<object[]> Consultar(string sql, object[] valores, out int cambiadas) {
            lock (conexion) {
                using (SqliteCommand comando = new SqliteCommand(sql, conexion)) {
                    for (int i = 0; i < valores.Length; i++) {
                        comando.Parameters.AddWithValue("@p" + (i + 1), valores[i]);
                    }
                    List<object[]> filas = new List<object[]>();
                    using (SqliteDataReader lector = comando.ExecuteReader()) {
                        while (lector.Read()) {
                            object[] fila = new object[lector.FieldCount];
                            lector.GetValues(fila);
                            filas.Add(fila.Select(v => (v is DBNull) ? null : v).ToArray());
                        }
                        cambiadas = lector.RecordsAffected;
                    }
                    return filas;
                }
            }
        }
        
        private static List<object[]> Consultar(string sql, params object[] valores) {
            int cambiadas;
            return Consultar(sql, valores, out cambiadas);
        }
        
        private static string Tabla(string provider) {
            return "\"" + provider.Replace("\"", "\"\"") + "\"";
        }
        
        private static object[] Columnas(string provider) {
            return Consultar("PRAGMA table_info(" + Tabla(provider) + ")").Select(f => f[1]).ToArray();
        }
        
        private static string PrimeraColumna(string provider) {
            return Tabla((string)Columnas(provider)[0]);
        }
        
        private static string Marcadores(object[] valores) {
            return string.Join(", ", valores.Select((v, i) => "@p" + (i + 1)));
        }
        
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            Linea("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            List<object> fallidas = new List<object>();
            foreach (object fila in Valores(Delta)) {
                object[] valores = Valores(fila);
                try {
                    Consultar("INSERT INTO " + Tabla(ProviderName) + " VALUES (" + Marcadores(valores) + ")", valores);
                }
                catch (SqliteException) {
                    fallidas.Add(fila);
                }
            }
            ErrorCount = fallidas.Count;
            return (fallidas.Count == 0) ? null : fallidas.ToArray();
        }
        
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
            Linea("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            string sql = string.IsNullOrEmpty(CommandText) ? "SELECT * FROM " + Tabla(ProviderName) : CommandText;
            object[] filas = Consultar(sql, Valores(Params)).ToArray<object>();
            if ((Count >= 0 && Count < filas.Length)) {
                filas = filas.Take(Count).ToArray();
            }
            RecsOut = filas.Length;
            return filas;
        }
        
        public object AS_DataRequest(string ProviderName, object[] Data) {
            Linea("AS_DataRequest", ProviderName, Data);
            return Consultar("SELECT * FROM " + Tabla(ProviderName) + " WHERE " + PrimeraColumna(ProviderName) + " IN (" + Marcadores(Data) + ")", Data).ToArray<object>();
        }
        
        public object AS_GetProviderNames() {
            Linea("AS_GetProviderNames");
            return string.Join(",", Consultar("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name").Select(f => f[0]));
        }
        
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            Linea("AS_GetParams", ProviderName);
            return Columnas(ProviderName);
        }
        
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            Linea("AS_RowRequest", ProviderName, Row, RequestType);
            return Consultar("SELECT * FROM " + Tabla(ProviderName) + " WHERE " + PrimeraColumna(ProviderName) + " = @p1", Row).FirstOrDefault();
        }
        
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            Linea("AS_Execute", ProviderName, CommandText, Params);
            try {
                Consultar(CommandText, Valores(Params));
            }
            catch (SqliteException Exception) {
                throw new FaultException(Exception.Message);
            }
        }
        
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Linea("ProgramLogin", (object)pDataIN);
            string usuario = Convert.ToString(pDataIN[0]);
            if ((usuario == "" || pDataIN.Length < 2 || !Equals(pDataIN[1], clave))) {
                pDataOUT = null;
                pStError = "Usuario o clave no validos";
                return 1;
            }
            pDataOUT = new object[] { usuario };
            pStError = null;
            return 0;
        }
        
        public int Generic(object[] pDataIN, out object[] pDataOUT) {
            Linea("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }
        
        public DateTime BuscarFechaServidor() {
            Linea("BuscarFechaServidor");
            return DateTime.Now;
        }
        
        public void ActualizarSalidas(string pStCodProg) {
            Linea("ActualizarSalidas", pStCodProg);
        }
        
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
            Linea("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }
        
        public int GenerarRMT(object[] pDataIN) {
            Linea("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }
        
        public void AsignaEmpresa(object[] pDataIN) {
            Linea("AsignaEmpresa", (object)pDataIN);
        }
        
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Linea("EjecutarSQL", (object)pDataIN);
            pStError = null;
            try {
                int cambiadas;
                List<object[]> filas = Consultar((string)pDataIN[0], pDataIN.Skip(1).ToArray(), out cambiadas);
                pDataOUT = filas.ToArray<object>();
                return (filas.Count > 0) ? filas.Count : cambiadas;
            }
            catch (SqliteException Exception) {
                pDataOUT = null;
                pStError = Exception.Message;
                return -1;
            }
        }
    }
}
