/*
 * Holds whether logging is on and the name of the survey type.
 */
using System;

namespace Services.Pcl.Utils
{
    public class LoggingState
    {
        public bool IsLogging { get; set; }

        public String SurveyType { get; set; }
    }
}
