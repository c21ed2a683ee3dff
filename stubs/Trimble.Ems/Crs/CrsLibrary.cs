// Stand-in of the vendor SDK: the built-in coordinate-system library, read from crs-library.json (shipped with the stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Trimble.Ems.Units;

namespace Trimble.Ems.Lsi
{
    internal class CrsZoneDefinition
    {
        public string SystemName;
        public string ZoneName;
        public Datum Datum;
        public Projection Projection;
    }

    internal class CrsLibrary
    {
        private static readonly Lazy<CrsLibrary> instance = new Lazy<CrsLibrary>(() => new CrsLibrary());

        public static CrsLibrary Instance
        {
            get { return instance.Value; }
        }

        public List<Ellipsoid> Ellipsoids { get; private set; }
        public List<Datum> Datums { get; private set; }
        public List<GeoidModel> Geoids { get; private set; }
        public List<ShiftGrid> ShiftGrids { get; private set; }
        public List<DatumGrid> DatumGrids { get; private set; }
        public List<ProjectionGrid> ProjectionGrids { get; private set; }
        public List<CrsZoneDefinition> Zones { get; private set; }
        public List<AntennaDefinition> Antennas { get; private set; }

        private CrsLibrary()
        {
            JObject root;
            using (var stream = typeof(CrsLibrary).Assembly.GetManifestResourceStream("Trimble.Ems.crs-library.json"))
            using (var reader = new StreamReader(stream))
            {
                root = JObject.Parse(reader.ReadToEnd());
            }
            const double arcSecond = Math.PI / 180.0 / 3600.0;
            Ellipsoids = root["ellipsoids"].Select(x => new Ellipsoid((string)x["name"], (double)x["a"], (double)x["invf"], (int)x["epsg"])).ToList();
            Datums = root["datums"].Select(x =>
            {
                var ellipsoid = Ellipsoids.First(e => e.Name == (string)x["ellipsoid"]);
                var direction = (string)x["direction"] == "REVERSE" ? DatumTransformationDirections.REVERSE : DatumTransformationDirections.FORWARD;
                Datum datum;
                if ((string)x["type"] == "TRANSFORM_7_PARM")
                {
                    datum = new Datum((string)x["name"], ellipsoid, direction, (double)x["tx"], (double)x["ty"], (double)x["tz"],
                        new Radian((double)x["rx"] * arcSecond), new Radian((double)x["ry"] * arcSecond), new Radian((double)x["rz"] * arcSecond), (double)x["scale"]);
                }
                else
                {
                    datum = new Datum((string)x["name"], ellipsoid, direction, (double?)x["tx"] ?? 0, (double?)x["ty"] ?? 0, (double?)x["tz"] ?? 0);
                    datum.Type = DatumTransformationTypes.MOLODENSKY;
                }
                datum.GlobalDatumEPSG = (int?)x["epsg"] ?? 0;
                return datum;
            }).ToList();
            Geoids = root["geoids"].Select(x => new GeoidModel((string)x["name"], (string)x["file"], true)).ToList();
            ShiftGrids = root["shiftGrids"].Select(x => new ShiftGrid((string)x["name"], (string)x["file"], true)).ToList();
            DatumGrids = root["datumGrids"].Select(x => new DatumGrid((string)x["name"], (string)x["file"], true)).ToList();
            ProjectionGrids = root["projectionGrids"].Select(x => new ProjectionGrid((string)x["name"], (string)x["file"], true)).ToList();
            Zones = new List<CrsZoneDefinition>();
            foreach (var system in root["systems"])
            {
                foreach (var zone in system["zones"])
                {
                    var type = (ProjectionTypes)Enum.Parse(typeof(ProjectionTypes), (string)zone["projection"]["type"]);
                    var descs = ProjectionParameters.GetParamDescs(type);
                    var values = descs.Select(d =>
                    {
                        var given = zone["projection"]["params"][d.Name];
                        return given == null ? d.Default : given.ToObject<object>();
                    }).ToArray();
                    Zones.Add(new CrsZoneDefinition
                    {
                        SystemName = (string)system["name"],
                        ZoneName = (string)zone["name"],
                        Datum = Datums.First(d => d.Name == (string)zone["datum"]),
                        Projection = new Projection(type, descs, values, null, null)
                    });
                }
            }
            Antennas = root["antennas"].Select(x => new AntennaDefinition
            {
                Name = (string)x["name"],
                Type = (int)x["type"],
                MeasurePoints = x["points"].Select(p => new AntennaMeasurePoint
                {
                    Method = (string)p["method"],
                    Slope = (bool)p["slope"],
                    HorizontalOffset = (double)p["h"],
                    VerticalOffset = (double)p["v"]
                }).ToList()
            }).ToList();
        }
    }
}
