// Stand-in for IIS, which hosts the .svc services where they are deployed (no IIS runs here): deployed beside a
// service assembly with the service's web.config as its own configuration (SOLRINEX.ServiceHost.exe.config), it
// loads the assembly and opens a SolrinexServiceHost for each service class the configuration gives endpoints.
// Runs until it is stopped.
using System;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using SOLRINEX.ServiceModel.Dispatcher;

namespace SOLRINEX.ServiceHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: SOLRINEX.ServiceHost.exe <service assembly>");
                return 2;
            }
            Assembly services = Assembly.LoadFrom(args[0]);
            foreach (Type type in services.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsPublic
                && t.GetInterfaces().Any(i => i.IsDefined(typeof(ServiceContractAttribute), false))))
            {
                var host = new SolrinexServiceHost(type);
                if (host.Description.Endpoints.Count == 0)
                {
                    continue;
                }
                host.Open();
                foreach (var endpoint in host.Description.Endpoints)
                {
                    Console.WriteLine(type.Name + " " + endpoint.Contract.Name + " " + endpoint.Address.Uri);
                }
            }
            Console.WriteLine("services open");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
