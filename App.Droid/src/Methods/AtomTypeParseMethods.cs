/*
 * Converts between the app's enum values or internal names and the localized texts shown in
 * spinners and lists, using Android Resources string lookups. Most conversions come in pairs: a
 * String or ShowName method turns a value into display text, and a Type or RealName method
 * compares display text against the same resource ids to get the value back. A round trip
 * therefore works only while both sides of a pair use the same ids and the texts within one set
 * stay distinct. Text that matches nothing, and null where it is checked, falls back to a fixed
 * default instead of failing. Every comparison calls GetString again, so results follow the locale
 * in force at call time, and a value stored as display text under one language may not parse under
 * another. A few methods instead return resource ids, rewrite keywords inside names, or fill a
 * LanguagePoco in place.
 */
using System;
using System.Collections.Generic;
using Android.Content.Res;
using App.Droid.Utils;
using Services.Pcl;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Utils.Pcl;
using Trimble.Ems;
using Trimble.Ems.Bsi.Communication;
using Trimble.Ems.Bsi.Link;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;

namespace App.Droid.Methods
{
    public static class AtomTypeParseMethods
    {
        /// <summary>
        /// Maps a length unit to its localized label. Because this is declared as an extension on
        /// Resources, callers can write resources.GetLengthString(type). Any DistanceType other
        /// than the three listed gets the meter label, which GetLengthType reads back as Meters, so
        /// an unlisted unit round-trips to Meters rather than to its own value.
        /// </summary>
        public static string GetLengthString(this Resources resources, DistanceType type)
        {
            switch (type)
            {
                case DistanceType.Meters:
                    {
                        return resources.GetString(Resource.String.res_unit_length_meter);
                    }

                case DistanceType.Foot:
                    {
                        return resources.GetString(Resource.String.res_unit_length_foot);
                    }

                case DistanceType.USFoot:
                    {
                        return resources.GetString(Resource.String.res_unit_length_usfoot);
                    }

                // The fallback uses the same label as Meters, so the default and a real meter
                // value cannot be told apart in the displayed text.
                default:
                    {
                        return resources.GetString(Resource.String.res_unit_length_meter);
                    }
            }
        }

        /// <summary>
        /// Maps each of the six area units to its label. Some ids come from settings_ resources and
        /// one comes from a res_ resource. GetAreaType must compare against exactly these same ids,
        /// or the affected unit will parse back as SquareMeter. Any other AreaType value gets the
        /// square meter label.
        /// </summary>
        public static string GetAreaString(this Resources resources, AreaType type)
        {
            switch (type)
            {
                case AreaType.SquareMeter:
                    {
                        return resources.GetString(Resource.String.settings_unit_square_meters);
                    }

                case AreaType.Hectare:
                    {
                        return resources.GetString(Resource.String.settings_unit_hectares);
                    }

                case AreaType.Acre:
                    {
                        return resources.GetString(Resource.String.settings_unit_intl_acres);
                    }

                case AreaType.USAcre:
                    {
                        return resources.GetString(Resource.String.settings_unit_us_acres);
                    }

                case AreaType.SQFoot:
                    {
                        return resources.GetString(Resource.String.settings_unit_square_feet);
                    }

                case AreaType.US_SQFoot:
                    {
                        return resources.GetString(Resource.String.res_unit_area_ussquarefoot);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.settings_unit_square_meters);
                    }
            }
        }

