// Stand-in for Awesome.Iiko.ViewSession: the views it opens belong to the terminal's own screen,
// which is not here, so starting and shutting the session does nothing.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
