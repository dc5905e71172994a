// Ejemplo: hace la parte del programa Delphi que usa KBpTipbeBD.KBpTipbe como su IAppServer.
// Uso: mono Cliente.exe HOST PUERTO USUARIO CLAVE PROVEEDOR [REGISTRO ...]
using System;
using KBpTipbeBD;

namespace Cliente
{
    class Program
    {
        /// <summary>
        /// Reads args[0] to args[4] without checking how many there are, so fewer than five
        /// arguments throw before any call is made.
        /// </summary>
        static int Main(string[] args)
        {
            var tipbe = new KBpTipbe();
            tipbe.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // A result of 1 means the login was refused: the error text is printed and the program
            // exits with 1 before any other server call.
            if (tipbe.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + tipbe.BuscarFechaServidor());
            int errores;
            int registros;
            object ownerData = null;
            object parametros = DBNull.Value;
            // Each argument from the sixth on becomes one record line, e.g. "1;Ana" "2;Luis" is
            // sent as the delta "1;Ana\n2;Luis".
            tipbe.AS_ApplyUpdates(args[4], string.Join("\n", args, 5, args.Length - 5), 0, out errores, ref ownerData);
            // A Count of -1 asks for every record of the provider; registros receives how many
            // came back.
            object leidos = tipbe.AS_GetRecords(args[4], -1, out registros, 0, null, ref parametros, ref ownerData);
            Console.WriteLine(registros + " registros en " + args[4] + ":\n" + leidos);
            tipbe.Dispose();
            return 0;
        }
    }
}
