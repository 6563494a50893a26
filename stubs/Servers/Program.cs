// Starts one stand-in server: Servers.exe <name> [arguments...], where <name> is a class of this
// assembly with a static int Run(string[] arguments).
using System;
using System.Linq;

namespace Stubs.Servers
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var server = typeof(Program).Assembly.GetTypes().FirstOrDefault(t => args.Length > 0 && t.Name.Equals(args[0], StringComparison.OrdinalIgnoreCase) && t.GetMethod("Run") != null);
            if (server == null)
            {
                Console.Error.WriteLine("usage: Servers.exe <name> [arguments...]");
                return 2;
            }
            return (int)server.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
        }
    }
}
