/*
 * Declares how fixes reach the app from a selectable handheld or instrument source, as PointPoco
 * through PositionChanged. The spatial reference, height correction and report frequency shape
 * those fixes.
 */
using System;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    public interface IPositioningService : IService
    {
        void UseHandheldAsPositionSource();

        void UseInstrumentAsPositionSource();

        string SolutionType { get; }

        PositionProviderType Source { get; }

        event EventHandler<PointPoco> PositionChanged;

        event EventHandler<PositionSourceArgs> PositionSourceChanged;

        void SetSpatialReference(ICrs crs, bool isGrid);

        void SetHeightCorrection(double offset);

        double GetHeightCorrection();

        ReportFrequency PositionReportFrequency { get; set; }
    }
}
