/*
 * Command-line client that points KPeCerti at host args[0] and port args[1], logs in as args[2],
 * prints the server date, runs the SQL in args[3] and prints each returned value joined by " | ".
 */
using System;
using KPeCertiBD;

namespace KPeCertiCliente
{
    public static class Programa
    {
        public static void Main(string[] args)
        {
            KPeCerti kpeCerti = new KPeCerti();
            kpeCerti.Set_Appserver(args[0], args[1]);
            object datosLogin;
            string error;
            int resultado = kpeCerti.ProgramLogin(new object[] { args[2] }, out datosLogin, out error);
            // A failed login is only printed, not stopped on, so the later calls still run.
            Console.WriteLine("ProgramLogin: " + resultado + " " + error);
            Console.WriteLine("BuscarFechaServidor: " + kpeCerti.BuscarFechaServidor());
            object datos;
            resultado = kpeCerti.EjecutarSQL(new object[] { args[3] }, out datos, out error);
            Console.WriteLine("EjecutarSQL: " + resultado + " [" + string.Join(" | ", Array.ConvertAll((object[])datos, d => Convert.ToString(d))) + "] " + error);
            kpeCerti.Dispose();
        }
    }
}
