using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using AppServer;
using Xunit;

namespace KRlEdforBD.Tests
{
    /// <summary>
    /// The stand-in server, hosted in the test process for the whole class.
    /// </summary>
    public class Servidor : IDisposable
    {
        public const string Direccion = "localhost:8732";
        public const string Servicio = "KRlEdforWCF";
        /// <summary>
        /// The field initializer opens the host when xUnit builds the fixture, at the same address
        /// that Conectar passes to Set_Appserver.
        /// </summary>
        readonly ServiceHost host = Program.Abrir(Direccion, Servicio);

        public void Dispose()
        {
            // Abort shuts the host at once, without waiting for sessions that are still open.
            host.Abort();
        }
    }

    /// <summary>
    /// Each test makes its calls as the COM client does: new KRlEdfor, Set_Appserver, ProgramLogin,
    /// then the call.
    /// </summary>
    public class KRlEdforTests : IClassFixture<Servidor>, IDisposable
    {
        /// <summary>
        /// Later assertions put an exception type name in front of this text, and the spacing
        /// between them differs by call, so it has to match character for character.
        /// </summary>
        const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The sessions a test opened; they are closed after it, as Mono's WCF serves ten
        /// sessions at once.
        /// </summary>
        readonly List<KRlEdfor> abiertos = new List<KRlEdfor>();

        public void Dispose()
        {
            // xUnit builds a new instance for each test and disposes it afterwards, so sessions
            // never pile up across tests.
            abiertos.ForEach(servidor => servidor.Dispose());
        }

        KRlEdfor Conectar()
        {
            KRlEdfor servidor = new KRlEdfor();
            servidor.Set_Appserver(Servidor.Direccion, Servidor.Servicio);
            abiertos.Add(servidor);
            return servidor;
        }

        KRlEdfor Ingresar(string clave = "secreto")
        {
            KRlEdfor servidor = Conectar();
            object datos;
            string error;
            // The login result is ignored. With a blank clave the stub returns 1 and leaves the
            // session without a user, which the inactivity test relies on.
            servidor.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
            return servidor;
        }

        static void Guardar(KRlEdfor servidor, string proveedor, string delta)
        {
            object owner = null;
            int errores;
            servidor.AS_ApplyUpdates(proveedor, delta, 0, out errores, ref owner);
        }

        static object Leer(KRlEdfor servidor, string proveedor, string comando, ref object parametros, out int cuantos)
        {
            object owner = null;
            // Count -1 asks for every match, because the stub trims only when Count >= 0.
            object datos = servidor.AS_GetRecords(proveedor, -1, out cuantos, 0, comando, ref parametros, ref owner);
            Assert.Equal("", parametros);
            // The stub writes the joined Params into OwnerData, so one string checks both. For
            // example, Params 5 gives "5|luis".
            return owner + "|" + datos;
        }

        [Fact]
        public void SetAppserver_AbreElCanalQueUsanLasDemasLlamadas()
        {
            // No Set_Appserver means no channel, so the call fails inside KRlEdfor with a
            // NullReferenceException wrapped in a COMException.
            COMException antes = Assert.Throws<COMException>(() => new KRlEdfor().BuscarFechaServidor());
            Assert.Contains("NullReferenceException", antes.Message);
            COMException sinIngreso = Assert.Throws<COMException>(() => Conectar().AS_GetProviderNames());
            // Entrar refuses every call before ProgramLogin, and the fault text becomes the
            // COMException message.
            Assert.Equal("Debe ingresar primero", sinIngreso.Message);
        }

