// Stand-in: a plain application server behind IKRlEdforWCF, so that KRlEdforBD can be run here.
// The real server is not rebuilt: this one keeps its records in memory for all sessions, takes any
// user with a password, runs no SQL, and answers from what each call sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KRlEdforBD.ServiceReference;

namespace AppServer
{
    public class Program
    {
        /// <summary>
        /// Abre el servicio en net.tcp://server/service, la misma dirección que recibe Set_Appserver.
        /// </summary>
        public static ServiceHost Abrir(string server, string service)
        {
            ServiceHost host = new ServiceHost(typeof(KRlEdforWCF));
            host.AddServiceEndpoint(typeof(IKRlEdforWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + server + "/" + service);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            if (args.Length > 2)
                KRlEdforWCF.SegundosInactividad = int.Parse(args[2]);
            Abrir(args[0], args[1]);
            Console.WriteLine("Servidor de aplicaciones en net.tcp://{0}/{1}", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KRlEdforWCF : IKRlEdforWCF
    {
        /// <summary>
        /// Segundos de silencio tras los que una sesión se termina; 0, sin límite.
        /// </summary>
        public static int SegundosInactividad;
        static readonly SortedDictionary<string, List<string>> registros = new SortedDictionary<string, List<string>>();

        string usuario;
        string empresa;
        DateTime ultimaLlamada = DateTime.Now;

        /// <summary>
        /// Prints the call, ends the session when it has been idle too long, and refuses every
        /// operation but the login on a session that has not logged in.
        /// </summary>
        void Entrar(string operacion, params object[] enviado)
        {
            Console.WriteLine("{0}({1})", operacion, string.Join(", ", enviado.Select(Texto)));
            if (SegundosInactividad > 0 && (DateTime.Now - ultimaLlamada).TotalSeconds > SegundosInactividad)
            {
                OperationContext.Current.Channel.Abort();
                throw new FaultException("Sesión terminada por inactividad");
            }
            ultimaLlamada = DateTime.Now;
            if (usuario == null && operacion != "ProgramLogin")
                throw new FaultException("Debe ingresar primero");
        }

        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
        }

        static string Item(object[] datos, int indice)
        {
            return datos != null && datos.Length > indice ? Convert.ToString(datos[indice]) : "";
        }

        static List<string> Registros(string proveedor)
        {
            List<string> lista;
            return registros.TryGetValue(proveedor, out lista) ? lista : new List<string>();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Entrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (registros)
            {
                if (!registros.ContainsKey(ProviderName))
                    registros[ProviderName] = new List<string>();
                registros[ProviderName].AddRange(Convert.ToString(Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Entrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<string> encontrados;
            lock (registros)
                encontrados = Registros(ProviderName).Where(r => r.Contains(CommandText)).ToList();
            if (Count >= 0)
                encontrados = encontrados.Take(Count).ToList();
            RecsOut = encontrados.Count;
            OwnerData = string.Join(",", Params);
            return string.Join("\n", encontrados);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Entrar("AS_DataRequest", ProviderName, Data);
            lock (registros)
                return string.Join("\n", Registros(ProviderName).Where(r => Data.All(d => r.Contains(Convert.ToString(d)))));
        }

        public object AS_GetProviderNames()
        {
            Entrar("AS_GetProviderNames");
            lock (registros)
                return string.Join(",", registros.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Entrar("AS_GetParams", ProviderName, OwnerData);
            lock (registros)
            {
                if (!registros.ContainsKey(ProviderName))
                    throw new FaultException("No existe el proveedor " + ProviderName);
                return registros[ProviderName].Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Entrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            lock (registros)
                return Registros(ProviderName).FirstOrDefault(r => r.StartsWith(Convert.ToString(Row)));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Entrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            lock (registros)
                Params = Registros(ProviderName).RemoveAll(r => r.Contains(CommandText));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Entrar("ProgramLogin", pDataIN);
            pDataOUT = null;
            if (Item(pDataIN, 0) == "" || Item(pDataIN, 1) == "")
            {
                pStError = "Debe indicar el usuario y la clave";
                return 1;
            }
            usuario = Item(pDataIN, 0);
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Entrar("Generic", pDataIN);
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Entrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Entrar("ActualizarSalidas", pStCodProg);
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Debe indicar el código del programa");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Entrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(codigo => (object)(pStParams + "\\" + codigo + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Entrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Entrar("AsignaEmpresa", pDataIN);
            empresa = Item(pDataIN, 0);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Entrar("EjecutarSQL", pDataIN);
            pDataOUT = null;
            if (Item(pDataIN, 0) == "")
            {
                pStError = "La sentencia está vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int DiviPol(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Entrar("DiviPol", pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }
    }
}
