/*
 * Handles the correction inputs shared by measuring screens: temperature, pressure, a ppm readout,
 * a refraction value with its checkbox, and a curvature checkbox. Subclasses supply the station
 * setup, carrier wavelength and reflective index through three virtual getters. They then call
 * ConfigCorrections to fill the controls, either with defaults or from the stored station
 * corrections. Once InitViews attaches the handlers, each temperature or pressure edit recomputes
 * ppmValue through the optical algorithm service, and toggling refraction enables or resets its
 * value. IsCorrectionParameterCompleted lets a subclass check the inputs before saving them.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Text;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "OpticalCorrectionActivity"
        , ScreenOrientation = ScreenOrientation.Portrait
		, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout
        , Icon = "@drawable/ic_action_atom")]
    public class OpticalCorrectionActivity : AtomBaseActivity
    {
        protected TableLayout correctionTable;
        protected TemperatureEditText temperature;
        protected PressureEditText pressure;
        protected TextView ppm;
        protected RangeEditText refractionValue;
        protected CheckBox refractionCheck;
        protected CheckBox curvatureCheck;

        /// <summary>
        /// Unrounded ppm result written by ConfigCorrections and CalcPpm; the label shows only its
        /// truncated integer, and TraverseNewActivity saves this full value with the traverse.
        /// </summary>
        protected double ppmValue;

        protected override void SetContentView()
        {
        }

        /// <summary>
        /// Each null check lets cleanup run even when FindViews never assigned that view, so
        /// unsubscribing never dereferences a missing control.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (temperature != null)
            {
                temperature.AfterTextChanged -= Temperature_AfterTextChanged;
            }
            if (pressure != null)
            {
                pressure.AfterTextChanged -= Pressure_AfterTextChanged;
            }
            if (refractionCheck != null)
            {
                refractionCheck.CheckedChange -= RefractionCheck_CheckedChange;
            }
        }

        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// A subclass override has to call this base version, as TraverseNewActivity does, or these
        /// shared fields stay null.
        /// </summary>
        protected override void FindViews()
        {
            correctionTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.correctionTable);
            temperature = BaseViewMethods.FindViewById<TemperatureEditText>(viewList, this, Resource.Id.temperature);
            pressure = BaseViewMethods.FindViewById<PressureEditText>(viewList, this, Resource.Id.pressure);
            ppm = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.ppm);
            refractionValue = BaseViewMethods.FindViewById<RangeEditText>(viewList, this, Resource.Id.refractionValue);
            refractionCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.refractionCheck);
            curvatureCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.curvatureCheck);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
        }

        /// <summary>
        /// Reads everything through GetStationSetup and the other two getters, so the subclass must
        /// have its station and ppm parameters loaded before calling this. A default station only
        /// gets refraction on with the default value and curvature off; temperature, pressure and
        /// ppm keep whatever the layout gives them.
        /// </summary>
        protected void ConfigCorrections()
        {
            if (GetStationSetup().IsDefault)
            {
                refractionCheck.Checked = true;
                refractionValue.RangeText = "0.142";
                curvatureCheck.Checked = false;
            }
            else
            {
                // Stored values are written with invariant culture, so a stored 15.5 becomes the
                // text "15.5" in any locale.
                temperature.TemperatureText = GetStationSetup().StationCorrections.Temperature.ToString(System.Globalization.CultureInfo.InvariantCulture);
                pressure.PressureText = GetStationSetup().StationCorrections.Pressure.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Stored pressure goes through PascalToMillibar before CalcPpm, the same step
                // CalcPpm below applies to typed text, so both paths give the same ppm for the
                // same pressure.
                ppmValue = PlateauService.opticalAlgorithService.CalcPpm(UnitMethods.PascalToMillibar(GetStationSetup().StationCorrections.Pressure), GetStationSetup().StationCorrections.Temperature, GetCarrierWaveLength(), GetReflectiveIndex());
                // The cast truncates toward zero: 12.9 shows as "12" and -3.7 as "-3", while
                // ppmValue keeps the fraction.
                ppm.Text = ((int)ppmValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
                refractionCheck.Checked = GetStationSetup().StationCorrections.UseRefraction;
                // The stored refraction is loaded only when UseRefraction is set; otherwise the
                // field is disabled and keeps whatever text it had.
                if (refractionCheck.Checked)
                {
                    refractionValue.RangeText = GetStationSetup().StationCorrections.Refraction.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    refractionValue.Enabled = true;
                }
                else
                {
                    refractionValue.Enabled = false;
                }
                curvatureCheck.Checked = GetStationSetup().StationCorrections.UseCurvature;
            }
        }

        /// <summary>
        /// The base hooks return null and zero; ConfigCorrections dereferences the station, so a
        /// subclass that calls it must override this getter.
        /// </summary>
        protected virtual OpticalStation GetStationSetup()
        {
            return null;
        }

        protected virtual double GetCarrierWaveLength()
        {
            return 0;
        }

        protected virtual double GetReflectiveIndex()
        {
            return 0;
        }

        protected override void InitViews()
        {
            temperature.AfterTextChanged += Temperature_AfterTextChanged;
            pressure.AfterTextChanged += Pressure_AfterTextChanged;
            refractionCheck.CheckedChange += RefractionCheck_CheckedChange;
        }

        private void Pressure_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            CalcPpm();
        }

        private void Temperature_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            CalcPpm();
        }

        /// <summary>
        /// Returns early when either text is empty, whitespace or NaN, leaving ppmValue and the
        /// label at their last values, so clearing one field keeps the previous readout.
        /// </summary>
        private void CalcPpm()
        {
            if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(temperature.TemperatureText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(pressure.PressureText)) return;
            ppmValue = PlateauService.opticalAlgorithService.CalcPpm(UnitMethods.PascalToMillibar(ValueParseMethods.DoubleParse(pressure.PressureText)), ValueParseMethods.DoubleParse(temperature.TemperatureText), GetCarrierWaveLength(), GetReflectiveIndex());
            ppm.Text = ((int)ppmValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checking enables the field and overwrites any typed value with "0.142"; unchecking only
        /// disables it and leaves its text in place.
        /// </summary>
        private void RefractionCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                refractionValue.Enabled = e.IsChecked;
                if (e.IsChecked)
                {
                    refractionValue.RangeText = "0.142";
                }
            }
            catch (Exception exception)
            {
                Log.Logger<OpticalCorrectionActivity>(this).Error(exception.ToString());
            }
        }

        /// <summary>
        /// Refraction text is required only while its checkbox is checked; any missing value shows
        /// one shared alert and returns false so the caller stops.
        /// </summary>
        protected bool IsCorrectionParameterCompleted()
        {
            if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(temperature.TemperatureText)
                || BaseValidateMethods.IsNullWhiteSpaceOrNaN(pressure.PressureText)
                || (refractionCheck.Checked && BaseValidateMethods.IsNullWhiteSpaceOrNaN(refractionValue.RangeText)))
            {
                BasePopupMethods.AlertOK(this, Resource.String.misc_measure_parameter_no_value);
                return false;
            }
            return true;
        }
    }
}
