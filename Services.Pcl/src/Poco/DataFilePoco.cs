/*
 * Describes one import or export file by directory, bare name and extension, and maps the
 * extension to an ImportExportData kind and back. It can be built from a path: setting FullName
 * splits the path, and the extension then picks Datas. It can also be built from a kind and a
 * name: the kind picks the extension, and DirectoryName stays null. FullName joins the three parts
 * again, and Validate adds an error when no extension is known.
 */
using Services.Pcl.Utils;
using System;
using System.Globalization;
using System.IO;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// DataFilePoco
    /// </summary>
    public class DataFilePoco : NamePoco
    {
        /// <summary>
        /// Datas
        /// </summary>
        public ImportExportData Datas { get; private set; }

        /// <summary>
        /// Extension
        /// </summary>
        public string Extension { get; private set; }

        /// <summary>
        /// DirectoryName
        /// </summary>
        public string DirectoryName { get; private set; }

        /// <summary>
        /// FullName
        /// </summary>
        public string FullName
        {
            get
            {
                // DirectoryName is null after the (datas, name) constructor until FullName is set;
                // it is treated as empty then.
                return Path.Combine(DirectoryName ?? string.Empty, Name + Extension);
            }
            // Splitting the path sets all three parts at once; e.g. "jobs/pts.csv" gives
            // DirectoryName "jobs", Name "pts" and Extension ".csv", and the getter then combines
            // them back into the same path.
            set
            {
                DirectoryName = Path.GetDirectoryName(value);
                Name = Path.GetFileNameWithoutExtension(value);
                Extension = Path.GetExtension(value);
            }
        }

        public DataFilePoco(string path)
        {
            // FullName must be set first, since GetDataType reads the Extension it produces; a
            // path whose extension is not one of the six listed makes this constructor throw
            // NotSupportedException.
            FullName = path;
            Datas = GetDataType(Extension);
        }

        public DataFilePoco(ImportExportData datas, string name)
        {
            Name = name;
            Datas = datas;
            // A kind with no case in GetExtension yields an empty Extension, which Val_Extension
            // then reports during Validate.
            Extension = GetExtension(datas);
        }
        #region override
        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", FullName);
        }

        /// <summary>
        /// Validate
        /// </summary>
        public override void Validate()
        {
            // The base checks run first, so their errors come before the extension error in
            // ValidationErrors.
            base.Validate();
            Val_Extension();
        }

        /// <summary>
        /// Extension
        /// </summary>
        public void Val_Extension()
        {
            if (string.IsNullOrWhiteSpace(Extension))
            {
                ValidationErrors.Add(new ValidationError("DataFilePoco", "Field Extension is required"));
            }
        }
        #endregion

        /// <summary>
        /// Inverse of GetDataType for the six listed kinds:
        /// GetDataType(GetExtension(ImportExportData.Dxf)) gives Dxf back. Any other kind gives an
        /// empty string instead of throwing.
        /// </summary>
        public static string GetExtension(ImportExportData data)
        {
            string ext = string.Empty;
            switch (data)
            {
                case ImportExportData.Point_Txt:
                    ext = ".txt";
                    break;
                case ImportExportData.Point_Csv:
                    ext = ".csv";
                    break;
                case ImportExportData.Map:
                    ext = ".map";
                    break;
                case ImportExportData.Shp:
                    ext = ".shp";
                    break;
                case ImportExportData.Setting:
                    ext = ".set";
                    break;
                case ImportExportData.Dxf:
                    ext = ".dxf";
                    break;
                default:
                    break;
            }
            return ext;
        }

        public static ImportExportData GetDataType(string extension)
        {
            // Both ".ext" and "ext" are accepted. The match ignores case.
            switch (extension?.ToLowerInvariant())
            {
                case ".txt":
                case "txt":
                    return ImportExportData.Point_Txt;
                case ".csv":
                case "csv":
                    return ImportExportData.Point_Csv;
                case ".map":
                case "map":
                    return ImportExportData.Map;
                case ".shp":
                case "shp":
                    return ImportExportData.Shp;
                case ".set":
                case "set":
                    return ImportExportData.Setting;
                case ".dxf":
                case "dxf":
                    return ImportExportData.Dxf;
                default:
                    // Reached for null, an empty string or any unlisted extension; e.g. ".xls"
                    // throws here, while "CSV" lowercases to "csv" and returns Point_Csv.
                    throw new NotSupportedException(string.Format("Extension \"{0}\" is not supported", extension));
            }
        }
    }
}
