/*
 * Compile-time constants for geometry object limits and text names; other assemblies embed these
 * values, so changing one needs them rebuilt.
 */
namespace Services.Pcl.Utils
{
    public static class ServiceConst
    {
        public const int MaxGeoObj = 100000000;
        public const int GeoObjOneTime = 200;
        public const string NoDatumNoProjection = "No datum no projection";
        public const string GridScale1_0 = "Grid scale 1.0";
        public const string DefaultCrs = "DefaultCrs_";
    }
}
