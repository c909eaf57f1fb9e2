using System;
using System.Collections.Generic;

namespace Plugin.Ixtano
{
    /// <summary>
    /// Runs the module. Each subscription it registers with the terminal goes onto the stack that
    /// EntryPoint releases after Stop.
    /// </summary>
    public static class Main
    {
        public static bool IsRunning { get; private set; }

        public static void Run(Stack<IDisposable> subscriptions)
        {
            IsRunning = true;
        }

        public static void Stop()
        {
            IsRunning = false;
        }
    }
}
