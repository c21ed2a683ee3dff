using System;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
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

    }


}
