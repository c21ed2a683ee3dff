/*
 * Fixed antenna model names, each paired with an integer code. Also holds a table from English
 * measurement-method texts to their localized string resource ids.
 */
using System;
using System.Collections.Generic;
using String = AppBase.Droid.Resource.String;
using Trimble.Ems.Cross;

namespace App.Droid.Utils
{
    public class AntennaModelConst
    {
        public static readonly string ASH111661 = "ASH 111661";
        public static readonly string SPGARover = "SPGA Rover";
        public static readonly string Zephyr3Rover = "Zephyr 3 Rover";
        public static readonly int ASH111661_Code = 387;
        public static readonly int SPGARover_Code = 592;
        public static readonly int Zephyr3Rover_Code = 512;

        /// <summary>
        /// Lookups need the exact English key, case included. Any other text is absent, so
        /// TryGetValue returns false and the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, int> MeasureToList = new Dictionary<string, int>
        {
            { "Bottom of antenna mount", String.bottom_of_antenna_mount },
            { "Slant measure mark", String.slant_measure_mark },
            { "Bottom of UHF extension", String.bottom_of_uhf_extension },
            { "Bottom of half pole adapter", String.bottom_of_mono_pole_adapter },
            { "Bottom of antenna", String.bottom_of_antenna },
            { "Top of notch", String.top_of_notch },
            { "Center of bumper", String.center_of_bumper},
            { "Lever of 0.150m extension", String.lever_of_150m_extension }
        };
    }
}
