// Stand-in for the Kactus application server: hosts ServiceReference.IKFdEntidWCF over net.tcp
// and answers each operation from what it is given. Data kept by AS_ApplyUpdates lives in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using KFdEntidBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KFdEntidServicio : IKFdEntidWCF
    {
        private static readonly Dictionary<string, object> proveedores = new Dictionary<string, object>();
        private string usuario;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KFdEntidServicio));
            KactusDiscovery.TiposConocidosBehavior.Aplicar(host.AddServiceEndpoint(typeof(IKFdEntidWCF), new NetTcpBinding(), "net.tcp://127.0.0.1:" + puerto + "/IKFdEntidWCF"));
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8731;
            Abrir(puerto);
            Console.WriteLine("Servidor Kactus (stand-in) en net.tcp://127.0.0.1:" + puerto + "/IKFdEntidWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private void Validar()
        {
            if (usuario == null)
                throw new FaultException("La sesión no ha ingresado: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario o contraseña no válidos: falta el usuario";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Validar();
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = pDataIN;
            return 0;
        }

        public int DiviPol(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Validar();
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Validar();
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "La sentencia SQL está vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Validar();
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pArrPrograma[i] + ".exe");
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Validar();
            Console.WriteLine(usuario + " AsignaEmpresa: " + string.Join(", ", pDataIN));
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Validar();
            Console.WriteLine(usuario + " ActualizarSalidas: " + pStCodProg);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Validar();
            Console.WriteLine(usuario + " GenerarRMT: " + string.Join(", ", pDataIN));
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Validar();
            lock (proveedores)
                proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Validar();
            object datos;
            lock (proveedores)
                proveedores.TryGetValue(ProviderName, out datos);
            RecsOut = datos is object[] ? ((object[])datos).Length : 0;
            return datos;
        }

        public object AS_GetProviderNames()
        {
            Validar();
            lock (proveedores)
                return string.Join(",", proveedores.Keys);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Validar();
            return Data;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Validar();
            return Row;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Validar();
            return OwnerData;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Validar();
            Console.WriteLine(usuario + " AS_Execute " + ProviderName + ": " + CommandText);
        }
    }
}
