using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmJuzgaBD;
using KNmJuzgaWCF;
using Xunit;

namespace KNmJuzgaBD.Tests
{
    /// <summary>
    /// Each job of KNmJuzga as a client uses it, against the stand-in server opened on a local port.
    /// </summary>
    public class KNmJuzgaTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the port is known when the host
        /// opens.
        /// </summary>
        readonly string port = FreePort();
        /// <summary>
        /// Not readonly because the reconnect test swaps in a new host; Dispose closes whichever
        /// one is current.
        /// </summary>
        ServiceHost host;

        public KNmJuzgaTests()
        {
            host = KNmJuzgaWCFService.Open(port);
        }

        public void Dispose()
        {
            host.Close();
        }

        static string FreePort()
        {
            // Port 0 makes the system pick an unused loopback port; stopping the listener frees it
            // for the service host.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free.ToString();
        }

        /// <summary>
        /// A nonzero login code fails the test here instead of at a later call.
        /// </summary>
        KNmJuzga Connect(string user)
        {
            KNmJuzga bridge = new KNmJuzga();
            bridge.Set_Appserver("localhost", port);
            object dataOut;
            string error;
            Assert.Equal(0, bridge.ProgramLogin(new object[] { user }, out dataOut, out error));
            return bridge;
        }

        /// <summary>
        /// Records are newline-separated text sent as UTF-8; the server splits on CR and LF and
        /// appends them, and its null result is expected back from the bridge as DBNull.Value.
        /// </summary>
        static void Apply(KNmJuzga bridge, string provider, string records)
        {
            int errorCount;
            object ownerData = null;
            Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates(provider, Encoding.UTF8.GetBytes(records), 0, out errorCount, ref ownerData));
        }

        static string GetRecords(KNmJuzga bridge, string provider, int count, out int recsOut)
        {
            object parameters = DBNull.Value, ownerData = null;
            // Params goes in as DBNull.Value and must come back as an empty string.
            object result = bridge.AS_GetRecords(provider, count, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal("", parameters);
            return Encoding.UTF8.GetString((byte[])result);
        }

        [Fact]
        public void ProgramLogin_ReturnsUserOrError_AndDisposeClosesChannel()
        {
            KNmJuzga bridge = new KNmJuzga();
            bridge.Set_Appserver("localhost", port);
            object dataOut;
            string error;

            // An empty user gives code 1 and the server's text; the same bridge can still log in,
            // and dataOut echoes the user.
            Assert.Equal(1, bridge.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario no válido", error);
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);

            bridge.Dispose();
            // After Dispose a call surfaces as a COMException whose message names
            // ObjectDisposedException.
            COMException closed = Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", closed.Message);
        }

        [Fact]
        public void CallBeforeLogin_CarriesServerFault()
        {
            KNmJuzga bridge = new KNmJuzga();
            bridge.Set_Appserver("localhost", port);

            // With no login, the service's RequireLogin fault arrives with its text as the
            // exception message.
            COMException fault = Assert.Throws<COMException>(() => bridge.ActualizarSalidas("P01"));
            Assert.Equal("Sesión no iniciada", fault.Message);

            object dataOut;
            string error;
            bridge.ProgramLogin(new object[] { "ana" }, out dataOut, out error);
            bridge.ActualizarSalidas("P01");
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_ReturnsThemLimitedByCount()
        {
            KNmJuzga bridge = Connect("ana");
            Apply(bridge, "Registros", "1;Ana\n2;Luis\n3;Eva");

            int recsOut;
            // With three records, Count -1 returns all three and Count 2 only the first two,
            // RecsOut matching the number sent.
            Assert.Equal("1;Ana\n2;Luis\n3;Eva", GetRecords(bridge, "Registros", -1, out recsOut));
            Assert.Equal(3, recsOut);
            Assert.Equal("1;Ana\n2;Luis", GetRecords(bridge, "Registros", 2, out recsOut));
            Assert.Equal(2, recsOut);
        }

        [Fact]
        public void ProviderRequests_AndExecute()
        {
            KNmJuzga bridge = Connect("ana");
            Apply(bridge, "Proveedor", "a\nb");
            object ownerData = null, parameters = null;

            Assert.Contains("Proveedor", ((string)bridge.AS_GetProviderNames()).Split(';'));
            // After records a and b, GetParams gives the count 2 and RowRequest with row 1 the
            // second record, b.
            Assert.Equal(2, bridge.AS_GetParams("Proveedor", ref ownerData));
            Assert.Equal("b", bridge.AS_RowRequest("Proveedor", 1, 0, ref ownerData));
            Assert.Equal("x,1", bridge.AS_DataRequest("Proveedor", new object[] { "x", 1 }));
            // DBNull.Value as Data is expected to join to an empty string.
            Assert.Equal("", bridge.AS_DataRequest("Proveedor", DBNull.Value));

            bridge.AS_Execute("Proveedor", "DELETE", ref parameters, ref ownerData);
            // DELETE cleared the list, so the count is 0; any other command faults with its text
            // in the message.
            Assert.Equal(0, bridge.AS_GetParams("Proveedor", ref ownerData));
            COMException fault = Assert.Throws<COMException>(() => bridge.AS_Execute("Proveedor", "UPDATE", ref parameters, ref ownerData));
            Assert.Equal("Comando no soportado: UPDATE", fault.Message);
        }

        [Fact]
        public void BridgeMembers_ForwardToService()
        {
            KNmJuzga bridge = Connect("ana");
            object dataOut;
            string error;

            Assert.Equal(2, bridge.Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, (object[])dataOut);
            // DBNull.Value is expected to arrive as a one-element array holding an empty string,
            // so the length is 1.
            Assert.Equal(1, bridge.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);

            // A minute either side covers the time between the server's and the test's clock
            // readings.
            Assert.InRange(bridge.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            // The company is kept in the session and prefixed to each code, giving EMP\P01.exe.
            bridge.AsignaEmpresa(new object[] { "EMP" });
            bridge.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "EMP\\P01.exe", "EMP\\P02.exe" }, (object[])dataOut);

            Assert.Equal(3, bridge.GenerarRMT(new object[] { 1, 2, 3 }));

            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])dataOut);
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        [Fact]
        public void DroppedSession_ReconnectsWhereTheMemberRetries_AndWritesAreNotSentTwice()
        {
            KNmJuzga records = Connect("ana"), sql = Connect("ana"), updates = Connect("ana"), execute = Connect("ana");
            Apply(records, "Caida", "1;Ana");

            // Reopening on the same port drops every session; the new host starts with no
            // logged-in user while Providers keeps 1;Ana.
            host.Close();
            host = KNmJuzgaWCFService.Open(port);

            int recsOut;
            // This read can only pass if the bridge opened a new session and logged in again on
            // its own.
            Assert.Equal("1;Ana", GetRecords(records, "Caida", -1, out recsOut));
            // Writes only throw after the drop, and EjecutarSQL throws once and then succeeds on
            // the next call.
            Assert.Throws<COMException>(() => Apply(updates, "Caida", "2;Luis"));
            object dataOut, parameters = null, ownerData = null;
            string error;
            Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(0, sql.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Throws<COMException>(() => execute.AS_Execute("Caida", "DELETE", ref parameters, ref ownerData));
        }
    }
}
