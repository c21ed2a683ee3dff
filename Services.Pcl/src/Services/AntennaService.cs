/*
 * Keeps the selected antenna settings as serialized content under one configuration tag and
 * answers height-offset questions from antenna models looked up by type code. Every type-code
 * lookup goes through FindAntennaById, which checks an in-memory list first and otherwise fetches
 * the model from the configuration manager and caches it. GetAntenna falls back to a default model
 * for the instrument series and stores it when nothing is saved yet. SetAntenna adds or updates
 * the stored content and raises OnAntennaSettingsChanged after a successful write.
 * NotifyAntennaHeightUnitChanged re-reads the settings and raises the same event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System.Composition;
using System.Threading.Tasks;
using Trimble.Ems.Cross;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Exported as a shared part, so one instance and its model cache serve every importer in the
    /// container.
    /// </summary>
    [Export(typeof(IAntennaService))]
    [Shared]
    public class AntennaService : ServiceBase, IAntennaService
    {
        private IConfigureManager configManager;
        public event Action<Antenna> OnAntennaSettingsChanged;
        /// <summary>
        /// Models already fetched by FindAntennaById; entries are added and never removed.
        /// </summary>
        private List<IAntenna> antennaList;

        [ImportingConstructorAttribute]
        public AntennaService(IConfigureManager configManager)
        {
            this.configManager = configManager;
            this.antennaList = new List<IAntenna>();
        }

        /// <summary>
        /// Returns the stored settings when the tag exists. Otherwise it builds a default from type
        /// code 557 for the SP series and 379 for any other series. The default is internal, has a
        /// model, and measures to the model's first measure method. It is stored with Add and
        /// returned only if that write succeeds. The result is null when the default model is not
        /// found or the write fails, so the next call tries again.
        /// </summary>
        public AntennaPoco GetAntenna(InstrumentSeries serie)
        {
            string content;
            if (configManager.TryGetValue(ConfigTags.Antenna, out content).IsSuccess())
            {
                return ServiceMethod.DeserialContent<AntennaPoco>(content);
            }
            else
            {
                IAntenna defaultAntenna = null;
                if (serie == InstrumentSeries.SP)
                {
                    defaultAntenna = this.FindAntennaById(557);
                }
                else
                {
                    defaultAntenna = this.FindAntennaById(379);
                }

                if (defaultAntenna != null)
                {
                    var defaultAntennaPoco = new AntennaPoco();
                    defaultAntennaPoco.antenna = new Antenna();
                    defaultAntennaPoco.antenna.AntennaModel = new AntennaModel(defaultAntenna);
                    defaultAntennaPoco.antenna.IsInternal = true;
                    defaultAntennaPoco.antenna.HasModel = true;
                    defaultAntennaPoco.antenna.MeasureTo = defaultAntenna.MeasureMethod[0];

                    if (configManager.Add(ConfigTags.Antenna, ServiceMethod.SerialContent(defaultAntennaPoco), false).IsSuccess())
                        return defaultAntennaPoco;
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the model in a new settings object without setting IsInternal or HasModel and
        /// without storing anything; the task result is null when no model matches the id.
        /// </summary>
        public Task<AntennaPoco> FindAntennaInfoById(int id)
        {
            return Task.Factory.StartNew<AntennaPoco>(() =>
            {
                var antenna = this.FindAntennaById(id);
                if (antenna != null)
                {
                    var antennaInfo = new AntennaPoco();
                    antennaInfo.antenna = new Antenna();
                    antennaInfo.antenna.AntennaModel = new AntennaModel(antenna);
                    antennaInfo.antenna.MeasureTo = antenna.MeasureMethod[0];
                    return antennaInfo;
                }
                return null;
            });
        }

        /// <summary>
        /// On a cache miss, asks the configuration manager for this single id. The result is cached
        /// and returned only when exactly one model comes back, so zero or several matches give
        /// null and are fetched again on the next call.
        /// </summary>
        private IAntenna FindAntennaById(int id)
        {
            var antennas = this.antennaList.Where(t => t.Type == id);
            if (antennas.Count() == 0)
            {
                var lst = this.configManager.GetAntennasWithIds(new List<int> { id }).ToList();
                if (lst.Count == 1)
                {
                    this.antennaList.Add(lst[0]);
                    return lst[0];
                }
                return null;
            }
            else
            {
                return antennas.ElementAt(0);
            }
        }

        /// <summary>
        /// Writes the same serialized content either way: Add when nothing is stored yet, Update
        /// otherwise. The event fires only after a successful write and carries the inner antenna,
        /// not the wrapper.
        /// </summary>
        public bool SetAntenna(AntennaPoco antennaPoco)
        {
            string content;
            bool ok;
            if (!configManager.TryGetValue(ConfigTags.Antenna, out content).IsSuccess())
            {
                content = ServiceMethod.SerialContent(antennaPoco);
                ok = configManager.Add(ConfigTags.Antenna, content, false).IsSuccess();
            }
            else
            {
                content = ServiceMethod.SerialContent(antennaPoco);
                ok = configManager.Update(ConfigTags.Antenna, content).IsSuccess();
            }
            if (ok && this.OnAntennaSettingsChanged != null)
            {
                this.OnAntennaSettingsChanged.Invoke(antennaPoco.antenna);
            }
            return ok;
        }

        public void NotifyAntennaHeightUnitChanged(InstrumentSeries serie)
        {
            if (this.OnAntennaSettingsChanged != null)
            {
                // If GetAntenna returns null nothing is sent.
                var antennaPoco = this.GetAntenna(serie);
                if (antennaPoco != null)
                    this.OnAntennaSettingsChanged.Invoke(antennaPoco.antenna);
            }
        }

        /// <summary>
        /// The result is the model's offset negated. A slope height must be strictly greater than
        /// the model's horizontal offset, while a vertical height may equal it. For example, with a
        /// horizontal offset of 0.1, a slope height of 0.1 gives NaN and a vertical height of 0.1
        /// gives a value. An unknown type also gives NaN.
        /// </summary>
        public double GetAntennaHeightOffset(int type, string method, double antennaHeight)
        {
            var antenna = this.FindAntennaById(type);

            if (antenna != null)
            {
                if (antenna.IsSlopeHeight(method))
                {
                    if (antennaHeight > antenna.GetHOffsetWithMethod(method))
                        return -antenna.GetAntennaHeightOffset(method, antennaHeight);
                }
                else
                {
                    if (antennaHeight >= antenna.GetHOffsetWithMethod(method))
                        return -antenna.GetAntennaHeightOffset(method, antennaHeight);
                }
            }
            return Double.NaN;

        }

        /// <summary>
        /// Applies the same rule using the type code, measure method and height held in the
        /// settings. Without a model, the offset is the height negated: 1.5 gives -1.5. Null
        /// settings or a null antenna give NaN.
        /// </summary>
        public double GetAntennaHeightOffset(AntennaPoco antennaPoco)
        {
            if (antennaPoco != null && antennaPoco.antenna != null)
            {
                if (antennaPoco.antenna.AntennaModel != null)
                {
                    var antenna = this.FindAntennaById(antennaPoco.antenna.AntennaModel.TypeCode);
                    if (antenna != null)
                    {
                        if (antenna.IsSlopeHeight(antennaPoco.antenna.MeasureTo))
                        {
                            if (antennaPoco.antenna.AntennaHeight > antenna.GetHOffsetWithMethod(antennaPoco.antenna.MeasureTo))
                                return -antenna.GetAntennaHeightOffset(antennaPoco.antenna.MeasureTo, antennaPoco.antenna.AntennaHeight);
                        }
                        else
                        {
                            if (antennaPoco.antenna.AntennaHeight >= antenna.GetHOffsetWithMethod(antennaPoco.antenna.MeasureTo))
                                return -antenna.GetAntennaHeightOffset(antennaPoco.antenna.MeasureTo, antennaPoco.antenna.AntennaHeight);
                        }
                    }
                }
                else
                {
                    return -antennaPoco.antenna.AntennaHeight;
                }
            }
            return Double.NaN;
        }

        /// <summary>
        /// The phase centre lies vOffset above the measure point, which lies the antenna height
        /// above the mark (a slope height is reduced to the vertical first); the offset is that
        /// height negated, as for an antenna model.
        /// </summary>
        public double GetAntennaHeightOffset(double hOffset, double vOffset, double antennaHeight)
        {
            // Example: hOffset 0.3 and antennaHeight 0.5 give a vertical of sqrt(0.25 - 0.09) =
            // 0.4, so vOffset 0.05 returns -0.45. Max clamps a slope shorter than hOffset to a
            // vertical of 0 rather than producing NaN.
            double vertical = IsSlopeHeight(hOffset)
                ? Math.Sqrt(Math.Max(0, antennaHeight * antennaHeight - hOffset * hOffset))
                : antennaHeight;
            return -(vertical + vOffset);
        }

        /// <summary>
        /// Unknown type codes give NaN here and false in IsSlopeHeight below.
        /// </summary>
        public double GetHOffsetWithMethod(int type, string method)
        {
            var antenna = this.FindAntennaById(type);
            if (antenna != null)
            {
                return antenna.GetHOffsetWithMethod(method);
            }
            return Double.NaN;
        }

        public bool IsSlopeHeight(int type, string method)
        {
            var antenna = this.FindAntennaById(type);
            if (antenna != null)
                return antenna.IsSlopeHeight(method);
            return false;
        }

        /// <summary>
        /// Unlike the height-offset methods above, this value is returned without negation.
        /// </summary>
        public double GetVOffsetWithMethod(int type, string method)
        {
            var antenna = this.FindAntennaById(type);
            if (antenna != null)
            {
                // At a measured height of 0 the phase centre height above the mark is the vertical
                // offset alone.
                return antenna.GetAntennaHeightOffset(method, 0);
            }
            return Double.NaN;
        }

        /// <summary>
        /// A positive horizontal offset marks a slope height, and zero or a negative value means
        /// vertical. Within this class, only the three-argument GetAntennaHeightOffset uses it.
        /// </summary>
        public bool IsSlopeHeight(double hOffset)
        {
            return hOffset > 0;
        }
    }
}
