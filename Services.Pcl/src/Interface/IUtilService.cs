using System;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Persisted app settings; each setter returns a bool for whether the value was stored, and
    /// callers should check it.
    /// </summary>
    public interface IUtilService : IService
    {
        DateTime GetOpticalLicenseDate();
        bool SetOpticalLicenseDate(DateTime date);

        PositionInstrumentType GetInstrumentType();
        bool SetInstrumentType(PositionInstrumentType instrumentType);

        LanguagePoco GetLanguage();
        bool SetLanguage(LanguagePoco languagePoco);

        int GetVersionNoSaved();
        bool SetVersionNoSaved(int versionNoSaved);

        MapSettingsPoco GetMapSettings();
        bool SetMapSettings(MapSettingsPoco poco);

        bool IsInChina(PointPoco position, string wkt);

        /// <summary>
        /// Day of the last online licence check; DateTime.MinValue before the first one.
        /// </summary>
        DateTime GetLicenseOnlineCheckDate();
        bool SetLicenseOnlineCheckDate(DateTime date);

        /// <summary>
        /// Folder the static and stop-and-go logs are written to; empty until one is chosen.
        /// </summary>
        string GetPostProcessingDirectory();
        bool SetPostProcessingDirectory(string directory);

        /// <summary>
        /// Camera calibration of the levelling view: the stored one, or the generic one when none
        /// is stored.
        /// </summary>
        CameraViewParameter GetCameraViewParameters();
        CameraViewParameter GetCameraViewGenericParameters();
        bool SetCameraViewParameters(CameraViewParameter parameter);

    }


}
