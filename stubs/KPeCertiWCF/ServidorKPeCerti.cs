// Stand-in for the KPeCertiWCF application server of Kactus, which can't be had here: a console program
// that serves the contract IKPeCertiWCF over net.tcp on this machine, computing each reply from the call's
// own arguments or from what an earlier call left, and printing a line for each call.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KPeCertiBD.ServiceReference;

namespace KPeCertiWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKPeCerti : IKPeCertiWCF
    {
        private static readonly Dictionary<string, object> proveedores = new Dictionary<string, object>();
        private string usuario;
        private object empresa;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKPeCerti));
            host.AddServiceEndpoint(typeof(IKPeCertiWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/IKPeCertiWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args.Length > 0 ? int.Parse(args[0]) : 8808);
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        private static string Unir(object[] valores)
        {
            return string.Join(",", Array.ConvertAll(valores, v => v is object[] ? "{" + Unir((object[])v) + "}" : Convert.ToString(v)));
        }

        private static void Registrar(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + Unir(argumentos) + ")");
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (proveedores)
            {
                proveedores[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object delta;
            lock (proveedores)
            {
                if (!proveedores.TryGetValue(ProviderName, out delta))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
            }
            RecsOut = Count;
            OwnerData = CommandText + "(" + Unir(Params) + ")";
            return delta;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            return Unir(Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (proveedores)
            {
                return string.Join(",", proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", (object)pDataIN);
            string usuarioIN = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pStError = "";
            pDataOUT = new object[0];
            if (usuarioIN == "")
            {
                pStError = "Usuario requerido";
                return 1;
            }
            this.usuario = usuarioIN;
            pDataOUT = new object[] { usuarioIN };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = Array.ConvertAll(pArrPrograma, p => (object)(p + "|" + pStParams + "|" + pStTipUsua + "|" + pStCodUsua));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", (object)pDataIN);
            this.empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", (object)pDataIN);
            string sentencia = Convert.ToString(pDataIN[0]);
            pStError = "";
            pDataOUT = new object[0];
            if (sentencia == "")
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { this.usuario, this.empresa, sentencia };
            return 0;
        }
    }
}
