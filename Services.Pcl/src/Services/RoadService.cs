/*
 * Keeps roads, job-scoped horizontal alignments and cross sections as serialized text in the
 * config manager, and computes road geometry through RoadXYF, RoadCalcElevation and
 * RoadIntersection. A record's key is a type prefix plus its name, with the job name substituted
 * into the alignment prefix; store errors are logged and become null, false or
 * ServiceInvalidInput. CalculateRoadElements chains the horizontal elements and derives vertical
 * parameters, and both export and import run it before anything is written. Export maps a RoadPoco
 * onto the road XML model; import maps it back, validates it, rejects duplicate names and saves
 * through CreateRoad.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Composition;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Services.Pcl.Utils;

using Trimble.Ems.Io.RoadXML;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Composed through System.Composition as one shared instance per container, so every consumer
    /// of IRoadService sees the same injected managers.
    /// </summary>
    [Export(typeof(IRoadService))]
    [Shared]
    public class RoadService : ServiceBase, IRoadService
    {
        /// <summary>
        /// Holds every persisted road, alignment and cross-section record; all store methods below
        /// read and write through it by key.
        /// </summary>
        private IConfigureManager configManager;
        private IDataManager dataManager;
        /// <summary>
        /// Reads and writes road XML files for the import and export paths.
        /// </summary>
        private IImportExportManager importExportManager;

        [ImportingConstructor]
        public RoadService(
            IConfigureManager configManager,
            IDataManager dataManager,
            IImportExportManager importExportManager
            )
        {
            this.configManager = configManager;
            this.dataManager = dataManager;
            this.importExportManager = importExportManager;
        }

        /// <summary>
        /// The pattern is the road prefix followed by ConfigTags.ConfigPattern, so it matches every
        /// stored road. Each match's Item2 is the serialized road, and the Select is lazy, so
        /// deserialization runs when the caller enumerates the result. Null comes back when the
        /// config manager returns no list or throws.
        /// </summary>
        public IEnumerable<RoadPoco> ListRoad(bool reverse)
        {
            try
            {
                var configPattern = ConfigTags.RoadConfigHead + ConfigTags.ConfigPattern;
                var configList = this.configManager.GetValuesNameLike(configPattern);
                if (configList != null)
                {
                    var roadList = configList.Select(x => ServiceMethod.DeserialContent<RoadPoco>(x.Item2));
                    // Reverses the order in which the config manager returned the matches;
                    // AdapterToRoad calls this with false only to compare names.
                    if (reverse)
                        roadList = roadList.Reverse();
                    return roadList;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Looks up the exact key the create path writes, prefix plus name. Item1 of the returned
        /// tuple is the serialized road and both timestamps are ignored here. A blank name, a
        /// missing key and any exception all give null.
        /// </summary>
        public RoadPoco OpenRoad(NamePoco road)
        {
            try
            {
                if (road == null || string.IsNullOrWhiteSpace(road.Name))
                    return null;
                string configName = ConfigTags.RoadConfigHead + road.Name;
                Tuple<string, DateTime, DateTime> value;
                var ret = this.configManager.TryGetValueWithTime(configName, out value);
                if (ret.IsSuccess())
                    return ServiceMethod.DeserialContent<RoadPoco>(value.Item1);
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Overwrites the stored text under the key derived from road.Name, so the name decides
        /// which record changes. Success returns a NamePoco holding only the update status; any
        /// store failure or exception collapses to ServiceInvalidInput, dropping the config
        /// manager's own code.
        /// </summary>
        public NamePoco UpdateRoad(RoadPoco road)
        {
            try
            {
                if (road == null || string.IsNullOrWhiteSpace(road.Name))
                    return new NamePoco(ReturnCode.ServiceInvalidInput);
                string configName = ConfigTags.RoadConfigHead + road.Name;
                string configValue = ServiceMethod.SerialContent<RoadPoco>(road);
                if (this.configManager.Update(configName, configValue).IsSuccess())
                {
                    return new NamePoco(ReturnCode.ServiceSuccessUpdate);
                }
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
        }

        /// <summary>
        /// Adds the serialized road, then reads it back to get the stored timestamp for the reply.
        /// An Add failure returns the config manager's code unchanged.
        /// </summary>
        public NamePoco CreateRoad(RoadPoco road)
        {
            try
            {
                if (road == null || string.IsNullOrWhiteSpace(road.Name))
                    return new NamePoco(ReturnCode.ServiceInvalidInput);
                string configValue = ServiceMethod.SerialContent<RoadPoco>(road);
                string configName = ConfigTags.RoadConfigHead + road.Name;
                var ret = this.configManager.Add(configName, configValue, false);
                if (!ret.IsSuccess())
                    return new NamePoco(ret);
                Tuple<string, DateTime, DateTime> value;
                ret = this.configManager.TryGetValueWithTime(configName, out value);
                // If the read-back fails, the fresh entry is removed so no record stays behind
                // without a readable timestamp, and the read-back code is returned.
                if (!ret.IsSuccess())
                {
                    this.configManager.Remove(configName);
                    return new NamePoco(ret);
                }
                // The reply carries the first timestamp of the stored tuple, converted to local
                // time.
                return new NamePoco() { Name = road.Name, Status = ReturnCode.ServiceSuccessCreate, UpdateTime = value.Item2.ToLocalTime() };
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
        }
        /// <summary>
        /// Removes the record under prefix plus name; returns false for a blank name, a store
        /// failure or an exception.
        /// </summary>
        public bool DeleteRoad(NamePoco road)
        {
            try
            {
                if (road == null || string.IsNullOrWhiteSpace(road.Name))
                    return false;
                string configName = ConfigTags.RoadConfigHead + road.Name;
                return this.configManager.Remove(configName).IsSuccess();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Mutates road in place. The horizontal chain must build or the whole call fails. Vertical
        /// parameters are derived only when there are at least three vertical points; with fewer,
        /// the call still returns true and leaves the vertical data untouched. Export and import
        /// both require a true result before they go on.
        /// </summary>
        public bool CalculateRoadElements(RoadPoco road)
        {
            if (road == null)
                return false;
            if (!CalculateHorizontalAlignmentElements(road.alignmentHorizontal))
                return false;
            if (road.alignmentVerticals.Count >= 3)
            {
                RoadCalcElevation.Calc_RoadVerticalParameter(road.alignmentVerticals);
            }
            return true;
        }
        /// <summary>
        /// Brings the element list in line with the chosen definition method, in place. PI mode
        /// rebuilds the elements from the intersection points. A PI method without points, or any
        /// other method, returns false, and so does an empty element list after either path.
        /// </summary>
        public bool CalculateHorizontalAlignmentElements(AlignmentHorizontal alignmentHorizontal)
        {
            if (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.Element)
            {
                // Each element after the first takes its start station, start north/east and
                // azimuth from the previous element evaluated at its end station. Only the first
                // element's start and each element's end station and shape drive the chain. Order
                // matters: element i-1 must already have its own start before it is evaluated. If
                // element 0 ends at station 120, element 1 starts at 120 whatever its stored start
                // was.
                for (int i = 1; i < alignmentHorizontal.alignmentHorizontalElements.Count; i++)
                {
                    NEPoint neE1 = RoadXYF.Calc_NE(alignmentHorizontal.alignmentHorizontalElements[i - 1].endStation, alignmentHorizontal.alignmentHorizontalElements[i - 1]);
                    alignmentHorizontal.alignmentHorizontalElements[i].startStation = alignmentHorizontal.alignmentHorizontalElements[i - 1].endStation;
                    alignmentHorizontal.alignmentHorizontalElements[i].startPoint.North = neE1.n;
                    alignmentHorizontal.alignmentHorizontalElements[i].startPoint.East = neE1.e;
                    alignmentHorizontal.alignmentHorizontalElements[i].azimuth = neE1.azimuth;
                }
            }
            else if (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.PI && alignmentHorizontal.alignmentIntersectionPoints != null)
            {
                // Replaces the whole element list; any elements already on the alignment are
                // discarded.
                alignmentHorizontal.alignmentHorizontalElements = RoadIntersection.TransferIntersectionToXYF(alignmentHorizontal.alignmentIntersectionPoints);
            }
            else
            {
                return false;
            }
            if (alignmentHorizontal.alignmentHorizontalElements.Count <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Returns what RoadCalcElevation.GetSidePileOffsetByTranverse gives for that side's
        /// cross-section list; CalcRoadOffsetPillar compares its offset against the same value.
        /// </summary>
        public double GetRoadWidth(RoadPoco roadPoco, bool isLeft)
        {
            List<AlignmentCrossSection> list;
            if (isLeft)
            {
                list = roadPoco.alignmentCrossSectionLefts;
            }
            else
            {
                list = roadPoco.alignmentCrossSectionRights;
            }
            return RoadCalcElevation.GetSidePileOffsetByTranverse(list);
        }
        /// <summary>
        /// Moves from the centre point by offset along its azimuth, taking north and east from
        /// Calc_OffsetNE. The result is north, east, elevation; without hasElevaction the elevation
        /// slot is NaN.
        /// </summary>
        public double[] CalcRoadOffsetPillar(RoadPoco roadPoco, PointPoco centerPiller, double offset, bool hasElevaction)
        {
            double[] point = new double[3];

            double[] result = RoadXYF.Calc_OffsetNE(new double[] { centerPiller.North, centerPiller.East, centerPiller.Azimuth }, offset);
            point[0] = result[0];
            point[1] = result[1];

            if (hasElevaction)
            {
                List<AlignmentCrossSection> list;
                // A negative offset reads the left cross sections; zero and positive offsets read
                // the right ones.
                if (offset < 0)
                {
                    list = roadPoco.alignmentCrossSectionLefts;
                }
                else
                {
                    list = roadPoco.alignmentCrossSectionRights;
                }
                // Only an offset whose magnitude equals the side's computed value exactly takes
                // the side-pile elevation; any other offset is passed on signed. With a left width
                // of 3.5, offset -3.5 takes the first branch and -2.0 the second.
                if (Math.Abs(offset)
                    == RoadCalcElevation.GetSidePileOffsetByTranverse(list))
                {
                    point[2] = RoadCalcElevation.GetSidePileElevation(centerPiller.Elevation, list);
                }
                else
                {
                    point[2] = RoadCalcElevation.Calc_ElevationByCenterPile(
                        centerPiller.Elevation, list, offset);
                }
            }
            else
            {
                point[2] = Double.NaN;
            }
            return point;
        }
        /// <summary>
        /// Returns Calc_OffsetNE's array unchanged, with no cross-section or elevation work.
        /// </summary>
        public double[] CalcAlignmentOffsetPillar(PointPoco centerPillerPoint, double offset)
        {
            return RoadXYF.Calc_OffsetNE(new double[] { centerPillerPoint.North, centerPillerPoint.East, centerPillerPoint.Azimuth }, offset);
        }
        /// <summary>
        /// Gives north, east, elevation and azimuth of the centre line at station. Returns null
        /// when alignment data is missing or the station lies outside the road's own StartStation
        /// and EndStation, inclusive: with 0 to 500, 500 is accepted and 500.01 is not.
        /// </summary>
        public double[] CalcRoadStationCentralPillar(RoadPoco road, double station)
        {
            if (road == null || road.alignmentHorizontal == null || road.alignmentHorizontal.alignmentHorizontalElements == null)
                return null;
            if (station < road.StartStation || station > road.EndStation)
                return null;
            NEPoint result = RoadXYF.Calc_CoordByStation(road.alignmentHorizontal.alignmentHorizontalElements, station);
            // Elevation is replaced only when there are at least three vertical points, the same
            // threshold CalculateRoadElements uses; otherwise the elevation Calc_CoordByStation
            // put in the point is kept. The station passed on is the one reported back in the
            // point.
            if (road.alignmentVerticals != null && road.alignmentVerticals.Count >= 3)
            {
                result.elevation = RoadCalcElevation.Calc_ElevationByStation(result.station, road.alignmentVerticals);
            }
            return new double[] { result.n, result.e, result.elevation, result.azimuth };
        }
        /// <summary>
        /// Same as the road version, but bounded by the alignment's own stations, and the elevation
        /// is whatever Calc_CoordByStation puts in the point.
        /// </summary>
        public double[] CalcAlignmentStationCentralPillar(AlignmentHorizontal alignmentHorizontal, double station)
        {
            if (alignmentHorizontal == null || alignmentHorizontal.alignmentHorizontalElements == null)
                return null;
            if (station < alignmentHorizontal.StartStation || station > alignmentHorizontal.EndStation)
                return null;
            NEPoint result = RoadXYF.Calc_CoordByStation(alignmentHorizontal.alignmentHorizontalElements, station);
            return new double[] { result.n, result.e, result.elevation, result.azimuth };
        }
        
        /// <summary>
        /// Builds two point lists from the elements: intervalPoints samples along each element, and
        /// nodePoints holds the element boundaries. Both lists are always created, so a null
        /// element list yields two empty lists. As in the Element-mode chain, each element's start
        /// point and azimuth are rewritten from the previous one, so the caller's list changes;
        /// start stations are not touched.
        /// </summary>
        public void CalcRoadHorizontalSamplingPoint(List<AlignmentHorizontalElement> elements, out List<PointPoco> intervalPoints, out List<PointPoco> nodePoints)
        {
            intervalPoints = new List<PointPoco>();
            nodePoints = new List<PointPoco>();
            if (elements == null)
                return;
            for (int i = 0; i < elements.Count; i++)
            {
                if (i > 0)
                {
                    NEPoint neE1 = RoadXYF.Calc_NE(elements[i - 1].endStation, elements[i - 1]);
                    elements[i].startPoint.North = neE1.n;
                    elements[i].startPoint.East = neE1.e;
                    elements[i].azimuth = neE1.azimuth;
                }
                // A line needs only its ends. Each line adds its start to both lists, and its end
                // only when it is the last element, because otherwise the next element's start is
                // the same point.
                if (elements[i].type == AlignmentHorizontalElementType.Line)
                {
                    PointPoco startPoint = new PointPoco()
                    {
                        North = elements[i].startPoint.North,
                        East = elements[i].startPoint.East,
                        CoordinateType = CoordinateType.LocalGround,
                    };
                    NEPoint neE1 = RoadXYF.Calc_NE(elements[i].endStation, elements[i]);
                    PointPoco endPoint = new PointPoco()
                    {
                        North = neE1.n,
                        East = neE1.e,
                        CoordinateType = CoordinateType.LocalGround,
                    };
                    intervalPoints.Add(startPoint);
                    nodePoints.Add(startPoint);
                    if (i == elements.Count - 1)
                    {
                        intervalPoints.Add(endPoint);
                        nodePoints.Add(endPoint);
                    }
                }
                else
                {
                    // Curves are sampled in 100 steps of their length; for a 250 m arc the step is
                    // 2.5 m. A zero or negative length samples only the start.
                    double interval = elements[i].length / 100;
                    // Samples run from the start station in steps of interval while they stay at
                    // or before the end station.
                    double k = elements[i].startStation;
                    while (k <= elements[i].endStation)
                    {
                        NEPoint neE1 = RoadXYF.Calc_NE(k, elements[i]);
                        if (neE1 != null)
                        {
                            // A sample exactly at the end station is dropped except on the last
                            // element, since the next element begins there; the last element keeps
                            // it to close the line.
                            if (k != elements[i].endStation || i >= elements.Count - 1)
                            {
                                intervalPoints.Add(new PointPoco()
                                {
                                    North = neE1.n,
                                    East = neE1.e,
                                    CoordinateType = CoordinateType.LocalGround,
                                });
                            }
                        }
                        // Nodes are the element's start and, on the last element only, its end.
                        if (k == elements[i].startStation || (k == elements[i].endStation && i == elements.Count - 1))
                        {
                            nodePoints.Add(new PointPoco()
                            {
                                North = neE1.n,
                                East = neE1.e,
                                CoordinateType = CoordinateType.LocalGround,
                            });
                        }
                        // Without this, a zero or negative step would never advance k and the loop
                        // would not end.
                        if (interval <= 0)
                            break;
                        k = k + interval;
                    }
                }
            }
        }

        /// <summary>
        /// Null inputs or a NaN in either of ne's first two slots give false, with result set to
        /// two zeros. Otherwise RoadXYF.Calc_StationAndOffsetByPoint fills result and decides the
        /// return value.
        /// </summary>
        public bool GetStationAndOffsetByPoint(RoadPoco roadPoco, double[] ne, out double[] result)
        {
            if (roadPoco == null || ne == null || Double.IsNaN(ne[0]) || Double.IsNaN(ne[1]))
            {
                result = new[] { 0.0, 0.0 };
                return false;
            }
            return RoadXYF.Calc_StationAndOffsetByPoint(ne, roadPoco.alignmentHorizontal.alignmentHorizontalElements, out result);
        }

        #region Import/Export Road
        /// <summary>
        /// Runs the export through Task.Factory.StartNew. The export recalculates the given road's
        /// elements in place, so the caller's object changes while the task runs.
        /// </summary>
        public Task<ReturnCode> ExportRxlRoadAsync(string fileName, RoadPoco poco)
        {
            return Task.Factory.StartNew<ReturnCode>(() =>
            {
                return ExportRxlRoad(fileName, poco);
            });
        }
        /// <summary>
        /// Runs the import through Task.Factory.StartNew; rename, when not blank, replaces the name
        /// read from the file.
        /// </summary>
        public Task<ImportRXLStatus> ImportRxlRoadAsync(string path, string rename = null)
        {
            return Task.Factory.StartNew<ImportRXLStatus>(() =>
            {
                return ImportRxlRoad(path, rename);
            });
        }

        /// <summary>
        /// True for zero or Constants.infinity; export treats both as no finite radius, writing NaN
        /// and choosing a plain spiral. Import turns NaN back into zero, so a zero radius
        /// round-trips as 0, NaN, 0.
        /// </summary>
        private bool IsInfinity(double s)
        {
            return s == 0 || Constants.infinity == s;
        }
        #region ExportRoad
        /// <summary>
        /// Fails with a parameter error on a blank file name or null road, and with
        /// ServiceInvalidInput when the elements can't be calculated. The recalculation also
        /// guarantees a non-empty element list for the horizontal export below. Otherwise the
        /// result is the import/export manager's code.
        /// </summary>
        private ReturnCode ExportRxlRoad(string fileName, RoadPoco poco)
        {
            if (string.IsNullOrWhiteSpace(fileName) || poco == null)
            {
                return ReturnCode.TrimbleAppMgrParameterFormatError;
            }
            if (!CalculateRoadElements(poco))
                return ReturnCode.ServiceInvalidInput;
            var tr = new TrimbleRoad();
            tr.Name = poco.Name;
            tr.StationInterval = poco.Interval;
            // Fixed at 1; import rejects any scale factor other than 1 or NaN.
            tr.RoadScaleFactor = 1;
            tr.Type = DefinitionType.TemplateOffsetMethod;
            // Element starts come from the chain just recalculated, while each element's end
            // coordinate and azimuth are computed again below.
            tr.HorizontalAlignment = GetTrimbleHorizontal(poco.alignmentHorizontal.alignmentHorizontalElements);
            tr.HorizontalAlignmentPIs = GetTrimbleHorizontalPI(poco.alignmentHorizontal.alignmentIntersectionPoints);
            tr.VerticalAlignment = GetTrimbleVertical(poco.alignmentVerticals);
            tr.TemplatePosition = GetTrimbleTemplatePosition(poco);
            // These record names must match the side names the template position writes, because
            // import finds each side's record by exact name.
            var trl = GetTrimbleTemplateRecord(poco.Name + "-SP-LEFT", poco.alignmentCrossSectionLefts);
            var trr = GetTrimbleTemplateRecord(poco.Name + "-SP-RIGHT", poco.alignmentCrossSectionRights);
            // TemplateRecords stays null when neither side has cross sections, matching the null
            // template position written in that case.
            if (trl != null || trr != null)
            {
                tr.TemplateRecords = new List<TemplateRecord>();
                if (trl != null)
                {
                    tr.TemplateRecords.Add(trl);
                }
                if (trr != null)
                {
                    tr.TemplateRecords.Add(trr);
                }
            }
            return importExportManager.ExportRoadXml(fileName, tr);
        }
        /// <summary>
        /// Expects at least one element, which CalculateRoadElements guarantees before export.
        /// Element kinds other than line, arc and transition are left out of the output.
        /// </summary>
        private HorizontalAlignment GetTrimbleHorizontal(List<AlignmentHorizontalElement> elements)
        {
            var ha = new HorizontalAlignment();
            ha.StartStation = elements[0].startStation;
            ha.EndStation = elements[elements.Count - 1].endStation;
            ha.StartPoint = new StartPoint();
            ha.StartPoint.KeyinMethod = RoadStartMethodType.Coordinate;
            ha.StartPoint.StartCoordinate = new Coord2DType
                    {
                        North = elements[0].startPoint.North,
                        East = elements[0].startPoint.East,
                    };
            ha.StartPoint.StartStation = elements[0].startStation;
            // Matches the only spiral definition that import accepts.
            ha.spiralType = SpiralDefnType.PeriodicSpiralSpeed;
            ha.Elements = new List<HorizontalElement>();
            foreach (var element in elements)
            {
                if (element.type == AlignmentHorizontalElementType.Line)
                {
                    var l = new Straight();
                    l.KeyinMethod = HorizKeyinStraightMethodType.Coordinate;
                    l.StartStation = element.startStation;
                    l.StartCoordinate = new Coord2DType
                    {
                        North = element.startPoint.North,
                        East = element.startPoint.East,
                    };
                    l.StartAzimuth = element.azimuth;
                    l.EndStation = element.endStation;
                    l.Length = element.length;
                    // End coordinate and azimuth are evaluated from the element itself rather than
                    // taken from the next element, so the last element gets them too.
                    var neEnd = RoadXYF.Calc_NE(element.endStation, element);
                    l.EndCoordinate = new Coord2DType
                    {
                        North = neEnd.n,
                        East = neEnd.e,
                    };
                    l.EndAzimuth = neEnd.azimuth;
                    ha.Elements.Add(l);
                }
                else if (element.type == AlignmentHorizontalElementType.Arc)
                {
                    var a = new ArcElement();
                    a.KeyinMethod = HorizKeyinArcMethodType.CoordinateDelta;
                    a.StartStation = element.startStation;
                    a.EndStation = element.endStation;
                    a.StartAzimuth = element.azimuth;
                    a.StartCoordinate = new Coord2DType
                    {
                        North = element.startPoint.North,
                        East = element.startPoint.East,
                    };
                    a.Length = element.length;
                    var neEnd = RoadXYF.Calc_NE(element.endStation, element);
                    a.EndCoordinate = new Coord2DType
                    {
                        North = neEnd.n,
                        East = neEnd.e,
                    };
                    a.EndAzimuth = neEnd.azimuth;
                    // Arc angle is the azimuth change in the turning direction, wrapped into one
                    // full circle so an arc crossing north keeps its true angle.
                    a.Angle = ((element.direction == LineDirection.Right ? a.EndAzimuth - a.StartAzimuth : a.StartAzimuth - a.EndAzimuth) % 360 + 360) % 360;
                    a.Radius = element.startRadius;
                    a.Direction = element.direction == LineDirection.Right ? DirectionType.Right : DirectionType.Left;
                    ha.Elements.Add(a);
                }
                else if (element.type == AlignmentHorizontalElementType.Transition)
                {
                    // A start radius of zero or infinity makes a plain spiral and anything else a
                    // three-centre spiral; import maps both kinds back to a transition.
                    var s = new SpiralType(IsInfinity(element.startRadius) ? HorizontalElementType.Spiral : HorizontalElementType.ThreeCenterSpiral);

                    s.KeyinMethod = HorizKeyinSpiralMethodType.StationAndDirection;
                    s.StartStation = element.startStation;
                    s.EndStation = element.endStation;
                    s.StartAzimuth = element.azimuth;
                    s.StartCoordinate = new Coord2DType
                    {
                        North = element.startPoint.North,
                        East = element.startPoint.East,
                    };
                    s.Length = element.length;
                    var neEnd = RoadXYF.Calc_NE(element.endStation, element);
                    s.EndCoordinate = new Coord2DType
                    {
                        North = neEnd.n,
                        East = neEnd.e,
                    };
                    s.EndAzimuth = neEnd.azimuth;
                    s.Direction = element.direction == LineDirection.Right ? DirectionType.Right : DirectionType.Left;
                    // Radii with no finite value are written as NaN.
                    s.StartRadius = IsInfinity(element.startRadius) ? Double.NaN : element.startRadius;
                    s.EndRadius = IsInfinity(element.endRadius) ? Double.NaN : element.endRadius;
                    ha.Elements.Add(s);
                }
            }
            return ha;
        }
        /// <summary>
        /// Returns null for fewer than three points, which is also the smallest set import accepts:
        /// a start point plus at least two more. The first point becomes the start, with its
        /// station; the others are written by coordinate only, and import recomputes their
        /// stations.
        /// </summary>
        private HorizontalAlignmentPIs GetTrimbleHorizontalPI(List<AlignmentIntersectionPoint> pis)
        {
            if(pis == null || pis.Count < 3)
            {
                return null;
            }
            var hpis = new HorizontalAlignmentPIs();
            hpis.spiralType = SpiralDefnType.PeriodicSpiralSpeed;
            hpis.StartPI = new StartPI();
            hpis.StartPI.KeyinMethod = PIKeyinMethodType.Coordinate;
            hpis.StartPI.StartStation = pis[0].station;
            hpis.StartPI.PICoordinate = new Coord2DType
                {
                    North = pis[0].point.North,
                    East = pis[0].point.East,
                };
            hpis.PIs = new List<PI>();
            for (int i = 1; i < pis.Count; i++)
            {
                var pi = new PI();
                // The curve type comes from the spiral lengths and radius. Both spirals zero with
                // a radius is an arc; all three zero is a line; both spirals set with zero radius
                // is a spiral. Every other mix, such as one spiral only or spirals with a radius,
                // is spiral-arc-spiral.
                if (pis[i].LS1 == 0 && pis[i].LS2 == 0 && pis[i].curveRadius != 0)
                {
                    pi.CurveType = PICurveType.Arc;
                }
                else if (pis[i].LS1 == 0 && pis[i].LS2 == 0 && pis[i].curveRadius == 0)
                {
                    pi.CurveType = PICurveType.Line;
                }
                else if (pis[i].LS1 != 0 && pis[i].LS2 != 0 && pis[i].curveRadius == 0)
                {
                    pi.CurveType = PICurveType.Spiral;
                }
                else
                {
                    pi.CurveType = PICurveType.SpiralArcSpiral;
                }
                pi.KeyinMethod = PIKeyinMethodType.Coordinate;
                pi.PICoordinate = new Coord2DType
                {
                    North = pis[i].point.North,
                    East = pis[i].point.East,
                };
                pi.ArcRadius = pis[i].curveRadius;
                // The arc part is the total length less both spirals: L 150 with spirals 30 and 40
                // gives 80.
                pi.ArcLength = pis[i].L - pis[i].LS1 - pis[i].LS2;
                pi.SpiralInLength = pis[i].LS1;
                pi.SpiralOutLength = pis[i].LS2;
                hpis.PIs.Add(pi);
            }
            return hpis;
        }
        /// <summary>
        /// Returns null below three vertical points, the same minimum that import and
        /// CalculateRoadElements use. Line and end-point entries become plain vertical points; all
        /// other types, the start point included, become vertical arcs carrying curveRadius.
        /// </summary>
        private VerticalAlignment GetTrimbleVertical(List<AlignmentVertical> vList)
        {
            if (vList == null || vList.Count < 3)
            {
                return null;
            }
            var a = new VerticalAlignment();
            a.StartStation = vList[0].station;
            a.EndStation = vList[vList.Count - 1].station;
            a.Elements = new List<VerticalElement>();
            foreach (var vel in vList)
            {
                if (vel.type == AlignmentVerticalElementType.Line || vel.type == AlignmentVerticalElementType.EndPoint)
                {
                    var vt = new VerticalPoint();
                    vt.KeyinMethod = VerticalKeyinMethodType.StationAndElevation;
                    vt.IntersectionPoint = new RoadPointType
                    {
                        Station = vel.station,
                        Elevation = vel.elevation,
                    };
                    // Grades are written only when the vertical parameters exist; otherwise the
                    // output keeps its defaults.
                    if (vel.parameters != null)
                    {
                        vt.GradeIn = vel.parameters.slopeL1;
                        vt.GradeOut = vel.parameters.slopeL2;
                    }
                    a.Elements.Add(vt);
                }
                else
                {
                    var va = new VerticalArc();
                    va.KeyinMethod = VerticalKeyinMethodType.StationAndElevation;
                    va.IntersectionPoint = new RoadPointType
                    {
                        Station = vel.station,
                        Elevation = vel.elevation,
                    };
                    va.Radius = vel.curveRadius;
                    if (vel.parameters != null)
                    {
                        va.GradeIn = vel.parameters.slopeL1;
                        va.GradeOut = vel.parameters.slopeL2;
                    }
                    // The arc's derived points are written as empty objects; only station,
                    // elevation, radius and grades carry data.
                    va.StartPoint = new RoadPointType();
                    va.EndPoint = new RoadPointType();
                    va.CentrePoint = new RoadPointType();
                    va.SagSummitPoint = new RoadPointType();
                    a.Elements.Add(va);
                }
            }
            return a;
        }
        /// <summary>
        /// Writes one template entry at the road's start station, with a side only where that side
        /// has cross sections; import requires exactly one entry. Null is returned when neither
        /// side has any.
        /// </summary>
        private TemplatePosition GetTrimbleTemplatePosition(RoadPoco road)
        {
            if (road == null)
            {
                return null;
            }
            var tp = new TemplatePosition();
            tp.crosssectionInterpolationMethod = CrosssectionInterpolationMethodType.Sloping;
            tp.ApplyTemplatesList = new List<ApplyTemplates>();
            var at = new ApplyTemplates();
            at.Station = road.StartStation;
            if (road.alignmentCrossSectionLefts != null && road.alignmentCrossSectionLefts.Count > 0)
            {
                at.LeftSide = new TemplateSideType
                { 
                    Type = TemplateType.Analytical,
                    Name = road.Name + "-SP-LEFT"
                };
            }
            if (road.alignmentCrossSectionRights != null && road.alignmentCrossSectionRights.Count > 0)
            {
                at.RightSide = new TemplateSideType
                {
                    Type = TemplateType.Analytical,
                    Name = road.Name + "-SP-RIGHT"
                };
            }
            if (at.LeftSide == null && at.RightSide == null)
            {
                return null;
            }
            tp.ApplyTemplatesList.Add(at);
            return tp;
        }
        /// <summary>
        /// Writes one distance-and-grade item per cross-section segment, in list order. Slope is
        /// stored as a ratio and written as a percent, so 0.02 becomes 2, and import divides by 100
        /// again. Codes are the record name plus index, so a road named R gives R-SP-LEFT0,
        /// R-SP-LEFT1. Superelevation and widening stay off because import rejects items that use
        /// them.
        /// </summary>
        private TemplateRecord GetTrimbleTemplateRecord(string name, List<AlignmentCrossSection> tList)
        {
            if (tList == null || tList.Count == 0)
            {
                return null;
            }
            var tr = new TemplateRecord();
            tr.Name = name;
            tr.Items = new List<DistanceAndGrade>();
            for (int i = 0; i < tList.Count; i++)
            {
                var dg = new DistanceAndGrade();
                dg.ApplyRollover = false;
                dg.ApplySuperelevation = false;
                dg.ApplyWidening = false;
                dg.HorizontalDistance = tList[i].width;
                dg.Grade = tList[i].slope * 100;
                dg.Code = name + i.ToString(CultureInfo.InvariantCulture);
                tr.Items.Add(dg);
            }
            return tr;
        }
        #endregion

        #region ImportRoad
        /// <summary>
        /// Only the file-not-found and format-error codes get their own statuses. Any other code
        /// goes on to AdapterToRoad, which reports a bad file when no road model came back.
        /// </summary>
        private ImportRXLStatus ImportRxlRoad(string path, string rename = null)
        {
            TrimbleRoad rd;
            var retCode = importExportManager.ImportRoadXml(path, out rd);
            if (retCode == ReturnCode.TrimbleImExLoadFileNotFound)
            {
                return ImportRXLStatus.Failed_NotFoundFile;
            }
            if (retCode == ReturnCode.TrimbleImExLoadFileFormatError)
            {
                return ImportRXLStatus.Failed_BadFile;
            }
            return AdapterToRoad(rd, rename);
        }
            /// <summary>
            /// Checks run in order, and the first failure is returned before anything is stored:
            /// model and horizontal alignment present, scale factor 1 or NaN, supported spiral
            /// type, then each section reader. The road is saved through CreateRoad only after its
            /// elements calculate, the rename is applied and no stored road has the same name.
            /// </summary>
            private ImportRXLStatus AdapterToRoad(TrimbleRoad tr, string rename = null)
        {
            if (tr == null || tr.HorizontalAlignment == null)
            {
                return ImportRXLStatus.Failed_BadFile;
            }
            if (!Double.IsNaN(tr.RoadScaleFactor) && tr.RoadScaleFactor != 1)
            {
                return ImportRXLStatus.Failed_NotSupportRoadScale;
            }
            if (tr.HorizontalAlignment.spiralType != SpiralDefnType.PeriodicSpiralSpeed)
            {
                return ImportRXLStatus.Failed_NotSupportSpiralType;
            }
            var road = new RoadPoco();
            road.Name = tr.Name;
            road.UpdateTime = DateTime.Now;
            road.StartStation = tr.HorizontalAlignment.StartStation;
            road.EndStation = tr.HorizontalAlignment.EndStation;
            road.Interval = tr.StationInterval;
            road.alignmentHorizontal = new AlignmentHorizontal();
            road.alignmentHorizontal.alignmentHorizontalElements = GetRoadHorizontalList(tr);
            // The readers write straight into the road's fields through out, and each leaves an
            // empty list when its section is absent from the file.
            var retImport = GetIntersectionList(tr, out road.alignmentHorizontal.alignmentIntersectionPoints);
            if (retImport != ImportRXLStatus.Ok)
            {
                return retImport;
            }
            retImport = GetVerticalList(tr, out road.alignmentVerticals);
            if (retImport != ImportRXLStatus.Ok)
            {
                return retImport;
            }
            retImport = GetTranverseList(tr, out road.alignmentCrossSectionLefts, true);
            if (retImport != ImportRXLStatus.Ok)
            {
                return retImport;
            }
            retImport = GetTranverseList(tr, out road.alignmentCrossSectionRights, false);
            if (retImport != ImportRXLStatus.Ok)
            {
                return retImport;
            }
            // PI mode wins whenever the file had intersection points. Their stations are computed
            // here because the reader set them to zero, and CalculateRoadElements then rebuilds
            // the horizontal elements from them, replacing those just read.
            if (road.alignmentHorizontal.alignmentIntersectionPoints != null && road.alignmentHorizontal.alignmentIntersectionPoints.Count > 0)
            {
                road.alignmentHorizontal.horizontalDefineMethod = AlignmentHorizontalDefineMethod.PI;
                RoadIntersection.CalcIntersectionStation(road.alignmentHorizontal.alignmentIntersectionPoints);
            }
            else
            {
                // Without points, the file's own elements are kept and re-chained from the first
                // one.
                road.alignmentHorizontal.horizontalDefineMethod = AlignmentHorizontalDefineMethod.Element;
            }
            if (!CalculateRoadElements(road))
                return ImportRXLStatus.Failed_ParseError;
            // Renaming happens after calculation but before the duplicate check, so the check
            // applies to the final name.
            if (!String.IsNullOrWhiteSpace(rename))
            {
                road.Name = rename;
            }
            // Name comparison is exact and case-sensitive, against every stored road.
            if (ListRoad(false).Where(t => t.Name.Equals(road.Name)).ToList().Count > 0)
            {
                return ImportRXLStatus.Failed_AlreadyExist;
            }
            if (!(CreateRoad(road).Status.IsSuccess()))
            {
                return ImportRXLStatus.Failed_CreateFailed;
            }
            return ImportRXLStatus.Ok;
        }
        /// <summary>
        /// Copies the common fields for every element; type-specific fields are set only for
        /// straights, arcs and the two spiral kinds. NaN radii become zero, the reverse of the
        /// export's NaN for no finite radius.
        /// </summary>
        private List<AlignmentHorizontalElement> GetRoadHorizontalList(TrimbleRoad tr)
        {
            var hList = new List<AlignmentHorizontalElement>();
            foreach (var tE in tr.HorizontalAlignment.Elements)
            {
                var hE = new AlignmentHorizontalElement();
                hE.startStation = tE.StartStation;
                hE.startPoint.North = tE.StartCoordinate.North;
                hE.startPoint.East = tE.StartCoordinate.East;
                hE.azimuth = tE.StartAzimuth;
                hE.endStation = tE.EndStation;
                if (tE.ElementType == HorizontalElementType.Straight)
                {
                    hE.type = AlignmentHorizontalElementType.Line;
                    hE.startRadius = 0;
                    hE.endRadius = 0;
                    hE.direction = LineDirection.None;
                    hE.length = (tE as Straight).Length;
                }
                else if (tE.ElementType == HorizontalElementType.Arc)
                {
                    hE.type = AlignmentHorizontalElementType.Arc;
                    double radius = (tE as ArcElement).Radius;
                    radius = Double.IsNaN(radius) ? 0 : radius;
                    hE.startRadius = radius;
                    hE.endRadius = radius;
                    hE.direction = (tE as ArcElement).Direction == DirectionType.Right ? LineDirection.Right : LineDirection.Left;
                    hE.length = (tE as ArcElement).Length;
                }
                else if (tE.ElementType == HorizontalElementType.ThreeCenterSpiral || tE.ElementType == HorizontalElementType.Spiral)
                {
                    hE.type = AlignmentHorizontalElementType.Transition;
                    hE.startRadius = Double.IsNaN((tE as SpiralType).StartRadius) ? 0 : (tE as SpiralType).StartRadius;
                    hE.endRadius = Double.IsNaN((tE as SpiralType).EndRadius) ? 0 : (tE as SpiralType).EndRadius;
                    hE.direction = (tE as SpiralType).Direction == DirectionType.Right ? LineDirection.Right : LineDirection.Left;
                    hE.length = (tE as SpiralType).Length;
                }
                hList.Add(hE);
            }
            return hList;
        }
        /// <summary>
        /// A file without a vertical alignment gives an empty list and Ok; a present one needs at
        /// least three elements and no spirals. Each entry is read as an intersection point with
        /// its station and elevation. Parabolic arcs keep their radius and others get zero;
        /// afterwards the first entry is retyped as the start point and the last as the end point.
        /// </summary>
        private ImportRXLStatus GetVerticalList(TrimbleRoad tr, out List<AlignmentVertical> list)
        {
            list = new List<AlignmentVertical>();
            if (tr.VerticalAlignment != null)
            {
                if (tr.VerticalAlignment.Elements == null || tr.VerticalAlignment.Elements.Count < 3)
                {
                    return ImportRXLStatus.Failed_ParseError;
                }
                var vertical = new List<AlignmentVertical>();
                foreach (var vel in tr.VerticalAlignment.Elements)
                {
                    if (vel.ElementType == VerticalElementType.ThreeCenterSpiral || vel.ElementType == VerticalElementType.Spiral)
                    {
                        return ImportRXLStatus.Failed_NotSupportSpiralType;
                    }
                    var v = new AlignmentVertical();
                    v.type = AlignmentVerticalElementType.IntersectionPoint;
                    v.station = vel.IntersectionPoint.Station;
                    v.elevation = vel.IntersectionPoint.Elevation;
                    if (vel.ElementType == VerticalElementType.ParabolicArc)
                    {
                        v.curveRadius = (vel as VerticalArc).Radius;
                    }
                    else
                    {
                        v.curveRadius = 0;
                    }
                    vertical.Add(v);
                }
                if (vertical.Count > 1)
                {
                    vertical[0].type = AlignmentVerticalElementType.StartPoint;
                    vertical[vertical.Count - 1].type = AlignmentVerticalElementType.EndPoint;
                }
                list = vertical;
            }
            return ImportRXLStatus.Ok;
        }
        /// <summary>
        /// A file without PIs gives an empty list and Ok. A present set needs a start PI and at
        /// least two more, using the only supported spiral definition. Only coordinates, radii and
        /// spiral lengths are read. PI stations are set to zero for AdapterToRoad to compute, and
        /// the last point is retyped as the end point.
        /// </summary>
        private ImportRXLStatus GetIntersectionList(TrimbleRoad tr, out List<AlignmentIntersectionPoint> list)
        {
            list = new List<AlignmentIntersectionPoint>();
            if (tr.HorizontalAlignmentPIs != null)
            {
                if (tr.HorizontalAlignmentPIs.StartPI == null
                    || tr.HorizontalAlignmentPIs.PIs == null
                    || tr.HorizontalAlignmentPIs.PIs.Count < 2)
                {
                    return ImportRXLStatus.Failed_ParseError;
                }
                if (tr.HorizontalAlignmentPIs.spiralType != SpiralDefnType.PeriodicSpiralSpeed)
                {
                    return ImportRXLStatus.Failed_NotSupportSpiralType;
                }
                var pis = new List<AlignmentIntersectionPoint>();
                var startPoint = new AlignmentIntersectionPoint();
                startPoint.type = AlignmentHorizontalIntersectionPointType.StartPoint;
                startPoint.station = tr.HorizontalAlignmentPIs.StartPI.StartStation;
                startPoint.point = new PointPoco();
                startPoint.point.North = tr.HorizontalAlignmentPIs.StartPI.PICoordinate.North;
                startPoint.point.East = tr.HorizontalAlignmentPIs.StartPI.PICoordinate.East;
                pis.Add(startPoint);
                foreach (var pi in tr.HorizontalAlignmentPIs.PIs)
                {
                    var p = new AlignmentIntersectionPoint();
                    p.type = AlignmentHorizontalIntersectionPointType.IntersectionPoint;
                    p.station = 0;
                    p.point = new PointPoco();
                    p.point.North = pi.PICoordinate.North;
                    p.point.East = pi.PICoordinate.East;
                    p.curveRadius = pi.ArcRadius;
                    p.LS1 = pi.SpiralInLength;
                    p.LS2 = pi.SpiralOutLength;
                    pis.Add(p);
                }
                if (pis.Count > 1)
                {
                    pis[pis.Count - 1].type = AlignmentHorizontalIntersectionPointType.EndPoint;
                }
                list = pis;
            }
            return ImportRXLStatus.Ok;
        }
        /// <summary>
        /// A side with no template in the template position gives an empty list; a side that
        /// names no usable record fails the whole import.
        /// </summary>
        private ImportRXLStatus GetTranverseList(TrimbleRoad tr, out List<AlignmentCrossSection> list, bool isLeft)
        {
            list = new List<AlignmentCrossSection>();
            if (tr.TemplatePosition != null)
            {
                var listCross = new List<AlignmentCrossSection>();
                // Exactly one template entry is supported; with none or several, the import stops.
                if (tr.TemplatePosition.ApplyTemplatesList.Count != 1)
                {
                    return ImportRXLStatus.Failed_NotSupportMutilTransverse;
                }
                var templateType = isLeft ? tr.TemplatePosition.ApplyTemplatesList[0].LeftSide
                    : tr.TemplatePosition.ApplyTemplatesList[0].RightSide;
                // A side with no template is allowed and leaves that side empty.
                if (templateType == null)
                {
                    return ImportRXLStatus.Ok;
                }
                if (String.IsNullOrWhiteSpace(templateType.Name))
                {
                    return ImportRXLStatus.Failed_ParseError;
                }
                if (tr.TemplateRecords == null || tr.TemplateRecords.Count == 0)
                {
                    return ImportRXLStatus.Failed_ParseError;
                }
                var templateRecord = FindTemplateRecordByName(tr.TemplateRecords, templateType.Name);
                if (templateRecord == null || templateRecord.Items == null || templateRecord.Items.Count <= 0)
                {
                    return ImportRXLStatus.Failed_ParseError;
                }
                foreach (var tItem in templateRecord.Items)
                {
                    // Any single item using superelevation or widening fails the whole import;
                    // rollover is not checked.
                    if (tItem.ApplySuperelevation == true)
                    {
                        return ImportRXLStatus.Failed_NotSupportApplySuperelevation;
                    }
                    if (tItem.ApplyWidening == true)
                    {
                        return ImportRXLStatus.Failed_NotSupportApplyWidening;
                    }
                    var cross = new AlignmentCrossSection();
                    cross.width = tItem.HorizontalDistance;
                    // Grade is a percent and slope a ratio, so a grade of 2 becomes 0.02.
                    cross.slope = (double)(tItem.Grade / 100);
                    listCross.Add(cross);
                }
                list = listCross;
            }
            return ImportRXLStatus.Ok;
        }
        /// <summary>
        /// Returns the first record whose name equals the given one exactly and case-sensitively,
        /// or null when none does.
        /// </summary>
        private TemplateRecord FindTemplateRecordByName(List<TemplateRecord> records, string name)
        {
            if (records == null || records.Count == 0)
            {
                return null;
            }
            foreach (var item in records)
            {
                if (item.Name.Equals(name))
                {
                    return item;
                }
            }
            return null;
        }

        #endregion

        #endregion
        #region Alignment

        /// <summary>
        /// Builds the pattern by putting the job name into the alignment pattern's placeholder, so
        /// only that job's alignments match. Each record is fully deserialized just to read its
        /// name, and the reply time is Item3 of the match in local time. A null job throws inside
        /// the try and ends as null.
        /// </summary>
        public List<NamePoco> ListAlignment(NamePoco job)
        {
            try
            {
                var configPattern = ConfigTags.AlignmentPattern.Replace(ConfigTags.ConfigReplace, job.Name);
                var configList = this.configManager.GetValuesNameLike(configPattern);
                if (configList != null)
                {
                    List<NamePoco> alignmentList = new List<NamePoco>();
                    configList.ForEach(item =>
                    {
                        var ah = ServiceMethod.DeserialContent<AlignmentHorizontal>(item.Item2);
                        alignmentList.Add(new NamePoco() { Name = ah.Name, UpdateTime = item.Item3.ToLocalTime() });
                    });
                    return alignmentList;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Like ListAlignment, but returns the full alignments, built eagerly into a list, and can
        /// reverse that list in place.
        /// </summary>
        public List<AlignmentHorizontal> ListAlignmentInfo(NamePoco job, bool reverse = false)
        {
            try
            {
                var configPattern = ConfigTags.AlignmentPattern.Replace(ConfigTags.ConfigReplace, job.Name);
                var configList = this.configManager.GetValuesNameLike(configPattern);
                if (configList != null)
                {
                    List<AlignmentHorizontal> alignmentList = new List<AlignmentHorizontal>();
                    configList.ForEach(item =>
                    {
                        var ah = ServiceMethod.DeserialContent<AlignmentHorizontal>(item.Item2);
                        alignmentList.Add(ah);
                    });
                    if (reverse)
                        alignmentList.Reverse();
                    return alignmentList;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// The key is the alignment head with the job name substituted, plus the alignment name,
        /// the same form create, update and delete use. A null job is caught and gives null.
        /// </summary>
        public AlignmentHorizontal OpenAlignment(NamePoco alignment, NamePoco job)
        {
            try
            {
                if (alignment == null || string.IsNullOrWhiteSpace(alignment.Name))
                    return null;
                string configName = ConfigTags.AlignmentHead.Replace(ConfigTags.ConfigReplace, job.Name) + alignment.Name;
                Tuple<string, DateTime, DateTime> value;
                var ret = this.configManager.TryGetValueWithTime(configName, out value);
                if (ret.IsSuccess())
                    return ServiceMethod.DeserialContent<AlignmentHorizontal>(value.Item1);
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Overwrites the record for this job and name. Success returns only the update status, and
        /// any failure or exception becomes ServiceInvalidInput.
        /// </summary>
        public NamePoco UpdateAlignment(AlignmentHorizontal alignmentPoco, NamePoco job)
        {
            try
            {
                if (alignmentPoco == null || string.IsNullOrWhiteSpace(alignmentPoco.Name))
                    return new NamePoco(ReturnCode.ServiceInvalidInput);
                string configName = ConfigTags.AlignmentHead.Replace(ConfigTags.ConfigReplace, job.Name) + alignmentPoco.Name;
                string configValue = ServiceMethod.SerialContent<AlignmentHorizontal>(alignmentPoco);
                if (this.configManager.Update(configName, configValue).IsSuccess())
                {
                    return new NamePoco(ReturnCode.ServiceSuccessUpdate);
                }
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
        }

        /// <summary>
        /// Uses the same add-then-read-back sequence as CreateRoad, keyed by job and name; a failed
        /// read-back removes the new entry and returns its code.
        /// </summary>
        public NamePoco CreateAlignment(AlignmentHorizontal alignmentPoco, NamePoco job)
        {
            try
            {
                if (alignmentPoco == null || string.IsNullOrWhiteSpace(alignmentPoco.Name))
                    return new NamePoco(ReturnCode.ServiceInvalidInput);
                string configValue = ServiceMethod.SerialContent<AlignmentHorizontal>(alignmentPoco);
                string configName = ConfigTags.AlignmentHead.Replace(ConfigTags.ConfigReplace, job.Name) + alignmentPoco.Name;
                var ret = this.configManager.Add(configName, configValue, false);
                if (!ret.IsSuccess())
                    return new NamePoco(ret);
                Tuple<string, DateTime, DateTime> value;
                ret = this.configManager.TryGetValueWithTime(configName, out value);
                if (!ret.IsSuccess())
                {
                    this.configManager.Remove(configName);
                    return new NamePoco(ret);
                }
                return new NamePoco() { Name = alignmentPoco.Name, Status = ReturnCode.ServiceSuccessCreate, UpdateTime = value.Item2.ToLocalTime() };
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
        }
        /// <summary>
        /// Removes the job's record of that name; returns false for a blank name, a store failure
        /// or an exception, including a null job.
        /// </summary>
        public bool DeleteAlignment(NamePoco alignment, NamePoco job)
        {
            try
            {
                if (alignment == null || string.IsNullOrWhiteSpace(alignment.Name))
                    return false;
                string configName = ConfigTags.AlignmentHead.Replace(ConfigTags.ConfigReplace, job.Name) + alignment.Name;
                return this.configManager.Remove(configName).IsSuccess();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        #endregion

        #region RoadCrossSection
        /// <summary>
        /// Lists every stored cross section with the same lazy projection and optional reverse as
        /// ListRoad. Cross sections are keyed by their own prefix and are not scoped to a job.
        /// </summary>
        public IEnumerable<CrossSectionPoco> ListCrossSection(bool reverse)
        {
            try
            {
                var configPattern = ConfigTags.CrossSectionConfigHead + ConfigTags.ConfigPattern;
                var configList = this.configManager.GetValuesNameLike(configPattern);
                if (configList != null)
                {
                    var roadList = configList.Select(x => ServiceMethod.DeserialContent<CrossSectionPoco>(x.Item2));
                    if (reverse)
                        roadList = roadList.Reverse();
                    return roadList;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads the record under the cross-section prefix plus name; blank names, missing keys and
        /// exceptions give null.
        /// </summary>
        public CrossSectionPoco OpenCrossSection(NamePoco crossSection)
        {
            try
            {
                if (crossSection == null || string.IsNullOrWhiteSpace(crossSection.Name))
                    return null;
                string configName = ConfigTags.CrossSectionConfigHead + crossSection.Name;
                Tuple<string, DateTime, DateTime> value;
                var ret = this.configManager.TryGetValueWithTime(configName, out value);
                if (ret.IsSuccess())
                    return ServiceMethod.DeserialContent<CrossSectionPoco>(value.Item1);
                else
                    return null;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Success returns only the update status; every failure becomes ServiceInvalidInput.
        /// </summary>
        public NamePoco UpdateCrossSection(CrossSectionPoco crossSectionPoco)
        {
            try
            {
                if (crossSectionPoco == null || string.IsNullOrWhiteSpace(crossSectionPoco.Name))
                    return new NamePoco(ReturnCode.ServiceInvalidInput);
                string configName = ConfigTags.CrossSectionConfigHead + crossSectionPoco.Name;
                string configValue = ServiceMethod.SerialContent<CrossSectionPoco>(crossSectionPoco);
                if (this.configManager.Update(configName, configValue).IsSuccess())
                {
                    return new NamePoco(ReturnCode.ServiceSuccessUpdate);
                }
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
        }
        /// <summary>
        /// Adds the entry, then reads back its timestamp; a failed read-back removes the entry and
        /// returns the store's code.
        /// </summary>
        public NamePoco CreateCrossSection(CrossSectionPoco crossSectionPoco)
        {
            try
            {
                if (crossSectionPoco == null || string.IsNullOrWhiteSpace(crossSectionPoco.Name))
                    return new NamePoco(ReturnCode.ServiceInvalidInput);
                string configValue = ServiceMethod.SerialContent<CrossSectionPoco>(crossSectionPoco);
                string configName = ConfigTags.CrossSectionConfigHead + crossSectionPoco.Name;
                var ret = this.configManager.Add(configName, configValue, false);
                if (!ret.IsSuccess())
                    return new NamePoco(ret);
                Tuple<string, DateTime, DateTime> value;
                ret = this.configManager.TryGetValueWithTime(configName, out value);
                if (!ret.IsSuccess())
                {
                    this.configManager.Remove(configName);
                    return new NamePoco(ret);
                }
                return new NamePoco() { Name = crossSectionPoco.Name, Status = ReturnCode.ServiceSuccessCreate, UpdateTime = value.Item2.ToLocalTime() };
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return new NamePoco(ReturnCode.ServiceInvalidInput);
            }
        }
        /// <summary>
        /// Returns false for a blank name, a failed remove or an exception.
        /// </summary>
        public bool DeleteCrossSection(NamePoco crossSection)
        {
            try
            {
                if (crossSection == null || string.IsNullOrWhiteSpace(crossSection.Name))
                    return false;
                string configName = ConfigTags.CrossSectionConfigHead + crossSection.Name;
                return this.configManager.Remove(configName).IsSuccess();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        #endregion

    }
}
