// Stand-in for the Kactus application server, which can't be had here: it hosts ITipbeService
// on net.tcp so that KBpTipbeBD can be run and tested. It is not part of the product.
// Mono's WCF can't carry an object[] inside an object-typed value: such values travel as one string, one item a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KBpTipbeBD.ServiceReference;

namespace KBpTipbeWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class TipbeService : ITipbeService
    {
        static readonly Dictionary<string, List<string>> Proveedores = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, object> Parametros = new Dictionary<string, object>();
        static string Usuario;
        static string Clave;
        bool conectado;
        string empresa = "";

        public static ServiceHost Abrir(int puerto, string usuario, string clave)
        {
            Usuario = usuario;
            Clave = clave;
            var host = new ServiceHost(typeof(TipbeService));
            host.AddServiceEndpoint(typeof(ITipbeService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KBpTipbeWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("KBpTipbeWCF escuchando en el puerto " + args[0] + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }

        void Recibir(string operacion, object argumento)
        {
            Console.WriteLine(operacion + " " + argumento);
            if (!conectado)
                throw new FaultException("Debe ingresar al sistema");
        }

        static string Lineas(IEnumerable<object> items)
        {
            return string.Join("\n", items);
        }

        static List<string> Proveedor(string nombre)
        {
            List<string> registros;
            if (!Proveedores.TryGetValue(nombre, out registros))
                throw new FaultException("No existe el proveedor " + nombre);
            return registros;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + pDataIN[0]);
            conectado = Usuario.Equals(pDataIN[0]) && Clave.Equals(pDataIN[1]);
            pDataOUT = conectado ? new object[] { Usuario } : new object[0];
            pStError = conectado ? "" : "Usuario o clave no válidos";
            return conectado ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibir("AS_ApplyUpdates", ProviderName);
            lock (Proveedores)
            {
                if (!Proveedores.ContainsKey(ProviderName))
                    Proveedores[ProviderName] = new List<string>();
                Proveedores[ProviderName].AddRange(((string)Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibir("AS_GetRecords", ProviderName);
            lock (Proveedores)
            {
                List<string> registros = Proveedor(ProviderName);
                string[] leidos = registros.Take(Count == -1 ? registros.Count : Count).ToArray();
                RecsOut = leidos.Length;
                return Lineas(leidos);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibir("AS_DataRequest", ProviderName);
            return Lineas(Data);
        }

        public object AS_GetProviderNames()
        {
            Recibir("AS_GetProviderNames", "");
            lock (Proveedores)
                return Lineas(Proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibir("AS_GetParams", ProviderName);
            lock (Parametros)
            {
                object parametros;
                return Parametros.TryGetValue(ProviderName, out parametros) ? parametros : null;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibir("AS_RowRequest", ProviderName);
            lock (Proveedores)
                return Proveedor(ProviderName).FirstOrDefault(r => r.StartsWith(Row.ToString()));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibir("AS_Execute", ProviderName);
            lock (Parametros)
                Parametros[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", pDataIN.Length);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibir("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibir("BuscarPathProgramaArreglo", pArrPrograma.Length);
            pDataOUT = pArrPrograma.Select(codigo => (object)(empresa + "/" + codigo)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", pDataIN[0]);
            empresa = pDataIN[0].ToString();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("EjecutarSQL", pDataIN[0]);
            bool vacia = string.IsNullOrEmpty(pDataIN[0] as string);
            pDataOUT = vacia ? new object[0] : pDataIN;
            pStError = vacia ? "Sentencia SQL vacía" : "";
            return vacia ? 1 : 0;
        }
    }
}
