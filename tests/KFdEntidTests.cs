using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusServer;
using KFdEntidBD;
using Xunit;

namespace Tests
{
    // Each test goes through KFdEntid as the Delphi client does, against the stand-in server in this process.
    public class KFdEntidTests : IDisposable
    {
        const int Puerto = 8741;
        ServiceHost host = KFdEntidServicio.Abrir(Puerto);
        KFdEntid kactus = new KFdEntid();

        public KFdEntidTests()
        {
            // The server and port go in as strings and must be set before any call reaches the
            // server.
            kactus.Set_Appserver("localhost", Puerto.ToString());
        }

        public void Dispose()
        {
            kactus.Dispose();
            host.Close();
        }

        int Login(string usuario, out object datos, out string error)
        {
            return kactus.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        void Login()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
        }

        [Fact]
        public void LoginAnswersTheUserAndRefusesAnEmptyOne()
        {
            object datos;
            string error;
            Assert.Equal(0, Login("ana", out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            Assert.Equal(1, Login("", out datos, out error));
            Assert.Contains("falta el usuario", error);
            // With the host closed, the test expects a return of 1 and a non-empty error instead
            // of an exception.
            host.Close();
            Assert.Equal(1, Login("ana", out datos, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void GenericSendsDataAndDBNullAsEmptyString()
        {
            Login();
            object datos;
            Assert.Equal(0, kactus.Generic(new object[] { "EMPLEADO", 7 }, out datos));
            Assert.Equal(new object[] { "EMPLEADO", 7 }, (object[])datos);
            // DBNull as the whole argument is expected to reach the server as a one-element array
            // holding "", which Generic echoes back.
            kactus.Generic(DBNull.Value, out datos);
            Assert.Equal(new object[] { "" }, (object[])datos);
        }

        [Fact]
        public void ServerOperationsAnswer()
        {
            Login();
            object datos;
            string error;
            // The server runs in this process, so its clock matches the local one; the one-minute
            // margin covers the call's delay.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            kactus.ActualizarSalidas("NMPROG01");
            kactus.AsignaEmpresa(new object[] { 1, "KACTUS" });
            Assert.Equal(3, kactus.GenerarRMT(new object[] { "2026", "12", "01" }));
            kactus.BuscarPathProgramaArreglo(new object[] { "NMPROG01", "NMPROG02" }, "", "U", "ana", out datos);
            Assert.EndsWith("NMPROG02.exe", (string)((object[])datos)[1]);
            Assert.Equal(0, kactus.DiviPol(new object[] { "COLOMBIA" }, out datos, out error));
            Assert.Equal(new object[] { "COLOMBIA" }, (object[])datos);
        }

        [Fact]
        public void EjecutarSQLAnswersDataOrTheServerError()
        {
            Login();
            object datos;
            string error;
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Contains("vacía", error);
        }

        [Fact]
        public void MidasProviderCalls()
        {
            Login();
            object ownerData = "owner", parametros = DBNull.Value;
            int errores, registros;
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("dspPrueba", new object[] { "Ana", "Luis" }, -1, out errores, ref ownerData));
            Assert.Equal(0, errores);
            // The stored delta is an object[] of two names, so RecsOut is 2.
            Assert.Equal(new object[] { "Ana", "Luis" }, (object[])kactus.AS_GetRecords("dspPrueba", -1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal(2, registros);
            // Other providers may already sit in the shared static dictionary, so the check looks
            // for one name in the comma-joined list.
            Assert.Contains("dspPrueba", ((string)kactus.AS_GetProviderNames()).Split(','));
            Assert.Equal("owner", kactus.AS_GetParams("dspPrueba", ref ownerData));
            Assert.Equal(new object[] { "Ana" }, (object[])kactus.AS_RowRequest("dspPrueba", new object[] { "Ana" }, 0, ref ownerData));
            Assert.Equal(new object[] { "" }, (object[])kactus.AS_DataRequest("dspPrueba", DBNull.Value));
            kactus.AS_Execute("dspPrueba", "DELETE FROM PRUEBA", ref parametros, ref ownerData);
        }

        [Fact]
        public void ServerFaultReachesTheCallerAsCOMException()
        {
            // No login happens here, so Validar faults with a message naming ProgramLogin, and the
            // test expects that message inside a COMException.
            COMException ex = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.Contains("ProgramLogin", ex.Message);
        }

        [Fact]
        public void ConnectsAndLogsInAgainWhenTheServerRestarts()
        {
            Login();
            object datos, ownerData = null, parametros = DBNull.Value;
            string error;
            int errores, registros;
            // Trace: the delta "datos" is stored under dspReconexion and the host is replaced. The
            // new session has no user, so EjecutarSQL can only return 0 if the client reconnects
            // and logs in again. After a second restart, AS_GetRecords still finds "datos" because
            // the dictionary is static.
            kactus.AS_ApplyUpdates("dspReconexion", "datos", -1, out errores, ref ownerData);
            host.Close();
            host = KFdEntidServicio.Abrir(Puerto);
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 2" }, (object[])datos);
            host.Close();
            host = KFdEntidServicio.Abrir(Puerto);
            Assert.Equal("datos", kactus.AS_GetRecords("dspReconexion", -1, out registros, 0, null, ref parametros, ref ownerData));
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            Login();
            kactus.Dispose();
            // After Dispose, the closed channel is expected to surface as a COMException.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
