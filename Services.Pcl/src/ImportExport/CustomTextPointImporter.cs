/*
 * Reads delimited text one line at a time and turns each valid line into a single point plus a
 * string attribute map, recording a TextPointErrorInfo for every rejected line. ReadBegin opens
 * the stream, resets the line counter and looks up a CRS unless the data is WGS84. ReadNext is
 * then called repeatedly until it reports finish, and ReadEnd and Dispose close the sequence. Each
 * line is split by the delimiter and matched field by field against the template, whose length
 * must equal the field count. Lines from LLH files supply latitude, longitude and height; other
 * lines supply northing, easting and elevation, which are transformed through the CRS when one was
 * found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Trimble.Ems;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;

namespace Services.Pcl.ImportExport
{
    /// <summary>
    /// textPoint導入.
    /// </summary> 
    public class CustomTextPointImporter : IImporter
    {
        /// <summary>異常情報.</summary> 
        public IReadOnlyList<TextPointErrorInfo> ErrorsInfo
        {
            // Errors pile up across every ReadBegin on this instance, because the list is created
            // once in the constructor and the shown code only adds to it.
            get { return this.errorsInfo; }
        }

        /// <summary>トポロジキー.</summary> 
        protected readonly string topoKey;

        /// <summary>図形ファクトリ.</summary> 
        protected readonly GeometryFactory factory;

        /// <summary>座標図形リーダー.</summary> 
        protected ICrs crs;

        /// <summary>Streamリーダー.</summary> 
        protected StreamReader reader;

        /// <summary>データ行情報.</summary> 
        protected string line;

        /// <summary>データの坐標系ID.</summary> 
        protected int srid;

        /// <summary>WGS84か判断する.</summary> 
        protected bool isWgs84 = false;

        /// <summary>データがLLH文件からか判断する.</summary> 
        protected bool isFromLlh = false;

        /// <summary>データの名称.</summary> 
        protected string name;

        /// <summary>データの行インデックス.</summary> 
        protected int lineIndex = 0;

        /// <summary>TextPointのフォーマット.</summary> 
        protected IReadOnlyList<ItemParser> template;

        /// <summary>textDelimiter.</summary> 
        protected string textDelimiter = ",";

        /// <summary>異常情報.</summary> 
        protected List<TextPointErrorInfo> errorsInfo;

        /// <summary>
        /// 構造関数.
        /// </summary>
        /// <param name="template">文書テンプレート</param>
        /// <param name="delimiter">文書区切り文字</param>
        public CustomTextPointImporter(IReadOnlyList<ItemParser> template, string delimiter = ",")
        {
            // An empty template is rejected up front because Split always yields at least one
            // item, so with zero template entries every line would fail the field-count check.
            if (template == null || template.Count == 0)
            {
                throw new ArgumentException("template is null or empty");
            }

            this.template = template;
            this.textDelimiter = delimiter;
            this.errorsInfo = new List<TextPointErrorInfo>();
            // One topology key is made per importer and reused for every point, so each row sets
            // the factory's geometry under the same key before GetPointFromString fetches it.
            this.topoKey = Uuid.NewUuid();
            this.factory = new GeometryFactory();
        }

        /// <summary>
        /// データを読み始める.
        /// </summary>
        /// <param name="name">データの名称</param>
        /// <param name="streamCreator">データソース</param>
        /// <param name="srid">データの坐標系ID</param>
        /// <param name="isWgs84">WGS84か判断する</param>
        /// <param name="isFromLlh">true：データがLLH文件から。false：データが.txt文件から</param>
        /// <returns>成否</returns>
        public bool ReadBegin(string name, Func<string, Stream> streamCreator, int srid, bool isWgs84, bool isFromLlh)
        {
            this.name = name;
            // The stream comes from the caller's factory, keyed by name; if it cannot be read,
            // false is returned before srid, lineIndex or the flags are reset.
            Stream stream = streamCreator.Invoke(name);
            if (!stream.CanRead) return false;
            // UTF8 with byte-order-mark detection and leaveOpen set to false, so disposing the
            // reader in Dispose also closes the stream.
            this.reader = new StreamReader(stream, Encoding.UTF8, true, 4096, false);
            this.srid = srid;
            this.lineIndex = 0;
            this.isWgs84 = isWgs84;
            this.isFromLlh = isFromLlh;
            // For WGS84 data no CRS is fetched, so crs stays null and projected rows skip the
            // transform and keep zero latitude and longitude.
            if (!this.isWgs84)
            {
                ICrsManager crsMgr = PlatBase.GetManager<ICrsManager>();
                this.crs = crsMgr.GetCrsById(srid);
            }

            return true;
        }

        /// <summary>
        /// 次のデータブロックを読む.
        /// </summary>
        /// <param name="geometries">現在のデータブロックの図形のリスト</param>
        /// <param name="attributes">現在のデータブロックの属性</param>
        /// <param name="finish">最後のデータブロックを読んだか判断する</param>
        /// <returns>成否</returns>
        public bool ReadNext(out List<IGeometry> geometries, out Dictionary<string, string> attributes, out bool finish)
        {
            // geometries is always a fresh list, and attributes stays null unless a row parses
            // fully, so a blank or rejected line yields an empty list, null and false.
            geometries = new List<IGeometry>();
            attributes = null;
            bool result = false;

            this.line = this.reader.ReadLine();
            if (this.line == null)
            {
                // A null read means the stream is exhausted: finish is true, result stays false
                // and no error is recorded.
                finish = true;
            }
            else
            {
                // データの最後一行！
                finish = this.reader.EndOfStream;
                // Blank or whitespace-only lines count as errors rather than being skipped, and
                // they still advance lineIndex.
                if (string.IsNullOrWhiteSpace(this.line))
                {
                    // 異常……
                    this.errorsInfo.Add(new TextPointErrorInfo(this.lineIndex, ImportExportParseResult.ErrorNullOrSpace.ToString()));
                    result = false;
                }
                else
                {
                    result = this.GetPointFromString(ref geometries, ref attributes);
                }
            }

            // Incremented on every call, including a null read, so the next error record names the
            // following line.
            this.lineIndex++;

            return result;
        }

        /// <summary>
        /// ファイルを読み終わる.
        /// </summary>
        /// <param name="finish">最後のデータを読んだか判断する</param>
        /// <returns>成否</returns>
        public bool ReadEnd(bool finish)
        {
            // Nothing is released here; the reader and factory are freed only by Dispose.
            return true;
        }

        /// <summary>
        /// protected virtualメソッド
        /// 文字行からIPointの資源を取り出す.
        /// </summary>
        /// <param name="points">loc列</param>
        /// <param name="attributes">attributes</param>
        /// <returns>導入成否</returns>
        protected virtual bool GetPointFromString(ref List<IGeometry> points, ref Dictionary<string, string> attributes)
        {
            // 各行を分解する
            var items = this.line.Split(new string[] { this.textDelimiter }, StringSplitOptions.None);
            // 分解した欄数は不正の場合
            if (items.Length != this.template.Count)
            {
                // 異常……
                this.errorsInfo.Add(new TextPointErrorInfo(this.lineIndex, ImportExportParseResult.ErrorFileBadFormat.ToString()));
                // StringSplitOptions.None keeps empty fields, so with a three-column template
                // "1,,3" gives three items and passes this check, while "1,2" gives two and is
                // rejected.
                return false;
            }

            // NaN marks a coordinate whose column is absent from the template or was left blank,
            // and the checks after the loop use it to reject the row.
            double l_latitude = double.NaN;
            double l_longitude = double.NaN;
            double l_height = double.NaN;
            double l_northing = double.NaN;
            double l_easting = double.NaN;
            double l_elevation = double.NaN;

            for (int i = 0; i < this.template.Count; i++)
            {
                object itMp;
                // Each field is trimmed before parsing, so spaces around delimiters are ignored.
                ImportExportParseResult isTP = this.template[i].ParseImport(items[i].Trim(), out itMp);
                // 異常を判断する
                if (isTP != ImportExportParseResult.Ok)
                {
                    // A failure is let through only when it is ErrorNullOrSpace on a column whose
                    // Mandatory is false, and the coordinate then stays NaN; any other failure
                    // records the parser's own result name and rejects the whole row.
                    bool mandatory = isTP == ImportExportParseResult.ErrorNullOrSpace && !template[i].Mandatory;
                    if (!mandatory)
                    {
                        this.errorsInfo.Add(new TextPointErrorInfo(this.lineIndex, isTP.ToString()));
                        return false;
                    }
                }
                else
                {
                    // 得られた座標を資源に保存する
                    if (this.template[i].Name.Equals(ImportExportColName.North, StringComparison.OrdinalIgnoreCase))
                    {
                        // These unboxing casts need ParseImport to yield a boxed double for
                        // coordinate columns, otherwise InvalidCastException is thrown; columns
                        // with other names are not read here, and a repeated coordinate name keeps
                        // the last value.
                        l_northing = (double)itMp;
                    }
                    else if (this.template[i].Name.Equals(ImportExportColName.East, StringComparison.OrdinalIgnoreCase))
                    {
                        l_easting = (double)itMp;
                    }
                    else if (this.template[i].Name.Equals(ImportExportColName.Elevation, StringComparison.OrdinalIgnoreCase))
                    {
                        l_elevation = (double)itMp;
                    }
                    else if (this.template[i].Name.Equals(ImportExportColName.Latitude, StringComparison.OrdinalIgnoreCase))
                    {
                        l_latitude = (double)itMp;
                    }
                    else if (this.template[i].Name.Equals(ImportExportColName.Longitude, StringComparison.OrdinalIgnoreCase))
                    {
                        l_longitude = (double)itMp;
                    }
                    else if (this.template[i].Name.Equals(ImportExportColName.Height, StringComparison.OrdinalIgnoreCase))
                    {
                        l_height = (double)itMp;
                    }
                }
            }

            double lat = double.NaN;
            double lon = double.NaN;
            double alt = double.NaN;
            // isFromLlh picks which pair of columns is required; parsed values from the other set
            // are ignored.
            if (this.isFromLlh)
            {
                // 得られた座標値が不正な場合
                if (double.IsNaN(l_latitude) || double.IsNaN(l_longitude))
                {
                    // 異常……
                    this.errorsInfo.Add(new TextPointErrorInfo(this.lineIndex, ImportExportParseResult.ErrorFileBadFormat.ToString()));
                    return false;
                }

                // Height may still be NaN here, because only latitude and longitude are required.
                lat = l_latitude;
                lon = l_longitude;
                alt = l_height;

                // LLH values are stored as CoordinateType.Local, with NaN for the three
                // second-triple values.
                this.factory.SetGeometry(
                    this.topoKey,
                    lat,
                    lon,
                    alt,
                    CoordinateType.Local,
                    double.NaN,
                    double.NaN,
                    double.NaN,
                    true);
            }
            else
            {
                // 得られた座標値が不正な場合
                if (double.IsNaN(l_northing) || double.IsNaN(l_easting))
                {
                    // 異常……
                    this.errorsInfo.Add(new TextPointErrorInfo(this.lineIndex, ImportExportParseResult.ErrorFileBadFormat.ToString()));
                    return false;
                }

                // 座標系の変換
                lat = l_northing;
                // Northing and easting are the point's grid values and, when a CRS exists, are
                // transformed from Local to PlateCarree (latitude, longitude in degrees).
                lon = l_easting;
                // Elevation is optional: a NaN elevation is passed to Transform as 0 but is still
                // stored as NaN in the geometry's first triple.
                alt = l_elevation;
                // These stay 0 when there is no CRS, and that zero point is stored as the
                // point's latitude, longitude and height.
                double northing = 0, easting = 0, height = 0;
                if (this.crs != null)
                {
                    this.crs.Transform(
                        CoordinateTypes.Local,
                        lat,
                        lon,
                        double.IsNaN(alt) ? 0 : alt,
                        CoordinateTypes.PlateCarree,
                        out northing,
                        out easting,
                        out height);
                }

                // Stored as Projected, with the grid values as the first triple and the
                // transformed values, or zeros, as the second.
                this.factory.SetGeometry(
                    this.topoKey,
                    lat,
                    lon,
                    alt,
                    CoordinateType.Projected,
                    northing,
                    easting,
                    height,
                    true);
            }

            // 図形を取得する
            points.Add(this.factory.GetGeometry<Point>(this.topoKey));

            // Attributes are gathered only after the point is built, so a row rejected above
            // contributes none.
            attributes = new Dictionary<string, string>();
            for (int i = 0; i < this.template.Count; i++)
            {
                if (this.template[i].IsAttribute)
                {
                    // 属性項目をテンプレートデータから取り出す
                    object anyV;
                    // Attribute columns are parsed again only as a check; the raw trimmed text is
                    // kept rather than the parsed value, and a column whose parse fails, such as a
                    // blank optional one, is left out.
                    if (this.template[i].ParseImport(items[i].Trim(), out anyV) == ImportExportParseResult.Ok)
                    {
                        // Dictionary.Add throws ArgumentException if two attribute columns share
                        // the same Name.
                        attributes.Add(this.template[i].Name, items[i].Trim());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 資源を放出する.
        /// </summary>
        public void Dispose()
        {
            // The null-conditional calls let Dispose run even when ReadBegin never created a
            // reader.
            this.reader?.Dispose();
            this.factory?.Dispose();
        }
    }
}
