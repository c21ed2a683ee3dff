/*
 * Navigation payloads. ActivityNavParam carries an operation type, a named record and the target
 * activity type; the export variant adds the chosen output format.
 */
using System;

namespace App.Droid.Utils
{
    public enum ExportSurveyData
    {
        txt,
        csv,
        txt_csv,
        dat,
        auto_cad_dxf,
    }

    public class ActivityNavParam
    {
        public Base.Droid.Utils.OperationType type;//类型
        public Services.Pcl.Poco.NamePoco poco;//当前点
        public Type typeActivity;//导向哪个页面
    }

    public class ExportSurveyDataParam : ActivityNavParam
    {
        public ExportSurveyData exportPointType;//导出测量点类型
    }
}
