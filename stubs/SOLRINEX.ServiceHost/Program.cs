// Stand-in for the maker's SOLRINEX service host (the program that loads WCF services as they are deployed):
// loads a service assembly from its folder with the service's web.config as the configuration, and opens a
// SolrinexServiceHost for each service class the configuration gives endpoints. Runs until it is stopped.
using System;
using System.IO;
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
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SOLRINEX.ServiceHost.exe <service assembly> <web.config>");
                return 2;
            }
            string assembly = Path.GetFullPath(args[0]);
            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(assembly),
                ConfigurationFile = Path.GetFullPath(args[1])
            };
            AppDomain domain = AppDomain.CreateDomain("services", null, setup);
            var loader = (ServiceLoader)domain.CreateInstanceFromAndUnwrap(typeof(ServiceLoader).Assembly.Location, typeof(ServiceLoader).FullName);
            foreach (string line in loader.Open(assembly))
            {
                Console.WriteLine(line);
            }
            Console.WriteLine("services open");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    public class ServiceLoader : MarshalByRefObject
    {
        private readonly System.Collections.Generic.List<ServiceHostBase> hosts = new System.Collections.Generic.List<ServiceHostBase>();

        public string[] Open(string assemblyPath)
        {
            Assembly services = Assembly.LoadFrom(assemblyPath);
            var opened = new System.Collections.Generic.List<string>();
            foreach (Type type in services.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.IsPublic
                && t.GetInterfaces().Any(i => i.IsDefined(typeof(ServiceContractAttribute), false))))
            {
                var host = new SolrinexServiceHost(type);
                if (host.Description.Endpoints.Count == 0)
                {
                    continue;
                }
                host.Open();
                hosts.Add(host);
                opened.AddRange(host.Description.Endpoints.Select(e => type.Name + " " + e.Contract.Name + " " + e.Address.Uri));
            }
            return opened.ToArray();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
