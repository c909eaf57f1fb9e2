using System;
using Resto.Front.Api;

namespace Host
{
    /// <summary>
    /// Does the POS terminal's part, which is not here: sets the host log and operations, creates
    /// the plugin as the terminal does once it has checked the module's licence, and unloads it.
    /// Arguments: terminal name, restaurant name, department code.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations(args);
            var plugin = new Plugin.EntryPoint();
            Console.WriteLine("Plugin loaded.");
            plugin.Dispose();
        }

        private sealed class ConsoleLog : ILog
        {
            public void Error(string message, Exception exception)
            {
                Console.WriteLine("ERROR " + message + " | " + exception.GetType());
            }

            public void Error(string message)
            {
                Console.WriteLine("ERROR " + message);
            }

            public void Info(string message)
            {
                Console.WriteLine("INFO  " + message);
            }

            public void Warn(string message)
            {
                Console.WriteLine("WARN  " + message);
            }
        }

        /// <summary>
        /// The arguments are read when the plugin asks for them, unchecked, as the terminal would hand them.
        /// </summary>
        private sealed class HostOperations : IOperations, ITerminal, IRestaurant
        {
            private readonly string[] _args;
            private readonly Guid _hostAgentId = Guid.NewGuid();
            private readonly Guid _terminalId = Guid.NewGuid();

            public HostOperations(string[] args)
            {
                _args = args;
            }

            public Guid GetHostAgentId() => _hostAgentId;
            public ITerminal GetHostTerminal() => this;
            public IRestaurant GetHostRestaurant() => this;
            Guid ITerminal.Id => _terminalId;
            string ITerminal.Name => _args[0];
            string IRestaurant.Name => _args[1];
            string IRestaurant.DepartmentCode => _args[2];
        }
    }
}
