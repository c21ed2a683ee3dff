// Stand-in of the vendor SDK (platform, data, coordinate systems): namespaces the code imports whose types it does not
// call; each holds only this internal marker, so that their using directives resolve.

namespace Trimble.Ems.Cross.Misc
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Definition.Configure
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Definition.Geometries
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Droid
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Droid.Utility
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Extension
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Functions
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.GeodeticXWrapper
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.ItemList
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Project
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Schemas.Cross
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Survey
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Tools
{
    internal static class PlatformNamespace
    {
    }
}

namespace Trimble.Ems.Utility
{
    internal static class PlatformNamespace
    {
    }
}
