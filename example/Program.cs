// The client's part: log in through KNmJuzga, send two records to a provider and read them back.
// Arguments: host, port and user of the application server.
using System;
using System.Text;
using KNmJuzgaBD;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            KNmJuzga bridge = new KNmJuzga();
            bridge.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            if (bridge.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "" }, out dataOut, out error) != 0)
            {
                Console.WriteLine(error);
                bridge.Dispose();
                return;
            }

            int errorCount, recsOut;
            object ownerData = null, parameters = DBNull.Value;
            bridge.AS_ApplyUpdates("Clientes", Encoding.UTF8.GetBytes("1;Ana\n2;Luis"), 0, out errorCount, ref ownerData);
            object records = bridge.AS_GetRecords("Clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("Registros (" + recsOut + "):");
            Console.WriteLine(Encoding.UTF8.GetString((byte[])records));
            Console.WriteLine("Proveedores: " + bridge.AS_GetProviderNames());
            Console.WriteLine("Fecha del servidor: " + bridge.BuscarFechaServidor());
            bridge.Dispose();
        }
    }
}
