using Resto.Front.Api;

namespace Plugin.Ixtano
{
    /// <summary>
    /// The module's context: the terminal's operations, taken once the logger is built.
    /// </summary>
    public static class PluginContext
    {
        public static IOperations Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
