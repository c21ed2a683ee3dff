// Stand-in of the crash and analytics service: the analytics part, which records nothing.
namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}
