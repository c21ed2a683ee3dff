// Stand-in of the vendor SDK: JSON text and unique keys (Trimble.Ems.Cross.JsonNetSerializer, Uuid).
using System;
using Newtonsoft.Json;

namespace Trimble.Ems.Cross
{
    public static class JsonNetSerializer
    {
        public static string Serialize<T>(T value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }
    }

    public static class Uuid
    {
        public static string NewUuid()
        {
            return Guid.NewGuid().ToString();
        }
    }
}

namespace Trimble.Ems.Misc
{
    using Trimble.Ems.Lsi;

    public static class MiscMethods
    {
        /// <summary>True when a position's reference frame is a raw RTX (ITRF) frame rather than the correction source's datum.</summary>
        public static bool IsRawRtx(this string referenceFrame)
        {
            return !string.IsNullOrEmpty(referenceFrame) && referenceFrame.StartsWith("ITRF", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Coordinate type of positions reported in the given reference frame: WGS84-aligned geographic.</summary>
        public static CoordinateTypes GetCoordinateTypeByReferenceFrame(this string referenceFrame)
        {
            return CoordinateTypes.Geographic;
        }
    }
}
