// Stand-in of the Android host: UI namespaces that the app names in using directives without using
// any type from them. Each holds one internal marker so that the using directive resolves.
namespace Android.Text.Format
{
    internal static class UiNamespace
    {
    }
}

namespace Android.Support.V4.Widget
{
    internal static class UiNamespace
    {
    }
}

namespace Android.Support.Design.Widget
{
    internal static class UiNamespace
    {
    }
}

namespace Android.Animation
{
    internal static class UiNamespace
    {
    }
}

namespace Android.Webkit
{
    internal static class UiNamespace
    {
    }
}
