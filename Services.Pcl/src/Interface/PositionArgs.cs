/*
 * Event argument types: one carries the position provider type that is the source, the other a
 * PointPoco position; each value is set only through its constructor.
 */
using System;
using Trimble.Ems.Bsi.Sensors;

namespace Services.Pcl.Interface
{
    using global::Services.Pcl.Poco;

    public class PositionSourceArgs : EventArgs
    {
        public PositionSourceArgs(PositionProviderType source)
        {
            this.Source = source;
        }

        public PositionProviderType Source { get; private set; }
    }

    public class PositionArgs : EventArgs
    {
        public PositionArgs(PointPoco position)
        {
            this.Position = position;
        }

        public PointPoco Position { get; private set; }
    }
}
