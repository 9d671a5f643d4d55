// Ejemplo: hace lo que el cliente MIDAS de Delphi hace por COM con KNmRconlBD.KNmRconl.
// Uso: Example.exe usuario clave [servidor] [servicio]
using System;
using KNmRconlBD;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Turns a returned value into one console line. A byte array prints as hyphen-separated
        /// hex pairs, so {1, 2, 3} gives 01-02-03. An object array prints as its items in braces,
        /// such as {NM, 1}. Anything else goes through Convert.ToString, so null prints as an empty
        /// string.
        /// </summary>
        private static string Texto(object valor)
        {
            if (valor is byte[])
            {
                return BitConverter.ToString((byte[])valor);
            }
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{" + string.Join(", ", arreglo) + "}";
        }

        public static void Main(string[] args)
        {
            KNmRconl server = new KNmRconl();
            server.Set_Appserver(args.Length > 2 ? args[2] : "localhost:8090", args.Length > 3 ? args[3] : "KNmRconlWCF");
            object dataOut;
            string error;
            // User and password are the first two command-line arguments and must be present.
            int j = server.ProgramLogin(new object[] { args[0], args[1] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + j + " " + Texto(dataOut) + " " + error);
            if (j == 1)
            {
                server.Dispose();
                return;
            }
            Console.WriteLine("Generic: " + server.Generic(new object[] { "NM", 1 }, out dataOut) + " " + Texto(dataOut));
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            server.ActualizarSalidas("KNmRconl");
            Console.WriteLine("ActualizarSalidas: hecho");
            server.BuscarPathProgramaArreglo(new object[] { "KNmRconl" }, "?1", "A", args[0], out dataOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(dataOut));
            Console.WriteLine("GenerarRMT: " + server.GenerarRMT(new object[] { "2026", "12" }));
            server.AsignaEmpresa(new object[] { 1, "Empresa" });
            Console.WriteLine("AsignaEmpresa: hecho");
            Console.WriteLine("EjecutarSQL: " + server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error) + " " + Texto(dataOut) + " " + error);

            int errores, registros;
            object ownerData = "";
            object parametros = "P1=1";
            Console.WriteLine("AS_ApplyUpdates: " + server.AS_ApplyUpdates("DspEmple", new byte[] { 1, 2, 3 }, -1, out errores, ref ownerData) + " errores " + errores);
            server.AS_Execute("DspEmple", "UPDATE", ref parametros, ref ownerData);
            Console.WriteLine("AS_Execute: hecho");
            Console.WriteLine("AS_GetProviderNames: " + Texto(server.AS_GetProviderNames()));
            Console.WriteLine("AS_GetParams: " + Texto(server.AS_GetParams("DspEmple", ref ownerData)));
            Console.WriteLine("AS_GetRecords: " + Texto(server.AS_GetRecords("DspEmple", -1, out registros, 0, "", ref parametros, ref ownerData)) + " registros " + registros);
            Console.WriteLine("AS_DataRequest: " + Texto(server.AS_DataRequest("DspEmple", new object[] { "D1" })));
            Console.WriteLine("AS_RowRequest: " + Texto(server.AS_RowRequest("DspEmple", "E1", 1, ref ownerData)));
            // The client channel is closed here on the normal path, just as it is on the early
            // return after a refused login.
            server.Dispose();
        }
    }
}
