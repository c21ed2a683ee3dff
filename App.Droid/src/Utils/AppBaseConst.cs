/*
 * Fixed model name strings, plus HomeActivity. HomeActivity must be assigned before a long press
 * on Back in AppBaseActivity can navigate.
 */
using System;
using Trimble.Ems.Cross;

namespace App.Droid.Utils
{
    public class AppBaseConst
    {
        public static readonly string SP60 = "SP60";
        public static readonly string SMAX = "SMAX";
        public static readonly string R4S = "R4S";
        public static readonly string SP80 = "SP80";
        public static readonly string MB2 = "MB2";
        public static readonly string SP20 = "SP20";
        public static readonly string TDC150 = "TDC150";
        public static readonly string R8S = "R8S";

        public static Type HomeActivity;
    }
}