        /// <summary>
        /// DEGREES is shown as degrees-minutes-seconds, while Degree is shown as decimal degrees,
        /// so the two enum names are told apart only by their labels. GRADS uses the gons text and
        /// MILS uses the gons_mils text. The default matches GetAngleType's fallback, so an
        /// unlisted value reads back as DEGREES.
        /// </summary>
        public static string GetAngleString(this Resources resources, AngleType type)
        {
            switch (type)
            {
                case AngleType.DEGREES:
                    {
                        return resources.GetString(Resource.String.settings_unit_degrees_minutes_seconds);
                    }

                case AngleType.Degree:
                    {
                        return resources.GetString(Resource.String.settings_unit_decimal_degrees);
                    }

                case AngleType.RADIANS:
                    {
                        return resources.GetString(Resource.String.res_unit_angle_radian);
                    }

                case AngleType.GRADS:
                    {
                        return resources.GetString(Resource.String.settings_unit_gons);
                    }

                case AngleType.MILS:
                    {
                        return resources.GetString(Resource.String.settings_unit_gons_mils);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.settings_unit_degrees_minutes_seconds);
                    }
            }
        }

        /// <summary>
        /// Only Celsius and Fahrenheit have labels. Any other TemperatureType value gets the
        /// Celsius text, which is also what GetTemperatureType returns for unmatched input.
        /// </summary>
        public static string GetTemperatureString(this Resources resources, TemperatureType type)
        {
            switch (type)
            {
                case TemperatureType.CELCIUS:
                    {
                        return resources.GetString(Resource.String.res_unit_temperature_c);
                    }

                case TemperatureType.Fahrenheit:
                    {
                        return resources.GetString(Resource.String.res_unit_temperature_f);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.res_unit_temperature_c);
                    }
            }
        }

        /// <summary>
        /// Maps the four pressure units to their labels. Millibar doubles as the default here and
        /// in GetPressureType, so unlisted values consistently become millibar.
        /// </summary>
        public static string GetPressureString(this Resources resources, PressureType type)
        {
            switch (type)
            {
                case PressureType.Millibar:
                    {
                        return resources.GetString(Resource.String.settings_unit_mbar);
                    }

                case PressureType.MM_OF_HG:
                    {
                        return resources.GetString(Resource.String.settings_unit_mm_hg);
                    }

                case PressureType.INCH_OF_HG:
                    {
                        return resources.GetString(Resource.String.settings_unit_inch_hg);
                    }

                case PressureType.PSI:
                    {
                        return resources.GetString(Resource.String.res_unit_pressure_psi);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.settings_unit_mbar);
                    }
            }
        }

        /// <summary>
        /// Parses a label produced by GetLengthString using string ==, which is an ordinal,
        /// case-sensitive comparison. Text with an extra space, different case or a different
        /// locale's spelling therefore falls through to Meters. For example, passing the foot label
        /// returns Foot, but the same label with a trailing space returns Meters.
        /// </summary>
        public static DistanceType GetLengthType(this Resources resources, string type)
        {
            // Null returns the default before any resource lookup. The == comparisons below would
            // also treat null as unequal to every label.
            if (type == null)
            {
                return DistanceType.Meters;
            }
            else if (type == resources.GetString(Resource.String.res_unit_length_meter))
            {
                return DistanceType.Meters;
            }
            else if (type == resources.GetString(Resource.String.res_unit_length_foot))
            {
                return DistanceType.Foot;
            }
            else if (type == resources.GetString(Resource.String.res_unit_length_usfoot))
            {
                return DistanceType.USFoot;
            }
            else
            {
                // Unmatched text is not reported as an error; it silently becomes Meters.
                return DistanceType.Meters;
            }
        }

        /// <summary>
        /// Each branch calls GetString again, so an unmatched string costs six lookups before it
        /// reaches the SquareMeter default. The order of the checks would matter only if two
        /// resource texts were identical; in that case the earlier branch would win.
        /// </summary>
        public static AreaType GetAreaType(this Resources resources, string type)
        {
            if (type == null)
            {
                return AreaType.SquareMeter;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_square_meters))
            {
                return AreaType.SquareMeter;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_hectares))
            {
                return AreaType.Hectare;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_intl_acres))
            {
                return AreaType.Acre;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_us_acres))
            {
                return AreaType.USAcre;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_square_feet))
            {
                return AreaType.SQFoot;
            }
            else if (type == resources.GetString(Resource.String.res_unit_area_ussquarefoot))
            {
                return AreaType.US_SQFoot;
            }
            else
            {
                return AreaType.SquareMeter;
            }
        }

        /// <summary>
        /// Null or unrecognised text falls back to degrees, minutes and seconds.
        /// </summary>
        public static AngleType GetAngleType(this Resources resources, string type)
        {
            // The decimal-degrees label gives Degree, and the degrees-minutes-seconds label gives
            // DEGREES. Keeping these two resource texts distinct is what keeps the two values
            // apart after a round trip.
            if (type == null)
            {
                return AngleType.DEGREES;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_degrees_minutes_seconds))
            {
                return AngleType.DEGREES;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_decimal_degrees))
            {
                return AngleType.Degree;
            }
            else if (type == resources.GetString(Resource.String.res_unit_angle_radian))
            {
                return AngleType.RADIANS;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_gons))
            {
                return AngleType.GRADS;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_gons_mils))
            {
                return AngleType.MILS;
            }
            else
            {
                return AngleType.DEGREES;
            }
        }

        /// <summary>
        /// Reads back the two temperature labels. Null, text in another locale and anything else
        /// all become CELCIUS.
        /// </summary>
        public static TemperatureType GetTemperatureType(this Resources resources, string type)
        {
            if (type == null)
            {
                return TemperatureType.CELCIUS;
            }
            else if (type == resources.GetString(Resource.String.res_unit_temperature_c))
            {
                return TemperatureType.CELCIUS;
            }
            else if (type == resources.GetString(Resource.String.res_unit_temperature_f))
            {
                return TemperatureType.Fahrenheit;
            }
            else
            {
                return TemperatureType.CELCIUS;
            }
        }

        /// <summary>
        /// Checks the four pressure labels in order. Null and any unmatched text, including a label
        /// from another language, give Millibar.
        /// </summary>
        public static PressureType GetPressureType(this Resources resources, string type)
        {
            if (type == null)
            {
                return PressureType.Millibar;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_mbar))
            {
                return PressureType.Millibar;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_mm_hg))
            {
                return PressureType.MM_OF_HG;
            }
            else if (type == resources.GetString(Resource.String.settings_unit_inch_hg))
            {
                return PressureType.INCH_OF_HG;
            }
            else if (type == resources.GetString(Resource.String.res_unit_pressure_psi))
            {
                return PressureType.PSI;
            }
            else
            {
                return PressureType.Millibar;
            }
        }

        /// <summary>
        /// This method has no null check and is not an extension method. Null matches no label,
        /// because string == returns false against a non-null resource text, so it ends in the
        /// BLUETOOTH default. The GPRS/CDMA label comes from an rtk_ resource rather than a
        /// common_linktype_ one and maps to GSM.
        /// </summary>
        public static LinkParameterType GetLinkParameterType(Resources resources, string type)
        {
            if (type == resources.GetString(Resource.String.common_linktype_rs232))
            {
                return LinkParameterType.RS232;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_bluetooth))
            {
                return LinkParameterType.BLUETOOTH;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_tcp_ip))
            {
                return LinkParameterType.TCPIP;
            }
            else if (type == resources.GetString(Resource.String.rtk_network_link_type_gprs_cdma))
            {
                return LinkParameterType.GSM;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_xnet))
            {
                return LinkParameterType.XNET;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_tsip))
            {
                return LinkParameterType.TSIP;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_internal_gnss))
            {
                return LinkParameterType.INTERNAL_GNSS;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_xnet_dual_antenna))
            {
                return LinkParameterType.XNET_DUAL_ANTENNA;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_uhf_slave))
            {
                return LinkParameterType.UHF_SLAVE;
            }
            else if (type == resources.GetString(Resource.String.common_linktype_virtual_base))
            {
                return LinkParameterType.VIRTUAL_BASE;
            }
            else
            {
                // Bluetooth is the default for unknown text, not a separate "other" value.
                return LinkParameterType.BLUETOOTH;
            }
        }

        /// <summary>
        /// Each of the ten link types recognised by GetLinkParameterType has a case here with the
        /// same resource id, so a round trip returns the same value for those ten. Any other value
        /// gets the generic res_other text. The parser does not recognise that text and turns it
        /// into BLUETOOTH.
        /// </summary>
        public static string GetLinkTypeString(Resources resources, LinkParameterType type)
        {
            switch (type)
            {
                case LinkParameterType.RS232:
                    {
                        return resources.GetString(Resource.String.common_linktype_rs232);
                    }

                case LinkParameterType.BLUETOOTH:
                    {
                        return resources.GetString(Resource.String.common_linktype_bluetooth);
                    }

                case LinkParameterType.TCPIP:
                    {
                        return resources.GetString(Resource.String.common_linktype_tcp_ip);
                    }

                case LinkParameterType.GSM:
                    {
                        return resources.GetString(Resource.String.rtk_network_link_type_gprs_cdma);
                    }

                case LinkParameterType.XNET:
                    {
                        return resources.GetString(Resource.String.common_linktype_xnet);
                    }

                case LinkParameterType.TSIP:
                    {
                        return resources.GetString(Resource.String.common_linktype_tsip);
                    }

                case LinkParameterType.INTERNAL_GNSS:
                    {
                        return resources.GetString(Resource.String.common_linktype_internal_gnss);
                    }

                case LinkParameterType.XNET_DUAL_ANTENNA:
                    {
                        return resources.GetString(Resource.String.common_linktype_xnet_dual_antenna);
                    }

                case LinkParameterType.UHF_SLAVE:
                    {
                        return resources.GetString(Resource.String.common_linktype_uhf_slave);
                    }

                case LinkParameterType.VIRTUAL_BASE:
                    {
                        return resources.GetString(Resource.String.common_linktype_virtual_base);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.res_other);
                    }
            }
        }

        /// <summary>
        /// There is no branch for the port_none label. That label, null and any unknown text all
        /// reach the final branch and give NONE_PARITY, which is the value GetParityString writes
        /// with port_none, so the round trip still holds.
        /// </summary>
        public static Parity GetParityType(Resources resources, string type)
        {
            if (type == resources.GetString(Resource.String.port_odd))
            {
                return Parity.ODD_PARITY;
            }
            else if (type == resources.GetString(Resource.String.port_even))
            {
                return Parity.EVEN_PARITY;
            }
            else if (type == resources.GetString(Resource.String.port_mark))
            {
                return Parity.MARK_PARITY;
            }
            else if (type == resources.GetString(Resource.String.port_space))
            {
                return Parity.SPACE_PARITY;
            }
            else
            {
                return Parity.NONE_PARITY;
            }
        }

        /// <summary>
        /// The port_1 label has no branch of its own; it reaches the fallback and gives
        /// ONE_STOPBIT, as do null and unknown text. The port_2 and port_1_5 labels select the
        /// other two values.
        /// </summary>
        public static StopBits GetStopBitsType(Resources resources, string type)
        {
            if (type == resources.GetString(Resource.String.port_2))
            {
                return StopBits.TWO_STOPBITS;
            }
            else if (type == resources.GetString(Resource.String.port_1_5))
            {
                return StopBits.ONE5_STOPBITS;
            }
            else
            {
                return StopBits.ONE_STOPBIT;
            }
        }

        /// <summary>
        /// Every Parity value handled by GetParityType is written with the same id that method
        /// tests. NONE_PARITY and any unlisted value both get port_none.
        /// </summary>
        public static string GetParityString(Resources resources, Parity parity)
        {
            switch (parity)
            {
                case Parity.NONE_PARITY:
                    {
                        return resources.GetString(Resource.String.port_none);
                    }

                case Parity.ODD_PARITY:
                    {
                        return resources.GetString(Resource.String.port_odd);
                    }

                case Parity.EVEN_PARITY:
                    {
                        return resources.GetString(Resource.String.port_even);
                    }

                case Parity.MARK_PARITY:
                    {
                        return resources.GetString(Resource.String.port_mark);
                    }

                case Parity.SPACE_PARITY:
                    {
                        return resources.GetString(Resource.String.port_space);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.port_none);
                    }
            }
        }

        /// <summary>
        /// ONE_STOPBIT and any unlisted value get the port_1 text, which GetStopBitsType reads back
        /// through its fallback as ONE_STOPBIT.
        /// </summary>
        public static string GetStopBitsString(Resources resources, StopBits stopbits)
        {
            switch (stopbits)
            {
                case StopBits.ONE_STOPBIT:
                    {
                        return resources.GetString(Resource.String.port_1);
                    }

                case StopBits.TWO_STOPBITS:
                    {
                        return resources.GetString(Resource.String.port_2);
                    }

                case StopBits.ONE5_STOPBITS:
                    {
                        return resources.GetString(Resource.String.port_1_5);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.port_1);
                    }
            }
        }

        /// <summary>
        /// Swaps three fixed internal coordinate system names for localized display names. The
        /// literals must match the stored names exactly, including case and the trailing underscore
        /// on the broadcast name. Any other name passes through unchanged. That includes null, so
        /// unlike the zone and projection methods this one can return null.
        /// </summary>
        public static string GetCoordSysShowName(Resources resources, string name)
        {
            if (name == "No datum no projection")
            {
                return resources.GetString(Resource.String.settings_datum_nodatnoproj);
            }
            else if (name == "Grid scale 1.0")
            {
                return resources.GetString(Resource.String.settings_datum_gridscale);
            }
            else if (name == "Broadcast RTCM_")
            {
                return resources.GetString(Resource.String.collect_sigma);
            }

            return name;
        }

        /// <summary>
        /// Inverse of GetCoordSysShowName. The three returned literals must stay identical to the
        /// ones tested there for a name to survive a round trip. A user name that happens to equal
        /// one of the localized texts is converted as well. Other names, and null, are returned
        /// unchanged.
        /// </summary>
        public static string GetCoordSysRealName(Resources resources, string name)
        {
            if (name == resources.GetString(Resource.String.settings_datum_nodatnoproj))
            {
                return "No datum no projection";
            }
            else if (name == resources.GetString(Resource.String.settings_datum_gridscale))
            {
                return "Grid scale 1.0";
            }
            else if (name == resources.GetString(Resource.String.collect_sigma))
            {
                return "Broadcast RTCM_";
            }

            return name;
        }

        /// <summary>
        /// Compares the stored name with the EllipsoidTypeUsed constants in a fixed order and
        /// returns the first matching localized ellipsoid name. A name that matches none is
        /// returned as is, so ellipsoids outside the six keep the names they were stored with.
        /// </summary>
        public static string GetEllipsoidShowName(Resources resources, string name)
        {
            if (name == EllipsoidTypeUsed.CGCS2000)
            {
                return resources.GetString(Resource.String.ellipsoid_cgcs2000);
            }
            else if (name == EllipsoidTypeUsed.IAG1975)
            {
                return resources.GetString(Resource.String.ellipsoid_iag1975);
            }
            else if (name == EllipsoidTypeUsed.Krassowsky1940)
            {
                return resources.GetString(Resource.String.ellipsoid_krassowsky1940);
            }
            else if (name == EllipsoidTypeUsed.WGS84)
            {
                return resources.GetString(Resource.String.ellipsoid_wgs84);
            }
            else if (name == EllipsoidTypeUsed.WGS72)
            {
                return resources.GetString(Resource.String.ellipsoid_wgs72);
            }
            else if (name == EllipsoidTypeUsed.GRS1980)
            {
                return resources.GetString(Resource.String.ellipsoid_grs1980);
            }

            return name;
        }

        /// <summary>
        /// Reverse of GetEllipsoidShowName: the localized text is turned back into the matching
        /// EllipsoidTypeUsed constant. Text that matches no label, such as a custom ellipsoid name
        /// or a label from another locale, passes through unchanged.
        /// </summary>
        public static string GetEllipsoidRealName(Resources resources, string name)
        {
            if (name == resources.GetString(Resource.String.ellipsoid_cgcs2000))
            {
                return EllipsoidTypeUsed.CGCS2000;
            }
            else if (name == resources.GetString(Resource.String.ellipsoid_iag1975))
            {
                return EllipsoidTypeUsed.IAG1975;
            }
            else if (name ==resources.GetString( Resource.String.ellipsoid_krassowsky1940))
            {
                return EllipsoidTypeUsed.Krassowsky1940;
            }
            else if (name == resources.GetString(Resource.String.ellipsoid_wgs84))
            {
                return EllipsoidTypeUsed.WGS84;
            }
            else if (name == resources.GetString(Resource.String.ellipsoid_wgs72))
            {
                return EllipsoidTypeUsed.WGS72;
            }
            else if (name == resources.GetString(Resource.String.ellipsoid_grs1980))
            {
                return EllipsoidTypeUsed.GRS1980;
            }

            return name;
        }

        /// <summary>
        /// Returns a string resource id, not text, so the caller still has to resolve it. Ok also
        /// yields an id (the activation success text), so the returned number alone does not tell
        /// success from failure; the status does. Error_UnknowError and any unlisted status share
        /// err_unknowerror.
        /// </summary>
        public static int GetErrorMsgByRetLicenseStatus(RetLicenseStatus status)
        {
            switch (status)
            {
                case RetLicenseStatus.Ok:
                    {
                        return Resource.String.productreg_activate_success;
                    }

                case RetLicenseStatus.Error_PopnAlreadyUsed:
                    {
                        return Resource.String.err_activationalreadyused;
                    }

                case RetLicenseStatus.Error_PopnNotFound:
                    {
                        return Resource.String.err_licensed;
                    }

                case RetLicenseStatus.Error_NetwrokException:
                    {
                        return Resource.String.err_network_connect_license;
                    }

                case RetLicenseStatus.Error_SaveLicenseFailed:
                    {
                        return Resource.String.err_save_license;
                    }

                case RetLicenseStatus.Error_UnknowError:
                    {
                        return Resource.String.err_unknowerror;
                    }

                case RetLicenseStatus.Error_TrialAlreadyUsed:
                    {
                        return Resource.String.err_trialalreadyused;
                    }

                case RetLicenseStatus.Error_CheckLicFailed:
                    {
                        return Resource.String.err_update_lic_connect_err;
                    }

                case RetLicenseStatus.Error_PopnInvaild:
                    {
                        return Resource.String.err_activationinvalidid;
                    }

                default:// Error_UnknowError
                    {
                        return Resource.String.err_unknowerror;
                    }
            }
        }

        /// <summary>
        /// Also returns a resource id rather than text. The success statuses (Success,
        /// CSNSendSuccess, NetworkSuccess) are mapped alongside the failures, so callers must look
        /// at the status itself to decide how to present the message. Unlisted values give
        /// import_rxl_unknown, an id separate from the one used for LicUnknown.
        /// </summary>
        public static int GetImportRXLStatus(ImportRXLStatus status)
        {
            switch (status)
            {
                case ImportRXLStatus.LicIncorrect:
                    {
                        return Resource.String.import_rxl_lic_incorrect;
                    }

                case ImportRXLStatus.LicLocked:
                    {
                        return Resource.String.import_rxl_lic_locked;
                    }

                case ImportRXLStatus.LicExpired:
                    {
                        return Resource.String.import_rxl_lic_expired;
                    }

                case ImportRXLStatus.LicExceeded:
                    {
                        return Resource.String.import_rxl_lic_locked;
                    }

                case ImportRXLStatus.LicUnknown:
                    {
                        return Resource.String.import_rxl_lic_unknown;
                    }

                case ImportRXLStatus.RXLCorrupt:
                    {
                        return Resource.String.common_file_invalid;
                    }

                case ImportRXLStatus.RXLNotFoundOrSecurity:
                    {
                        return Resource.String.common_file_notfound;
                    }

                case ImportRXLStatus.CSNSendFailed:
                    {
                        return Resource.String.common_report_receiver_sn_copyfailed;
                    }

                case ImportRXLStatus.Success:
                    {
                        return Resource.String.ErrorCodeSucess;
                    }

                case ImportRXLStatus.CSNSendSuccess:
                    {
                        return Resource.String.common_report_receiver_sn_copied;
                    }

                case ImportRXLStatus.NetworkError:
                    {
                        return Resource.String.common_gnss_survey_login_nonetwork_error;
                    }

                case ImportRXLStatus.NetworkSuccess:
                    {
                        return Resource.String.common_file_imported;
                    }

                default:
                    {
                        return Resource.String.import_rxl_unknown;
                    }
            }
        }

        /// <summary>
        /// Each check puts the resource text on the left of ==, which gives the same result as the
        /// other order. Two labels, the geodetic point text and the blh text, both give Geodetic,
        /// so more than one display text can parse to the same type. The xyz label gives Xyz. Null
        /// and unknown text give Grid, the same value as the dual-point label.
        /// </summary>
        public static CoordinateType GetCoordinateTypeByString(Resources resources, string type)
        {
            if (resources.GetString(Resource.String.common_coordinate_dual_point) == type)
            {
                return CoordinateType.Grid;
            }
            else if (resources.GetString(Resource.String.common_coordinate_local_point) == type)
            {
                return CoordinateType.Local;
            }
            else if (resources.GetString(Resource.String.common_coordinate_geodetic_point) == type || resources.GetString(Resource.String.blh) == type)
            {
                return CoordinateType.Geodetic;
            }
            else if (resources.GetString(Resource.String.xyz) == type)
            {
                return CoordinateType.Xyz;
            }
            else
            {
                return CoordinateType.Grid;
            }
        }

        /// <summary>
        /// Geodetic is written only with the geodetic point label, never the blh one. A value read
        /// from blh text is therefore shown with different text when written back. Types not
        /// matched by the three tests get the dual point label.
        /// </summary>
        public static string GetStringByCoordinateType(Resources resources, CoordinateType type)
        {
            if (type == CoordinateType.Grid)
            {
                return resources.GetString(Resource.String.common_coordinate_dual_point);
            }
            else if (CoordinateType.Local == type)
            {
                return resources.GetString(Resource.String.common_coordinate_local_point);
            }
            else if (CoordinateType.Geodetic == type)
            {
                return resources.GetString(Resource.String.common_coordinate_geodetic_point);
            }
            else
            {
                return resources.GetString(Resource.String.common_coordinate_dual_point);
            }
        }

        /// <summary>
        /// Tests SourceType bit by bit with masks, because a point can carry several source flags
        /// at once. The checks run in a fixed order and the first flag found decides the label. For
        /// example, a point with both Survey and ImportFile set is labelled ground surveyed,
        /// because Survey is tested first. A point with none of the five flags gets res_other.
        /// </summary>
        public static string GetPointType(PointPoco point, Resources resources)
        {
            if ((point.SourceType & FeatureSourceType.Survey) == FeatureSourceType.Survey)
            {
                return resources.GetString(Resource.String.switch_dimension_ground_surveyed);
            }
            else if ((point.SourceType & FeatureSourceType.ImportFile) == FeatureSourceType.ImportFile)
            {
                return resources.GetString(Resource.String.switch_dimension_file_imported);
            }
            else if ((point.SourceType & FeatureSourceType.Intersection) == FeatureSourceType.Intersection)
            {
                return resources.GetString(Resource.String.switch_dimension_calculated);
            }
            else if ((point.SourceType & FeatureSourceType.Manual) == FeatureSourceType.Manual)
            {
                return resources.GetString(Resource.String.switch_dimension_data_entry);
            }
            else if ((point.SourceType & FeatureSourceType.Xls) == FeatureSourceType.Xls)
            {
                return resources.GetString(Resource.String.switch_dimension_xls_imported);
            }
            else
            {
                return resources.GetString(Resource.String.res_other);
            }
        }

        /// <summary>
        /// Rewrites internal keywords inside a zone name with localized text, one entry of
        /// AtomConst.ZoneKeywordList at a time in the order the list enumerates them. Each rewrite
        /// works on the output of the previous one, so a later entry can act on text an earlier
        /// entry inserted. Null gives an empty string rather than null.
        /// </summary>
        public static string GetZoneShowName(Resources resources, string name)
        {
            if (name == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<ZoneShow, int> zone in AtomConst.ZoneKeywordList)
            {
                // End entries act only when their keyword is the suffix of the name. Other entries
                // act wherever the keyword appears.
                if (zone.Key.IsEnd)
                {
                    if (name.EndsWith(zone.Key.Name))
                    {
                        // The name is cut at the last occurrence of the keyword, which is the
                        // trailing one because EndsWith just matched, and the localized text is
                        // appended. For example, with end keyword "AB" and localized text "cd",
                        // "xAByAB" becomes "xABycd"; the inner "AB" is kept.
                        name = name.Substring(0, name.LastIndexOf(zone.Key.Name)) + resources.GetString(zone.Value);
                    }
                }
                else
                {
                    if (name.Contains(zone.Key.Name))
                    {
                        // Replace swaps every occurrence, so a keyword that appears twice is
                        // localized twice.
                        name = name.Replace(zone.Key.Name, resources.GetString(zone.Value));
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Reverse of GetZoneShowName: it looks for each entry's localized text and puts the
        /// internal keyword back, running over the same list in the same order. Null gives an empty
        /// string.
        /// </summary>
        public static string GetZoneRealName(Resources resources, string name)
        {
            if (name == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<ZoneShow, int> zone in AtomConst.ZoneKeywordList)
            {
                if (zone.Key.IsEnd)
                {
                    // GetString is called again for the test and again for the rewrite, so one end
                    // entry can cost up to three lookups.
                    if (name.EndsWith(resources.GetString(zone.Value)))
                    {
                        // For end entries, only the trailing localized text is turned back into
                        // the keyword; the same text earlier in the name is left as it is.
                        name = name.Substring(0, name.LastIndexOf(resources.GetString(zone.Value))) + zone.Key.Name;
                    }
                }
                else
                {
                    if (name.Contains(resources.GetString(zone.Value)))
                    {
                        // Non-end entries restore the keyword at every place the localized text
                        // appears.
                        name = name.Replace(resources.GetString(zone.Value), zone.Key.Name);
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Looks for an exact, whole-name match against each enum member's ToString() name in the
        /// dictionary the caller supplies. The first matching entry returns its localized text. A
        /// name that matches no key, including one that only contains a projection name, is
        /// returned unchanged. Null gives an empty string.
        /// </summary>
        public static string GetProjectionShowName(
            Dictionary<ProjectionTypes, int> list,
            Resources resources,
            string name)
        {
            if (name == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<ProjectionTypes, int> projection in list)
            {
                // Equals is an ordinal, case-sensitive comparison, so the stored name must be
                // written exactly as the enum member name.
                if (name.Equals(projection.Key.ToString()))
                {
                    return resources.GetString(projection.Value);
                }
            }

            return name;
        }

        /// <summary>
        /// Compares the whole display text with each entry's localized text and, on a match,
        /// returns the enum member's name as text, which is the form GetProjectionShowName expects.
        /// If two entries share the same localized text, the first one enumerated wins. Unmatched
        /// names pass through unchanged.
        /// </summary>
        public static string GetProjectionRealName(
            Dictionary<ProjectionTypes, int> list,
            Resources resources,
            string name)
        {
            if (name == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<ProjectionTypes, int> projection in list)
            {
                if (name.Equals(resources.GetString(projection.Value)))
                {
                    return projection.Key.ToString();
                }
            }

            return name;
        }

        /// <summary>
        /// Extension on a keyword-to-resource-id dictionary. Unlike the projection lookup, it
        /// replaces every occurrence of each key anywhere in the name and moves on to the next key,
        /// so several keys can be localized in one name. Later keys see earlier replacements. For
        /// example, with "A" mapped to text "x" and "B" to "y", "AB-A" becomes "xB-x" and then
        /// "xy-x".
        /// </summary>
        public static string GetShowName(
            this Dictionary<string, int> list,
            Resources resources,
            string name)
        {
            if (name == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<string, int> projection in list)
            {
                if (name.Contains(projection.Key))
                {
                    name = name.Replace(projection.Key, resources.GetString(projection.Value));
                }
            }

            return name;
        }

        /// <summary>
        /// Reverse of GetShowName: each localized text found anywhere in the name is replaced by
        /// its key, cumulatively and in enumeration order. GetString runs twice per matching entry.
        /// Null gives an empty string.
        /// </summary>
        public static string GetRealName(
            this Dictionary<string, int> list,
            Resources resources,
            string name)
        {
            if (name == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<string, int> projection in list)
            {
                if (name.Contains(resources.GetString(projection.Value)))
                {
                    name = name.Replace(resources.GetString(projection.Value), projection.Key);
                }
            }

            return name;
        }

        /// <summary>
        /// Lower-cases the receiver's solution text and searches it for each SolutionTypeStr
        /// constant as a substring, in a fixed order; the first hit chooses the localized label.
        /// When nothing matches, the original text is shown as is, with its case intact. Null gives
        /// res_other.
        /// </summary>
        public static string GetSolutionType(Resources resources, string solutionType)
        {
            if (solutionType == null)
            {
                return resources.GetString(Resource.String.res_other);
            }

            // ToLowerInvariant does not depend on the device locale. Because Contains is
            // case-sensitive, a constant can match only if it is itself lower case.
            string s = solutionType.ToLowerInvariant();
            // Order matters when the text contains more than one constant: the earlier check wins
            // and the later ones are never tried.
            if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.auto))
            {
                return resources.GetString(Resource.String.rtk_solution_auto);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.floatType))
            {
                return resources.GetString(Resource.String.common_solution_type_float);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.differential))
            {
                return resources.GetString(Resource.String.common_solution_type_differential);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.dgps))
            {
                return resources.GetString(Resource.String.common_solution_type_dgps);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.rtkFixed))
            {
                return resources.GetString(Resource.String.common_solution_type_rtk_fixed);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.hdRtk))
            {
                return resources.GetString(Resource.String.common_solution_type_hd_rtk);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.internalGPS))
            {
                return resources.GetString(Resource.String.rtk_solution_internalgps);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.rtx))
            {
                return resources.GetString(Resource.String.common_solution_type_rtx);
            }
            else if (s.Contains(Services.Pcl.Utils.SolutionTypeStr.sbas))
            {
                return resources.GetString(Resource.String.common_solution_type_sbas);
            }
            else
            {
                // The untouched input is returned here, not the lower-cased copy.
                return solutionType;
            }
        }

        /// <summary>
        /// Combines six feature fields with the Add helper, then takes the given one out with
        /// Remove, so a caller gets every field listed here except one. A fresh combination is
        /// built on each call.
        /// </summary>
        public static FeatureFlag GetAllFeatureFlagExcept(FeatureFlag flag)
        {
            var ret = FeatureFlag.Id
                .Add(FeatureFlag.Name)
                .Add(FeatureFlag.Description)
                .Add(FeatureFlag.Code)
                .Add(FeatureFlag.NoteAttributes)
                .Add(FeatureFlag.PhotoAttributes);

            return ret.Remove(flag);
        }

        public static FeatureSourceType GetAllSourceTypeExcept(FeatureSourceType type)
        {
            // "All" (which holds the job's own feature data set, of source None) plus these five.
            // Point labels in GetPointType check the same five.
            var ret = FeatureSourceType.All.Add(FeatureSourceType.Survey)
                .Add(FeatureSourceType.Intersection)
                .Add(FeatureSourceType.ImportFile)
                .Add(FeatureSourceType.Xls)
                .Add(FeatureSourceType.Manual);

            // The given source is taken out of the combination built above with Remove. The
            // combination is rebuilt on every call.
            return ret.Remove(type);
        }

        /// <summary>
        /// Finds the table entry whose language and country both equal the poco's, and returns that
        /// entry's native name by resolving its key as a string id. A pair with no entry, for
        /// example a listed language with a different country, shows the automatic-selection text.
        /// </summary>
        public static string GetLanguageNativeString(Resources resources, LanguagePoco poco)
        {
            foreach (KeyValuePair<int, LanguagePoco> language in AtomConst.LanguageTable)
            {
                if (language.Value.Language == poco.Language && language.Value.Country == poco.Country)
                {
                    return resources.GetString(language.Key);
                }
            }

            return resources.GetString(Resource.String.settings_autoselect);
        }

        /// <summary>
        /// Reverse lookup by display text: the first table entry whose native name equals the
        /// chosen text copies its language and country into poco. The poco is changed in place
        /// rather than returned. Text that matches no entry, such as the automatic-selection label
        /// when the table has no entry for it, resets poco to the Auto language with an empty
        /// country.
        /// </summary>
        public static void GetLanguageTypeStr(Resources resources, string language, LanguagePoco poco)
        {
            foreach (KeyValuePair<int, LanguagePoco> lang in AtomConst.LanguageTable)
            {
                if (resources.GetString(lang.Key) == language)
                {
                    poco.Language = lang.Value.Language;
                    poco.Country = lang.Value.Country;

                    // Returning at the first match keeps the Auto fallback below from overwriting
                    // the values just copied.
                    return;
                }
            }

            poco.Language = global::Utils.Pcl.LanguageList.Auto;
            poco.Country = string.Empty;
        }

        /// <summary>
        /// The string id of the language's native name in AtomConst.LanguageTable; a pair not in
        /// the table gives the automatic selection.
        /// </summary>
        public static int GetLanguageCode(Resources resources, LanguagePoco poco)
        {
            // Uses the same matching rule as GetLanguageNativeString, but returns the key itself
            // instead of looking up its text. The Resources argument is not used here.
            foreach (KeyValuePair<int, LanguagePoco> language in AtomConst.LanguageTable)
            {
                if (language.Value.Language == poco.Language && language.Value.Country == poco.Country)
                {
                    return language.Key;
                }
            }

            return Resource.String.settings_autoselect;
        }

        /// <summary>
        /// Sets the current language in place from the native name chosen in the list.
        /// </summary>
        public static void SetCurrentLanguage(Resources resources, LanguagePoco currentLanguage, string selectLanguage)
        {
            // All matching and the Auto fallback happen in GetLanguageTypeStr; the poco the caller
            // passes in is modified directly.
            GetLanguageTypeStr(resources, selectLanguage, currentLanguage);
        }

        /// <summary>
        /// Returns a short suffix with a leading space, ready to append to a datum name, for
        /// example " (7P)" for a seven-parameter transformation. These suffixes are fixed text, not
        /// resources, so they are not localized. Other transformation types give an empty string,
        /// so appending the result leaves the name unchanged.
        /// </summary>
        public static string GetDatumTypeShortString(this DatumTransformationTypes type)
        {
            switch (type)
            {
                case Trimble.Ems.Lsi.DatumTransformationTypes.MOLODENSKY:
                    {
                        return " (Mol)";
                    }

                case Trimble.Ems.Lsi.DatumTransformationTypes.TRANSFORM_7_PARM:
                    {
                        return " (7P)";
                    }

                case Trimble.Ems.Lsi.DatumTransformationTypes.TRANSFORM_GRID:
                    {
                        return " (Grid)";
                    }

                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Only the measured label is recognised and gives Normal. Null, the reference-measured
        /// label that GetOpticalMeasureMethodString writes for every other type, and anything else
        /// give Auto.
        /// </summary>
        public static MeasurementType GetOpticalMeasureMethodType(Resources resources, string type)
        {
            if (type == null)
            {
                return MeasurementType.Auto;
            }
            else if (type == resources.GetString(Resource.String.opticalflood_measured))
            {
                return MeasurementType.Normal;
            }
            else
            {
                return MeasurementType.Auto;
            }
        }

        /// <summary>
        /// Every type other than Normal is written with the reference-measured label, and
        /// GetOpticalMeasureMethodType reads that label back as Auto.
        /// </summary>
        public static string GetOpticalMeasureMethodString(Resources resources, MeasurementType type)
        {
            if (type == MeasurementType.Normal)
            {
                return resources.GetString(Resource.String.opticalflood_measured);
            }
            else
            {
                return resources.GetString(Resource.String.opticalflood_refmeasured);
            }
        }

        /// <summary>
        /// Fog is read from the opticalfloodfirst label, the same text GetFaceOrderSurveyType reads
        /// as First. The text has meaning only together with the setting it came from. Null and
        /// unknown text give Group.
        /// </summary>
        public static Services.Pcl.Utils.FaceOrderMeasureRounds GetFaceOrderMeasureRoundsType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.FaceOrderMeasureRounds.Group;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodrep_grp))
            {
                return Services.Pcl.Utils.FaceOrderMeasureRounds.Group;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodrep_sgl))
            {
                return Services.Pcl.Utils.FaceOrderMeasureRounds.Single;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodfirst))
            {
                return Services.Pcl.Utils.FaceOrderMeasureRounds.Fog;
            }
            else
            {
                return Services.Pcl.Utils.FaceOrderMeasureRounds.Group;
            }
        }

        /// <summary>
        /// Uses the same three ids as GetFaceOrderMeasureRoundsType, so each of the three values
        /// reads back unchanged. Any other value gets the group label.
        /// </summary>
        public static string GetFaceOrderMeasureRoundsString(Resources resources, Services.Pcl.Utils.FaceOrderMeasureRounds type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.FaceOrderMeasureRounds.Group:
                    {
                        return resources.GetString(Resource.String.opticalfloodrep_grp);
                    }

                case Services.Pcl.Utils.FaceOrderMeasureRounds.Single:
                    {
                        return resources.GetString(Resource.String.opticalfloodrep_sgl);
                    }

                case Services.Pcl.Utils.FaceOrderMeasureRounds.Fog:
                    {
                        return resources.GetString(Resource.String.opticalfloodfirst);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodrep_grp);
                    }
            }
        }

        /// <summary>
        /// The first and second labels give the two face orders. Null and unknown text give First.
        /// The first label is shared with the Fog rounds value.
        /// </summary>
        public static Services.Pcl.Utils.FaceOrderSurvey GetFaceOrderSurveyType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.FaceOrderSurvey.First;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodfirst))
            {
                return Services.Pcl.Utils.FaceOrderSurvey.First;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodsecond))
            {
                return Services.Pcl.Utils.FaceOrderSurvey.Second;
            }
            else
            {
                return Services.Pcl.Utils.FaceOrderSurvey.First;
            }
        }

        /// <summary>
        /// First and any unlisted value get the first label, which parses back as First.
        /// </summary>
        public static string GetFaceOrderSurveyString(Resources resources, Services.Pcl.Utils.FaceOrderSurvey type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.FaceOrderSurvey.First:
                    {
                        return resources.GetString(Resource.String.opticalfloodfirst);
                    }

                case Services.Pcl.Utils.FaceOrderSurvey.Second:
                    {
                        return resources.GetString(Resource.String.opticalfloodsecond);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodfirst);
                    }
            }
        }

        /// <summary>
        /// Recognises the backsight and instrument labels. Null and unknown text give Backsight,
        /// the value the string method also uses as its default.
        /// </summary>
        public static Services.Pcl.Utils.OpticalStakeoutPerspective GetStakeoutPerspectiveType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.OpticalStakeoutPerspective.Backsight;
            }
            else if (type == resources.GetString(Resource.String.stakeout_setting_backsight))
            {
                return Services.Pcl.Utils.OpticalStakeoutPerspective.Backsight;
            }
            else if (type == resources.GetString(Resource.String.stakeout_setting_instrument))
            {
                return Services.Pcl.Utils.OpticalStakeoutPerspective.Instrument;
            }
            else
            {
                return Services.Pcl.Utils.OpticalStakeoutPerspective.Backsight;
            }
        }

        /// <summary>
        /// Writes the same two ids that GetStakeoutPerspectiveType reads, so both values survive a
        /// round trip.
        /// </summary>
        public static string GetStakeoutPerspectiveString(Resources resources, Services.Pcl.Utils.OpticalStakeoutPerspective type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.OpticalStakeoutPerspective.Backsight:
                    {
                        return resources.GetString(Resource.String.stakeout_setting_backsight);
                    }

                case Services.Pcl.Utils.OpticalStakeoutPerspective.Instrument:
                    {
                        return resources.GetString(Resource.String.stakeout_setting_instrument);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.stakeout_setting_backsight);
                    }
            }
        }

        /// <summary>
        /// The fis and sif labels give the two observation orders. Null and unknown text give Fis.
        /// </summary>
        public static Services.Pcl.Utils.ObervationOrder GetObervationOrderType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.ObervationOrder.Fis;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodfis))
            {
                return Services.Pcl.Utils.ObervationOrder.Fis;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodsif))
            {
                return Services.Pcl.Utils.ObervationOrder.Sif;
            }
            else
            {
                return Services.Pcl.Utils.ObervationOrder.Fis;
            }
        }

        /// <summary>
        /// Fis and any unlisted value share the fis label, matching the parser's default.
        /// </summary>
        public static string GetObervationOrderString(Resources resources, Services.Pcl.Utils.ObervationOrder type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.ObervationOrder.Fis:
                    {
                        return resources.GetString(Resource.String.opticalfloodfis);
                    }

                case Services.Pcl.Utils.ObervationOrder.Sif:
                    {
                        return resources.GetString(Resource.String.opticalfloodsif);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodfis);
                    }
            }
        }

        /// <summary>
        /// The face 1 and face 2 labels select the face. Null and unknown text give Face1.
        /// </summary>
        public static FaceType GetFaceType(Resources resources, string type)
        {
            if (type == null)
            {
                return FaceType.Face1;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodface_1))
            {
                return FaceType.Face1;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodface_2))
            {
                return FaceType.Face2;
            }
            else
            {
                return FaceType.Face1;
            }
        }

        /// <summary>
        /// Face1 and any unlisted value get the face 1 label.
        /// </summary>
        public static string GetFaceString(Resources resources, FaceType type)
        {
            switch (type)
            {
                case FaceType.Face1:
                    {
                        return resources.GetString(Resource.String.opticalfloodface_1);
                    }

                case FaceType.Face2:
                    {
                        return resources.GetString(Resource.String.opticalfloodface_2);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodface_1);
                    }
            }
        }

        /// <summary>
        /// The left angle is read from the menu_settings_traverse_left resource rather than an
        /// opticalflood one. GetTurnAngleString writes the same id, so the pair stays consistent.
        /// Null and unknown text give RightAngle.
        /// </summary>
        public static Services.Pcl.Utils.TurnAngleType GetTurnAngleType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.TurnAngleType.RightAngle;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodrightangle))
            {
                return Services.Pcl.Utils.TurnAngleType.RightAngle;
            }
            else if (type == resources.GetString(Resource.String.menu_settings_traverse_left))
            {
                return Services.Pcl.Utils.TurnAngleType.LeftAngle;
            }
            else
            {
                return Services.Pcl.Utils.TurnAngleType.RightAngle;
            }
        }

        /// <summary>
        /// RightAngle and any unlisted value get the right-angle label.
        /// </summary>
        public static string GetTurnAngleString(Resources resources, Services.Pcl.Utils.TurnAngleType type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.TurnAngleType.RightAngle:
                    {
                        return resources.GetString(Resource.String.opticalfloodrightangle);
                    }

                case Services.Pcl.Utils.TurnAngleType.LeftAngle:
                    {
                        return resources.GetString(Resource.String.menu_settings_traverse_left);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodrightangle);
                    }
            }
        }

        /// <summary>
        /// Reads the new-traverse screen's type texts. Null or unrecognised text gives Open.
        /// </summary>
        public static Services.Pcl.Utils.TraverseType GetTraverseType(Resources resources, string type)
        {
            // The connecting-traverse label maps to the Correcting value. Each comparison uses
            // ordinal string equality against the traverse_ resources.
            if (type == null)
            {
                return Services.Pcl.Utils.TraverseType.OpenTraverse;
            }
            else if (type == resources.GetString(Resource.String.traverse_open_traverse))
            {
                return Services.Pcl.Utils.TraverseType.OpenTraverse;
            }
            else if (type == resources.GetString(Resource.String.traverse_closed_traverse))
            {
                return Services.Pcl.Utils.TraverseType.ClosedTraverse;
            }
            else if (type == resources.GetString(Resource.String.traverse_connecting_traverse))
            {
                return Services.Pcl.Utils.TraverseType.Correcting;
            }
            else
            {
                return Services.Pcl.Utils.TraverseType.OpenTraverse;
            }
        }

        /// <summary>
        /// The default is the open label, which matches OpenTraverse, the value the parser uses as
        /// its fallback.
        /// </summary>
        public static string GetTraverseTypeString(Resources resources, Services.Pcl.Utils.TraverseType type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.TraverseType.OpenTraverse:
                    {
                        return resources.GetString(Resource.String.opticalfloodopen);
                    }

                case Services.Pcl.Utils.TraverseType.ClosedTraverse:
                    {
                        return resources.GetString(Resource.String.opticalfloodclosed);
                    }

                case Services.Pcl.Utils.TraverseType.Correcting:
                    {
                        return resources.GetString(Resource.String.opticalfloodcorrecting);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodopen);
                    }
            }
        }

        /// <summary>
        /// The ascending and descending labels give the two time orders. Null and unknown text give
        /// TimeAscending.
        /// </summary>
        public static DataOrder GetGeometriesOrderType(Resources resources, string type)
        {
            if (type == null)
            {
                return DataOrder.TimeAscending;
            }
            else if (type == resources.GetString(Resource.String.geometries_timeascending))
            {
                return DataOrder.TimeAscending;
            }
            else if (type == resources.GetString(Resource.String.geometries_timedescending))
            {
                return DataOrder.TimeDescending;
            }
            else
            {
                return DataOrder.TimeAscending;
            }
        }

        /// <summary>
        /// Extension on Resources. TimeAscending and any unlisted value get the ascending label.
        /// </summary>
        public static string GetDataOrderString(this Resources resources, DataOrder type)
        {
            switch (type)
            {
                case DataOrder.TimeAscending:
                    {
                        return resources.GetString(Resource.String.geometries_timeascending);
                    }

                case DataOrder.TimeDescending:
                    {
                        return resources.GetString(Resource.String.geometries_timedescending);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.geometries_timeascending);
                    }
            }
        }

        /// <summary>
        /// Recognises three arc labels (RP, PP and screw). Null and unknown text give ThroughRP.
        /// </summary>
        public static Services.Pcl.Utils.ArcType GetArcType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.ArcType.ThroughRP;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodthroughrp))
            {
                return Services.Pcl.Utils.ArcType.ThroughRP;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodthroughpp))
            {
                return Services.Pcl.Utils.ArcType.ThroughPP;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodthroughscrew))
            {
                return Services.Pcl.Utils.ArcType.ThroughScrew;
            }
            else
            {
                return Services.Pcl.Utils.ArcType.ThroughRP;
            }
        }

        /// <summary>
        /// Uses the same three ids as GetArcType. ThroughRP also serves as the default label.
        /// </summary>
        public static string GetArcTypeString(Resources resources, Services.Pcl.Utils.ArcType type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.ArcType.ThroughRP:
                    {
                        return resources.GetString(Resource.String.opticalfloodthroughrp);
                    }

                case Services.Pcl.Utils.ArcType.ThroughPP:
                    {
                        return resources.GetString(Resource.String.opticalfloodthroughpp);
                    }

                case Services.Pcl.Utils.ArcType.ThroughScrew:
                    {
                        return resources.GetString(Resource.String.opticalfloodthroughscrew);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodthroughrp);
                    }
            }
        }

        /// <summary>
        /// The middle and tail labels give the two transition types. Null and unknown text give
        /// Middle.
        /// </summary>
        public static TransitionType GetTransitionType(Resources resources, string type)
        {
            if (type == null)
            {
                return TransitionType.Middle;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodmiddle))
            {
                return TransitionType.Middle;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodtail))
            {
                return TransitionType.Tail;
            }
            else
            {
                return TransitionType.Middle;
            }
        }

        /// <summary>
        /// Middle and any unlisted value get the middle label.
        /// </summary>
        public static string GetTransitionTypeString(Resources resources, TransitionType type)
        {
            switch (type)
            {
                case TransitionType.Middle:
                    {
                        return resources.GetString(Resource.String.opticalfloodmiddle);
                    }

                case TransitionType.Tail:
                    {
                        return resources.GetString(Resource.String.opticalfloodtail);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodmiddle);
                    }
            }
        }

        /// <summary>
        /// Extension on Resources. The forward and backward labels give the two directions, and
        /// null or unknown text gives Forward.
        /// </summary>
        public static LineDirection GetLineDirection(this Resources resources, string type)
        {
            if (type == null)
            {
                return LineDirection.Forward;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodforward))
            {
                return LineDirection.Forward;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodbackward))
            {
                return LineDirection.Backward;
            }
            else
            {
                return LineDirection.Forward;
            }
        }

        /// <summary>
        /// Forward and any unlisted value get the forward label, which reads back as Forward.
        /// </summary>
        public static string GetLineDirectionString(this Resources resources, LineDirection type)
        {
            switch (type)
            {
                case LineDirection.Forward:
                    {
                        return resources.GetString(Resource.String.opticalfloodforward);
                    }

                case LineDirection.Backward:
                    {
                        return resources.GetString(Resource.String.opticalfloodbackward);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.opticalfloodforward);
                    }
            }
        }

        /// <summary>
        /// The left and right labels select the side of the chord. Null and unknown text give Left.
        /// </summary>
        public static Services.Pcl.Utils.ArcCenterLiesAtChord GetArcCenterLiesAtChord(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.ArcCenterLiesAtChord.Left;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodleft))
            {
                return Services.Pcl.Utils.ArcCenterLiesAtChord.Left;
            }
            else if (type == resources.GetString(Resource.String.opticalfloodright))
            {
                return Services.Pcl.Utils.ArcCenterLiesAtChord.Right;
            }
            else
            {
                return Services.Pcl.Utils.ArcCenterLiesAtChord.Left;
            }
        }

        /// <summary>
        /// Left and Right are written with the same two ids that GetArcCenterLiesAtChord reads.
        /// </summary>
        public static string GetArcCenterLiesAtChordString(Resources resources, Services.Pcl.Utils.ArcCenterLiesAtChord type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.ArcCenterLiesAtChord.Left:
                    {
                        return resources.GetString(Resource.String.opticalfloodleft);
                    }

                case Services.Pcl.Utils.ArcCenterLiesAtChord.Right:
                    {
                        return resources.GetString(Resource.String.opticalfloodright);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.geometries_timeascending);
                    }
            }
        }

        /// <summary>
        /// Extension on Resources. The transition label maps to Spiral, and the line and arc labels
        /// map to their own values. Null and unknown text give Line.
        /// </summary>
        public static Services.Pcl.Roads.AlignmentHorizontalElementType GetAlignmentHorizontalElementType(this Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Roads.AlignmentHorizontalElementType.Line;
            }
            else if (type == resources.GetString(Resource.String.theoretical_line))
            {
                return Services.Pcl.Roads.AlignmentHorizontalElementType.Line;
            }
            else if (type == resources.GetString(Resource.String.theoretical_arc))
            {
                return Services.Pcl.Roads.AlignmentHorizontalElementType.Arc;
            }
            else if (type == resources.GetString(Resource.String.theoretical_transition))
            {
                return Services.Pcl.Roads.AlignmentHorizontalElementType.Spiral;
            }
            else
            {
                return Services.Pcl.Roads.AlignmentHorizontalElementType.Line;
            }
        }

        /// <summary>
        /// Spiral is written with the transition label, which GetAlignmentHorizontalElementType
        /// reads back as Spiral. Line and any unlisted value get the line label.
        /// </summary>
        public static string GetAlignmentHorizontalElementTypeString(Resources resources, Services.Pcl.Roads.AlignmentHorizontalElementType type)
        {
            switch (type)
            {
                case Services.Pcl.Roads.AlignmentHorizontalElementType.Line:
                    {
                        return resources.GetString(Resource.String.theoretical_line);
                    }

                case Services.Pcl.Roads.AlignmentHorizontalElementType.Arc:
                    {
                        return resources.GetString(Resource.String.theoretical_arc);
                    }

                case Services.Pcl.Roads.AlignmentHorizontalElementType.Spiral:
                    {

                        return resources.GetString(Resource.String.theoretical_transition);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.theoretical_line);
                    }
            }
        }

        /// <summary>
        /// The vertical screen's type texts: Vertical parabola maps to VerticalParabola, Grade to
        /// LinearGradeCurve, and anything else (Curve) to VerticalCurve.
        /// </summary>
        public static Services.Pcl.Roads.AlignmentVerticalElementType GetAlignmentVerticalElementType(Resources resources, string type)
        {
            // There is no null check: null matches neither label and gives VerticalCurve.
            if (type == resources.GetString(Resource.String.atom_VerticalParabola))
            {
                return Services.Pcl.Roads.AlignmentVerticalElementType.VerticalParabola;
            }
            else if (type == resources.GetString(Resource.String.atom_Grade))
            {
                return Services.Pcl.Roads.AlignmentVerticalElementType.LinearGradeCurve;
            }
            else
            {
                return Services.Pcl.Roads.AlignmentVerticalElementType.VerticalCurve;
            }
        }

        /// <summary>
        /// VerticalCurve and any other value get the atom_Curve label, which the parser's final
        /// branch reads back as VerticalCurve.
        /// </summary>
        public static string GetAlignmentVerticalElementTypeString(Resources resources, Services.Pcl.Roads.AlignmentVerticalElementType type)
        {
            switch (type)
            {
                case Services.Pcl.Roads.AlignmentVerticalElementType.VerticalParabola:
                    {
                        return resources.GetString(Resource.String.atom_VerticalParabola);
                    }

                case Services.Pcl.Roads.AlignmentVerticalElementType.LinearGradeCurve:
                    {
                        return resources.GetString(Resource.String.atom_Grade);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.atom_Curve);
                    }
            }
        }

        /// <summary>
        /// The intersection point types use the texts of the intersection fragment's type spinner.
        /// The three texts must stay distinct from each other for the reverse lookup to work.
        /// </summary>
        public static Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType GetAlignmentHorizontalIntersectionPointType(Resources resources, string type)
        {
            // Null and the start label both reach the final branch and give Start.
            if (type == resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_simpleCurve))
            {
                return Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType.Simple;
            }
            else if (type == resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_finish))
            {
                return Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType.Finish;
            }
            else
            {
                return Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType.Start;
            }
        }

        /// <summary>
        /// Start and any unlisted value are written with the start label, which the parser's
        /// fallback reads back as Start.
        /// </summary>
        public static string GetAlignmentHorizontalIntersectionPointTypeString(Resources resources, Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType type)
        {
            switch (type)
            {
                case Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType.Simple:
                    {
                        return resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_simpleCurve);
                    }

                case Services.Pcl.Roads.AlignmentHorizontalIntersectionPointType.Finish:
                    {
                        return resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_finish);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_start);
                    }
            }
        }

        /// <summary>
        /// Null and unmatched text give Upstream. Each label is paired with the same value here as
        /// in GetAlignmentHorizontalDefineMethodString, so a value written by that method reads
        /// back unchanged.
        /// </summary>
        public static Services.Pcl.Roads.AlignmentHorizontalDefineMethod GethorizontalDefineMethod(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Roads.AlignmentHorizontalDefineMethod.Upstream;
            }
            else if (type == resources.GetString(Resource.String.theoretical_arc_rdownstream))
            {
                return Services.Pcl.Roads.AlignmentHorizontalDefineMethod.Upstream;
            }
            else if (type == resources.GetString(Resource.String.theoretical_arc_rupstream))
            {
                return Services.Pcl.Roads.AlignmentHorizontalDefineMethod.Downstream;
            }
            else
            {
                return Services.Pcl.Roads.AlignmentHorizontalDefineMethod.Upstream;
            }
        }

        /// <summary>
        /// Any value other than the two named gets the same label as Upstream.
        /// </summary>
        public static string GetAlignmentHorizontalDefineMethodString(Resources resources, Services.Pcl.Roads.AlignmentHorizontalDefineMethod type)
        {
            if (type == Services.Pcl.Roads.AlignmentHorizontalDefineMethod.Upstream)
            {
                return resources.GetString(Resource.String.theoretical_arc_rdownstream);
            }
            else if (type == Services.Pcl.Roads.AlignmentHorizontalDefineMethod.Downstream)
            {
                return resources.GetString(Resource.String.theoretical_arc_rupstream);
            }
            else
            {
                return resources.GetString(Resource.String.theoretical_arc_rdownstream);
            }
        }

        /// <summary>
        /// Recognises the intersection, center, right and left pile labels. Null and unknown text
        /// give Intersection.
        /// </summary>
        public static Services.Pcl.Utils.RoadPileType GetRoadPileType(Resources resources, string type)
        {
            if (type == null)
            {
                return Services.Pcl.Utils.RoadPileType.Intersection;
            }
            else if (type == resources.GetString(Resource.String.pile_intersection))
            {
                return Services.Pcl.Utils.RoadPileType.Intersection;
            }
            else if (type == resources.GetString(Resource.String.pile_center))
            {
                return Services.Pcl.Utils.RoadPileType.CenterLine;
            }
            else if (type == resources.GetString(Resource.String.pile_right))
            {
                return Services.Pcl.Utils.RoadPileType.RightEdge;
            }
            else if (type == resources.GetString(Resource.String.pile_left))
            {
                return Services.Pcl.Utils.RoadPileType.LeftEdge;
            }
            else
            {
                return Services.Pcl.Utils.RoadPileType.Intersection;
            }
        }

        /// <summary>
        /// Uses the same four ids as GetRoadPileType. Intersection also serves as the default
        /// label, matching the parser's fallback.
        /// </summary>
        public static string GetRoadPileTypeString(Resources resources, Services.Pcl.Utils.RoadPileType type)
        {
            switch (type)
            {
                case Services.Pcl.Utils.RoadPileType.Intersection:
                    {
                        return resources.GetString(Resource.String.pile_intersection);
                    }

                case Services.Pcl.Utils.RoadPileType.CenterLine:
                    {
                        return resources.GetString(Resource.String.pile_center);
                    }

                case Services.Pcl.Utils.RoadPileType.RightEdge:
                    {
                        return resources.GetString(Resource.String.pile_right);
                    }

                case Services.Pcl.Utils.RoadPileType.LeftEdge:
                    {
                        return resources.GetString(Resource.String.pile_left);
                    }

                default:
                    {
                        return resources.GetString(Resource.String.pile_intersection);
                    }
            }
        }
    }
}
