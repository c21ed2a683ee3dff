// Stand-in of the Android host: namespaces that the app names in using directives without using any type
// from them. Each holds one internal marker so that the using directive resolves.
namespace Android.App.Admin
{
    internal static class HostNamespace
    {
    }
}

namespace Android.AppWidget
{
    internal static class HostNamespace
    {
    }
}

namespace Android.Hardware.Display
{
    internal static class HostNamespace
    {
    }
}

namespace Android.Speech
{
    internal static class HostNamespace
    {
    }
}

namespace Android.Support.V7.App
{
    internal static class HostNamespace
    {
    }
}

namespace Java.Interop
{
    internal static class HostNamespace
    {
    }
}

namespace Java.Util.Concurrent
{
    internal static class HostNamespace
    {
    }
}
