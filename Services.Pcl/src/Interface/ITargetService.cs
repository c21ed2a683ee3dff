/*
 * Reads and sets the optical target; SetTarget returns a bool and OnTargetChanged announces a
 * change.
 */
using System;
using Services.Pcl.Utils;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    public interface ITargetService : IService
    {
        OpticalTarget GetTarget();

        bool SetTarget(OpticalTarget target);

        event Action<OpticalTarget> OnTargetChanged;
    }
}
