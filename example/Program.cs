// Plays the desktop client's part: it creates KRlEdfor as CreateObject("KRlEdforBD.KRlEdfor")
// would, connects, logs in and makes two calls.
using System;
using KRlEdforBD;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            KRlEdfor servidor = new KRlEdfor();
            servidor.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            int resultado = servidor.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: {0} {1}", resultado, error);
            if (resultado == 0)
            {
                Console.WriteLine("Fecha del servidor: {0}", servidor.BuscarFechaServidor());
                Console.WriteLine("Proveedores: {0}", servidor.AS_GetProviderNames());
            }
            servidor.Dispose();
        }
    }
}
