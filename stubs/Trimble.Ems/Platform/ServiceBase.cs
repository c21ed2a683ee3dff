// Stand-in of the vendor SDK: base of the services (Trimble.Ems.Lsi.ServiceBase, IService).
using System;
using Trimble.Ems.Cross;

namespace Trimble.Ems.Lsi
{
    public interface IService
    {
    }

    public abstract class ServiceBase : IService, IDisposable
    {
        private bool disposed;

        public static ILogger Logger<T>(object owner)
        {
            return Log.Logger<T>(owner);
        }

        protected virtual void ReleaseManagedResources()
        {
        }

        protected virtual void ReleaseUnmanagedResources()
        {
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            ReleaseManagedResources();
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
        }
    }
}