        [Fact]
        public void ProgramLogin_DevuelveElResultadoDelServidor()
        {
            KRlEdfor servidor = Conectar();
            object datos;
            string error;
            Assert.Equal(1, servidor.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
            Assert.Equal("Debe indicar el usuario y la clave", error);
            Assert.Equal(0, servidor.ProgramLogin(new object[] { "ana", "secreto" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
        }

        [Fact]
        public void AS_ApplyUpdates_GuardaYDevuelveDBNull()
        {
            KRlEdfor servidor = Ingresar();
            object owner = null;
            int errores;
            // The stub returns null, and the client is expected to hand back DBNull. The delta
            // splits on '\n' into two records, and the stub's AS_GetParams reports that count.
            Assert.Same(DBNull.Value, servidor.AS_ApplyUpdates("Cargos", "gerente\ncontador", 0, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Equal(2, servidor.AS_GetParams("Cargos", ref owner));
        }

        [Fact]
        public void AS_GetRecords_NormalizaCommandTextYParams()
        {
            KRlEdfor servidor = Ingresar();
            Guardar(servidor, "Clientes", "ana\nluis\nana maria");
            int cuantos;
            object parametros = new object[] { "a", 7 };
            object owner = null;
            // "ana" and "ana maria" both contain "ana". Take(1) keeps the first, so RecsOut is 1,
            // and OwnerData is "a,7".
            Assert.Equal("ana", servidor.AS_GetRecords("Clientes", 1, out cuantos, 0, "ana", ref parametros, ref owner));
            Assert.Equal(1, cuantos);
            Assert.Equal("a,7", owner);
            Assert.Equal("", parametros);
            parametros = DBNull.Value;
            // A null CommandText has to match all three records, as an empty string would. DBNull
            // Params join to "".
            Assert.Equal("|ana\nluis\nana maria", Leer(servidor, "Clientes", null, ref parametros, out cuantos));
            Assert.Equal(3, cuantos);
            parametros = 5;
            Assert.Equal("5|luis", Leer(servidor, "Clientes", "luis", ref parametros, out cuantos));
        }

        [Fact]
        public void AS_GetProviderNamesYGetParams_DescribenLosProveedores()
        {
            KRlEdfor servidor = Ingresar();
            Guardar(servidor, "Sedes", "norte");
            // Other tests add providers to the same static store, so only membership is checked.
            Assert.Contains("Sedes", ((string)servidor.AS_GetProviderNames()).Split(','));
            object owner = null;
            Assert.Equal(1, servidor.AS_GetParams("Sedes", ref owner));
            COMException falla = Assert.Throws<COMException>(() => servidor.AS_GetParams("NoExiste", ref owner));
            Assert.Equal("No existe el proveedor NoExiste", falla.Message);
        }

        [Fact]
        public void AS_RowRequestDataRequestYExecute_TrabajanSobreLosRegistros()
        {
            KRlEdfor servidor = Ingresar();
            Guardar(servidor, "Bancos", "01 Central\n02 Sur\n03 Sur Oriente");
            object owner = null;
            // The first record that starts with "02".
            Assert.Equal("02 Sur", servidor.AS_RowRequest("Bancos", "02", 0, ref owner));
            // Here DBNull is expected to behave like a filter that every record contains.
            Assert.Equal("01 Central\n02 Sur\n03 Sur Oriente", servidor.AS_DataRequest("Bancos", DBNull.Value));
            // Only "03 Sur Oriente" contains both "Sur" and "Ori".
            Assert.Equal("03 Sur Oriente", servidor.AS_DataRequest("Bancos", new object[] { "Sur", "Ori" }));
            object parametros = null;
            servidor.AS_Execute("Bancos", "Sur", ref parametros, ref owner);
            // RemoveAll deletes "02 Sur" and "03 Sur Oriente", and the stub puts that count into
            // Params.
            Assert.Equal(2, parametros);
            Assert.Equal("01 Central", servidor.AS_DataRequest("Bancos", DBNull.Value));
        }

        [Fact]
        public void AsignaEmpresaYGeneric_LlevanLaSesion()
        {
            KRlEdfor servidor = Ingresar();
            servidor.AsignaEmpresa(new object[] { "Acme" });
            object salida;
            // A return of 1 and a trailing "" show that DBNull reached the stub as a one-element
            // array holding an empty string, which was appended after the session's user and
            // company.
            Assert.Equal(1, servidor.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "ana", "Acme", "" }, (object[])salida);
        }

        [Fact]
        public void LlamadasPropias_DevuelvenLoDelServidor()
        {
            KRlEdfor servidor = Ingresar();
            Assert.InRange(servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            servidor.ActualizarSalidas("NOM01");
            Assert.Equal("Debe indicar el código del programa",
                Assert.Throws<COMException>(() => servidor.ActualizarSalidas("")).Message);
            object salida;
            servidor.BuscarPathProgramaArreglo(new object[] { "NOM01", "CON02" }, "C:\\Kactus", "A", "ana", out salida);
            // Each code becomes pStParams + "\" + code + ".exe".
            Assert.Equal(new object[] { "C:\\Kactus\\NOM01.exe", "C:\\Kactus\\CON02.exe" }, (object[])salida);
            Assert.Contains("InvalidCastException",
                Assert.Throws<COMException>(() => servidor.BuscarPathProgramaArreglo("NOM01", "", "", "", out salida)).Message);
            Assert.Equal(3, servidor.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQLYDiviPol_DevuelvenElCodigoDelServidor()
        {
            KRlEdfor servidor = Ingresar();
            object salida;
            string error;
            Assert.Equal(0, servidor.EjecutarSQL(new object[] { "select 1", 4 }, out salida, out error));
            // The stub echoes the input array back.
            Assert.Equal(new object[] { "select 1", 4 }, (object[])salida);
            Assert.Equal(1, servidor.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("La sentencia está vacía", error);
            Assert.Equal(0, servidor.DiviPol(new object[] { "05" }, out salida, out error));
            Assert.Equal(new object[] { "05" }, (object[])salida);
        }

        [Fact]
        public void InicializaServer_ReconectaRepiteElIngresoYReintenta()
        {
            // Four sessions are opened before the timeout is set. The one with a blank clave is
            // not logged in on the server.
            KRlEdfor lectura = Ingresar(), escritura = Ingresar(), sql = Ingresar(), sinClave = Ingresar("");
            Guardar(lectura, "Turnos", "noche");
            KRlEdforWCF.SegundosInactividad = 1;
            try
            {
                // 1.5 seconds of silence exceed the 1-second limit, so each session's next call is
                // aborted by the stub.
                Thread.Sleep(1500);
                int cuantos;
                object parametros = DBNull.Value;
                // The read is expected to succeed: the client reconnects, logs in again and
                // retries it.
                Assert.Equal("|noche", Leer(lectura, "Turnos", "", ref parametros, out cuantos));
                object owner = null;
                int errores;
                Assert.Equal("System.TimeoutException" + Inactividad,
                    Assert.Throws<COMException>(() => escritura.AS_ApplyUpdates("Turnos", "dia", 0, out errores, ref owner)).Message);
                // The first write after the timeout reports the inactivity message, and the next
                // one succeeds on the new session.
                Assert.Same(DBNull.Value, escritura.AS_ApplyUpdates("Turnos", "dia", 0, out errores, ref owner));
                object salida;
                string error;
                Assert.Equal("System.TimeoutException  " + Inactividad,
                    Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "select 1" }, out salida, out error)).Message);
                Assert.Equal(0, sql.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
                // Logging in again with the blank clave fails, and its error text becomes the
                // message.
                Assert.Equal("Debe indicar el usuario y la clave",
                    Assert.Throws<COMException>(() => Leer(sinClave, "Turnos", "", ref parametros, out cuantos)).Message);
            }
            finally
            {
                // The limit is static and shared by every session, so it must go back to 0 or
                // later tests would be aborted.
                KRlEdforWCF.SegundosInactividad = 0;
            }
        }

        [Fact]
        public void SesionTerminada_SinReintentoEsErrorDeInactividad()
        {
            KRlEdfor nombres = Ingresar(), ingreso = Ingresar();
            KRlEdforWCF.SegundosInactividad = 1;
            try
            {
                Thread.Sleep(1500);
                COMException falla = Assert.Throws<COMException>(() => nombres.AS_GetProviderNames());
                // AS_GetProviderNames is expected to be reported as an inactivity error without a
                // retry.
                Assert.Equal("System.TimeoutException" + Inactividad, falla.Message);
                object datos;
                string error;
                Assert.Equal(0, ingreso.ProgramLogin(new object[] { "ana", "secreto" }, out datos, out error));
                // After the timeout, the test expects the login to return 0 with datos set to 0
                // and a non-empty error text.
                Assert.Equal(0, datos);
                Assert.NotEmpty(error);
            }
            finally
            {
                KRlEdforWCF.SegundosInactividad = 0;
            }
        }

        [Fact]
        public void Dispose_CierraLaSesion()
        {
            KRlEdfor servidor = Ingresar();
            servidor.Dispose();
            // Once disposed, the session is closed, and any call on it comes back as a
            // COMException.
            Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
        }
    }
}
