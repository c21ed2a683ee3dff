// Stand-in of the crash and analytics service: it starts nothing, sends nothing and records nothing.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
