// Plain stand-in of the application server's IKNmJuzgaWCF service: one instance a session, the
// provider data shared by all sessions in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using KNmJuzgaBD.ServiceReference;

namespace KNmJuzgaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmJuzgaWCFService : IKNmJuzgaWCF
    {
        #region Definiciones
        /// <summary>
        /// Provider name to its records, held for all sessions.
        /// </summary>
        static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();
        string user, company;
        #endregion

        #region Host
        /// <summary>
        /// Opens a host of this service at net.tcp://localhost:{port}/IKNmJuzgaWCF.
        /// </summary>
        public static ServiceHost Open(string port)
        {
            ServiceHost host = new ServiceHost(typeof(KNmJuzgaWCFService), new Uri("net.tcp://localhost:" + port + "/IKNmJuzgaWCF"));
            host.AddServiceEndpoint(typeof(IKNmJuzgaWCF), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            return host;
        }
        #endregion

        #region Metodos_Privado
        void RequireLogin()
        {
            if (user == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        /// <summary>
        /// The provider's records; an unknown provider reads as empty and is stored only by AS_ApplyUpdates.
        /// </summary>
        List<string> Records(string ProviderName)
        {
            RequireLogin();
            List<string> records;
            return Providers.TryGetValue(ProviderName, out records) ? records : new List<string>();
        }
        #endregion

        #region Metodos IAppServer
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (Providers)
            {
                List<string> records = Records(ProviderName);
                records.AddRange(Encoding.UTF8.GetString((byte[])Delta).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                Providers[ProviderName] = records;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (Providers)
            {
                List<string> records = Records(ProviderName);
                string[] sent = (Count == -1 ? records : records.Take(Count)).ToArray();
                RecsOut = sent.Length;
                return Encoding.UTF8.GetBytes(string.Join("\n", sent));
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            RequireLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            RequireLogin();
            lock (Providers)
            {
                return string.Join(";", Providers.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (Providers)
            {
                return Records(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (Providers)
            {
                return Records(ProviderName)[Convert.ToInt32(Row)];
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (Providers)
            {
                List<string> records = Records(ProviderName);
                if (CommandText != "DELETE")
                {
                    throw new FaultException("Comando no soportado: " + CommandText);
                }
                records.Clear();
            }
        }
        #endregion

        #region Metodos
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (login == "")
            {
                pDataOUT = null;
                pStError = "Usuario no válido";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            RequireLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            RequireLogin();
            Console.WriteLine("Salida de " + pStCodProg + " por " + user);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            RequireLogin();
            pDataOUT = pArrPrograma.Select(code => (object)(company + "\\" + code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            RequireLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            RequireLogin();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            RequireLogin();
            string sql = Convert.ToString(pDataIN[0]);
            if (sql == "")
            {
                pDataOUT = null;
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { sql };
            pStError = "";
            return 0;
        }
        #endregion
    }
}
