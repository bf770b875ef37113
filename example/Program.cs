using System;
using KFdEntidBD;

namespace Example
{
    // Does the Delphi client's part: creates KFdEntid, logs in and calls each operation once.
    class Program
    {
        static string Texto(object valor)
        {
            // Arrays print as their items in braces, e.g. { EMPLEADO, 1 }; any other value goes
            // through Convert.ToString.
            return valor is object[] ? "{ " + string.Join(", ", (object[])valor) + " }" : Convert.ToString(valor);
        }

        static void Main(string[] args)
        {
            using (KFdEntid kactus = new KFdEntid())
            {
                // ownerData and parametros go by ref to the AS_ calls below, so each call sees the
                // value the previous one left.
                object datos, ownerData = "owner", parametros = DBNull.Value;
                string error;
                int errores, registros;
                // Needs four arguments: server, port, user and password; with fewer the indexing
                // throws before anything is sent.
                kactus.Set_Appserver(args[0], args[1]);
                // The calls after this one depend on this login; without it the server refuses
                // them with a fault.
                int resultado = kactus.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(datos) + " " + error);
                Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
                Console.WriteLine("Generic: " + kactus.Generic(new object[] { "EMPLEADO", 1 }, out datos) + " " + Texto(datos));
                kactus.ActualizarSalidas("NMPROG01");
                Console.WriteLine("ActualizarSalidas: hecho");
                kactus.BuscarPathProgramaArreglo(new object[] { "NMPROG01", "NMPROG02" }, "", "U", args[2], out datos);
                Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(datos));
                Console.WriteLine("GenerarRMT: " + kactus.GenerarRMT(new object[] { "2026", "12" }));
                kactus.AsignaEmpresa(new object[] { 1, "KACTUS" });
                Console.WriteLine("AsignaEmpresa: hecho");
                resultado = kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error);
                Console.WriteLine("EjecutarSQL: " + resultado + " " + Texto(datos) + " " + error);
                resultado = kactus.DiviPol(new object[] { "COLOMBIA" }, out datos, out error);
                Console.WriteLine("DiviPol: " + resultado + " " + Texto(datos) + " " + error);
                Console.WriteLine("AS_ApplyUpdates: " + Texto(kactus.AS_ApplyUpdates("dspEmpleados", new object[] { "Ana", "Luis" }, -1, out errores, ref ownerData)) + " errores " + errores);
                Console.WriteLine("AS_GetRecords: " + Texto(kactus.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref ownerData)) + " registros " + registros);
                Console.WriteLine("AS_GetProviderNames: " + kactus.AS_GetProviderNames());
                Console.WriteLine("AS_GetParams: " + Texto(kactus.AS_GetParams("dspEmpleados", ref ownerData)));
                Console.WriteLine("AS_RowRequest: " + Texto(kactus.AS_RowRequest("dspEmpleados", new object[] { "Ana" }, 0, ref ownerData)));
                Console.WriteLine("AS_DataRequest: " + Texto(kactus.AS_DataRequest("dspEmpleados", new object[] { "consulta" })));
                kactus.AS_Execute("dspEmpleados", "DELETE FROM EMPLEADOS", ref parametros, ref ownerData);
                Console.WriteLine("AS_Execute: hecho");
                // An empty user is refused: resultado is 1 and error holds the reason, with no
                // exception.
                resultado = kactus.ProgramLogin(new object[] { "", "" }, out datos, out error);
                Console.WriteLine("ProgramLogin sin usuario: " + resultado + " " + error);
            }
        }
    }
}
