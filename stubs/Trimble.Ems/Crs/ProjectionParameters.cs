// Stand-in of the vendor SDK: parameters of each projection type and the projection maths (ProjNET does the conformal projections).
using System;
using System.Collections.Generic;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Trimble.Ems.Lsi
{
    internal static class ProjectionParameters
    {
        public const string LatitudeOfOrigin = "Latitude Of Origin";
        public const string CentralMeridian = "Central Meridian";
        public const string FalseNorthing = "False Northing";
        public const string FalseEasting = "False Easting";
        public const string ScaleFactor = "Scale Factor";
        public const string StandardParallel1 = "Standard Parallel 1";
        public const string StandardParallel2 = "Standard Parallel 2";
        public const string Azimuth = "Azimuth";
        public const string SouthAzimuth = "South Azimuth";
        public const string NorthPositive = "North Positive";
        public const string EastPositive = "East Positive";

        private static ProjParamDesc Angle(string name, double value)
        {
            return new ProjParamDesc(name, ProjParamDesc.ValueTypes.Double, value, CrsUnit.Degree, -360.0, 360.0);
        }

        private static ProjParamDesc Distance(string name, double value)
        {
            return new ProjParamDesc(name, ProjParamDesc.ValueTypes.Double, value, CrsUnit.Meter, -100000000.0, 100000000.0);
        }

        private static ProjParamDesc Scale(double value)
        {
            return new ProjParamDesc(ScaleFactor, ProjParamDesc.ValueTypes.Double, value, CrsUnit.Unity, 0.0, 10.0);
        }

        private static ProjParamDesc Flag(string name, bool value)
        {
            return new ProjParamDesc(name, ProjParamDesc.ValueTypes.Bool, value);
        }

        public static IReadOnlyList<ProjParamDesc> GetParamDescs(ProjectionTypes type)
        {
            var list = new List<ProjParamDesc>
            {
                Angle(LatitudeOfOrigin, 0.0),
                Angle(CentralMeridian, 0.0),
                Distance(FalseNorthing, 0.0),
                Distance(FalseEasting, 0.0)
            };
            switch (type)
            {
                case ProjectionTypes.TransverseMercator:
                case ProjectionTypes.TransverseInverseMercator:
                case ProjectionTypes.TransverseCylindrical:
                case ProjectionTypes.TransverseOrthomorphic:
                    list[3] = Distance(FalseEasting, 500000.0);
                    list.Add(Scale(1.0));
                    break;
                case ProjectionTypes.LambertConic:
                case ProjectionTypes.lambert_conformal_conic_2sp_belgium:
                case ProjectionTypes.AlbersConic:
                    list.Add(Angle(StandardParallel1, 0.0));
                    list.Add(Angle(StandardParallel2, 0.0));
                    break;
                case ProjectionTypes.ObliqueMercator:
                case ProjectionTypes.ObliqueOrthomorphic:
                    list.Add(Scale(1.0));
                    list.Add(Angle(Azimuth, 0.0));
                    break;
                case ProjectionTypes.cassini_soldner:
                case ProjectionTypes.robinson:
                    break;
                case ProjectionTypes.GNomonic:
                case ProjectionTypes.EquidistantAzimuthal:
                case ProjectionTypes.ObliqueEquidistantAzimuthal:
                case ProjectionTypes.orthographic_azimuthal:
                    list.Add(Scale(1.0));
                    list.Add(Flag(SouthAzimuth, false));
                    list.Add(Flag(NorthPositive, true));
                    list.Add(Flag(EastPositive, true));
                    break;
                default:
                    list.Add(Scale(1.0));
                    break;
            }
            return list;
        }
    }

    /// <summary>Forward and inverse projection of latitude/longitude on an ellipsoid to north/east.</summary>
    internal class Projector
    {
        private readonly Projection projection;
        private readonly Ellipsoid ellipsoid;
        private readonly MathTransform forward;
        private readonly MathTransform inverse;

        private Projector(Projection projection, Ellipsoid ellipsoid, MathTransform forward)
        {
            this.projection = projection;
            this.ellipsoid = ellipsoid;
            this.forward = forward;
            this.inverse = forward?.Inverse();
        }

        private double Value(string name, double defaultValue)
        {
            return projection.GetDouble(name, defaultValue);
        }

        /// <summary>Null when the projection type is not supported.</summary>
        public static Projector Create(Projection projection, Ellipsoid ellipsoid)
        {
            if (projection == null || ellipsoid == null)
            {
                return null;
            }
            string name;
            var parameters = new List<ProjectionParameter>
            {
                new ProjectionParameter("latitude_of_origin", projection.GetDouble(ProjectionParameters.LatitudeOfOrigin, 0)),
                new ProjectionParameter("central_meridian", projection.GetDouble(ProjectionParameters.CentralMeridian, 0)),
                new ProjectionParameter("false_easting", projection.GetDouble(ProjectionParameters.FalseEasting, 0)),
                new ProjectionParameter("false_northing", projection.GetDouble(ProjectionParameters.FalseNorthing, 0))
            };
            double scale = projection.GetDouble(ProjectionParameters.ScaleFactor, 1.0);
            switch (projection.Type)
            {
                case ProjectionTypes.Local:
                case ProjectionTypes.TransverseMercator:
                case ProjectionTypes.TransverseInverseMercator:
                case ProjectionTypes.TransverseCylindrical:
                case ProjectionTypes.TransverseOrthomorphic:
                    // A local grid is a transverse Mercator about its origin.
                    name = "transverse_mercator";
                    parameters.Add(new ProjectionParameter("scale_factor", scale));
                    break;
                case ProjectionTypes.MercatorI:
                    name = "mercator_1sp";
                    parameters.Add(new ProjectionParameter("scale_factor", scale));
                    break;
                case ProjectionTypes.LambertConic:
                case ProjectionTypes.lambert_conformal_conic_2sp_belgium:
                    name = "lambert_conformal_conic_2sp";
                    parameters.Add(new ProjectionParameter("standard_parallel_1", projection.GetDouble(ProjectionParameters.StandardParallel1, 0)));
                    parameters.Add(new ProjectionParameter("standard_parallel_2", projection.GetDouble(ProjectionParameters.StandardParallel2, 0)));
                    break;
                case ProjectionTypes.lambert_conformal_conic_1sp:
                    name = "lambert_conformal_conic_2sp";
                    double latitude = projection.GetDouble(ProjectionParameters.LatitudeOfOrigin, 0);
                    parameters.Add(new ProjectionParameter("standard_parallel_1", latitude));
                    parameters.Add(new ProjectionParameter("standard_parallel_2", latitude));
                    break;
                case ProjectionTypes.AlbersConic:
                    name = "albers";
                    parameters.Add(new ProjectionParameter("standard_parallel_1", projection.GetDouble(ProjectionParameters.StandardParallel1, 0)));
                    parameters.Add(new ProjectionParameter("standard_parallel_2", projection.GetDouble(ProjectionParameters.StandardParallel2, 0)));
                    break;
                case ProjectionTypes.StereographicObliqueConformal:
                case ProjectionTypes.PolarStereographic:
                    name = "oblique_stereographic";
                    parameters.Add(new ProjectionParameter("scale_factor", scale));
                    break;
                case ProjectionTypes.ObliqueMercator:
                case ProjectionTypes.ObliqueOrthomorphic:
                    name = "hotine_oblique_mercator";
                    parameters.Add(new ProjectionParameter("scale_factor", scale));
                    parameters.Add(new ProjectionParameter("azimuth", projection.GetDouble(ProjectionParameters.Azimuth, 0)));
                    parameters.Add(new ProjectionParameter("rectified_grid_angle", projection.GetDouble(ProjectionParameters.Azimuth, 0)));
                    parameters.Add(new ProjectionParameter("longitude_of_center", projection.GetDouble(ProjectionParameters.CentralMeridian, 0)));
                    parameters.Add(new ProjectionParameter("latitude_of_center", projection.GetDouble(ProjectionParameters.LatitudeOfOrigin, 0)));
                    break;
                case ProjectionTypes.cassini_soldner:
                    name = "cassini_soldner";
                    break;
                case ProjectionTypes.GNomonic:
                case ProjectionTypes.EquidistantAzimuthal:
                case ProjectionTypes.ObliqueEquidistantAzimuthal:
                case ProjectionTypes.orthographic_azimuthal:
                    return new Projector(projection, ellipsoid, null);
                default:
                    return null;
            }
            var factory = new CoordinateSystemFactory();
            var projEllipsoid = factory.CreateFlattenedSphere(ellipsoid.Name ?? "ellipsoid", ellipsoid.SemiMajorA, ellipsoid.InverseFlat, LinearUnit.Metre);
            var datum = factory.CreateHorizontalDatum("datum", DatumType.HD_Geocentric, projEllipsoid, null);
            var geographic = factory.CreateGeographicCoordinateSystem("geographic", AngularUnit.Degrees, datum, PrimeMeridian.Greenwich,
                new AxisInfo("Lon", AxisOrientationEnum.East), new AxisInfo("Lat", AxisOrientationEnum.North));
            var projected = factory.CreateProjectedCoordinateSystem("projected", geographic, factory.CreateProjection(name, name, parameters), LinearUnit.Metre,
                new AxisInfo("East", AxisOrientationEnum.East), new AxisInfo("North", AxisOrientationEnum.North));
            var transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(geographic, projected).MathTransform;
            return new Projector(projection, ellipsoid, transform);
        }

        public void Forward(double latitude, double longitude, out double north, out double east)
        {
            if (forward != null)
            {
                var result = forward.Transform(longitude, latitude);
                east = result.Item1;
                north = result.Item2;
                return;
            }
            AzimuthalForward(latitude, longitude, out north, out east);
        }

        public void Inverse(double north, double east, out double latitude, out double longitude)
        {
            if (inverse != null)
            {
                var result = inverse.Transform(east, north);
                longitude = result.Item1;
                latitude = result.Item2;
                return;
            }
            AzimuthalInverse(north, east, out latitude, out longitude);
        }

        private bool Flag(string name, bool defaultValue)
        {
            var text = projection.GetString(name);
            bool value;
            return text != null && bool.TryParse(text, out value) ? value : defaultValue;
        }

        /// <summary>Radius of the Gaussian sphere at the origin latitude.</summary>
        private double GaussRadius(double latitudeRadians)
        {
            double e2 = ellipsoid.EccentricitySquared;
            double s = Math.Sin(latitudeRadians);
            return ellipsoid.SemiMajorA * Math.Sqrt(1 - e2) / (1 - e2 * s * s);
        }

        /// <summary>Gnomonic, equidistant and orthographic azimuthal projections on the Gaussian sphere of the origin.</summary>
        private void AzimuthalForward(double latitude, double longitude, out double north, out double east)
        {
            double phi0 = Value(ProjectionParameters.LatitudeOfOrigin, 0) * Math.PI / 180.0;
            double lambda0 = Value(ProjectionParameters.CentralMeridian, 0) * Math.PI / 180.0;
            double phi = latitude * Math.PI / 180.0, dLambda = longitude * Math.PI / 180.0 - lambda0;
            double radius = GaussRadius(phi0) * Value(ProjectionParameters.ScaleFactor, 1.0);
            double cosC = Math.Sin(phi0) * Math.Sin(phi) + Math.Cos(phi0) * Math.Cos(phi) * Math.Cos(dLambda);
            double x = Math.Cos(phi) * Math.Sin(dLambda);
            double y = Math.Cos(phi0) * Math.Sin(phi) - Math.Sin(phi0) * Math.Cos(phi) * Math.Cos(dLambda);
            double k;
            switch (projection.Type)
            {
                case ProjectionTypes.GNomonic:
                    k = 1.0 / cosC;
                    break;
                case ProjectionTypes.orthographic_azimuthal:
                    k = 1.0;
                    break;
                default:
                    double c = Math.Acos(Math.Max(-1, Math.Min(1, cosC)));
                    k = c < 1e-15 ? 1.0 : c / Math.Sin(c);
                    break;
            }
            east = radius * k * x;
            north = radius * k * y;
            if (!Flag(ProjectionParameters.NorthPositive, true)) north = -north;
            if (!Flag(ProjectionParameters.EastPositive, true)) east = -east;
            north += Value(ProjectionParameters.FalseNorthing, 0);
            east += Value(ProjectionParameters.FalseEasting, 0);
        }

        private void AzimuthalInverse(double north, double east, out double latitude, out double longitude)
        {
            double phi0 = Value(ProjectionParameters.LatitudeOfOrigin, 0) * Math.PI / 180.0;
            double lambda0 = Value(ProjectionParameters.CentralMeridian, 0) * Math.PI / 180.0;
            double radius = GaussRadius(phi0) * Value(ProjectionParameters.ScaleFactor, 1.0);
            double y = north - Value(ProjectionParameters.FalseNorthing, 0);
            double x = east - Value(ProjectionParameters.FalseEasting, 0);
            if (!Flag(ProjectionParameters.NorthPositive, true)) y = -y;
            if (!Flag(ProjectionParameters.EastPositive, true)) x = -x;
            x /= radius;
            y /= radius;
            double rho = Math.Sqrt(x * x + y * y);
            double c;
            switch (projection.Type)
            {
                case ProjectionTypes.GNomonic:
                    c = Math.Atan(rho);
                    break;
                case ProjectionTypes.orthographic_azimuthal:
                    c = Math.Asin(Math.Min(1, rho));
                    break;
                default:
                    c = rho;
                    break;
            }
            if (rho < 1e-15)
            {
                latitude = phi0 * 180.0 / Math.PI;
                longitude = lambda0 * 180.0 / Math.PI;
                return;
            }
            double phi = Math.Asin(Math.Cos(c) * Math.Sin(phi0) + y * Math.Sin(c) * Math.Cos(phi0) / rho);
            double lambda = lambda0 + Math.Atan2(x * Math.Sin(c), rho * Math.Cos(phi0) * Math.Cos(c) - y * Math.Sin(phi0) * Math.Sin(c));
            latitude = phi * 180.0 / Math.PI;
            longitude = lambda * 180.0 / Math.PI;
        }
    }
}
