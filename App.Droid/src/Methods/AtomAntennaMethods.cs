/*
 * Converts antenna choices from the settings screen into an Antenna object and keeps its dependent
 * lists and rows in step. SelectedAntennaTypeHandler refills the model list when the type changes.
 * SelectAntennaModelHandler then refills the measure-to list, toggles the offset and measure rows,
 * and returns the external model it looked up. ConfigureAntennaModel takes that model, the
 * internal one and the typed texts, validates them and writes the antenna, showing an alert on
 * each failure. The type and model choices are compared with localized resource strings, so
 * matching depends on the current resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Definition;
using Utils.Pcl.Methods;
using Trimble.Licensing;

namespace App.Droid.Methods
{
	public static class AtomAntennaMethods
	{
		/// <summary>
		/// The receiver model is not read, and the id comes back unchanged.
		/// </summary>
		public static int TransformAntennaId(string receiverModel, int antennaId)
		{
			return antennaId;
		}

		/// <summary>
		/// Each raw measure method is mapped to its display name through the MeasureToList table. A
		/// null array gives an empty list instead of throwing.
		/// </summary>
		public static List<string> GetMeasureMethodShowNames(Resources resources, string[] measureMethods)
		{
			if (measureMethods == null) {
				return new List<string> ();
			}
			return measureMethods.Select (t => AtomTypeParseMethods.GetShowName (AntennaModelConst.MeasureToList, resources, t)).ToList ();
		}

		/// <summary>
		/// Matches by exact Name equality only. A null model counts as absent, but a null item list
		/// would throw.
		/// </summary>
		public static bool IsAntennaModelExist(AntennaModel antennaModel, List<string> AntennaModelItems)
		{
			if (antennaModel == null) {
				return false;
			}
			foreach (var item in AntennaModelItems) {
				if (item == antennaModel.Name) {
					return true;
				}
			}
			return false;
		}

		public static string GetMesureMethod(List<string> MeasureToItems, string SelectedMeasureToItem, List<string> measureMethods)
		{
			// An index of int.MaxValue is treated as not found and gives an empty string.
			var index = BaseCollectionMethods.GetConstIndex (MeasureToItems, SelectedMeasureToItem);
			if (index != int.MaxValue) {
				// The raw list is read one position past the display index, so display item 0 maps
				// to measureMethods[1]. The raw list must be at least one longer than the display
				// list.
				return measureMethods [index + 1];
			} else {
				return string.Empty;
			}
		}

		/// <summary>
		/// Internal type returns the internal model and external type returns the external one. A
		/// user-defined external antenna, or any unrecognized type, returns null because it has no
		/// catalogue model.
		/// </summary>
		public static AntennaModel GetAntennaModel(Resources resources, string SelectedAntennaTypeItem, string SelectedAntennaModelItem, AntennaModel antennaInfoInternal, AntennaModel antennaInfoExternal)
		{
			if (SelectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_Internal)) {
				return antennaInfoInternal;
			} else if (SelectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_External)) {
				if (SelectedAntennaModelItem == resources.GetString (Resource.String.Antenna_AntennaModel_Defined)) {
					return null;
				} else {
					return antennaInfoExternal;
				}
			} else {
				return null;
			}
		}

		public static bool IsDefinedAntenna(Resources resources, string SelectedAntennaTypeItem, string SelectedAntennaModelItem)
		{
			return SelectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_External) && SelectedAntennaModelItem == resources.GetString (Resource.String.Antenna_AntennaModel_Defined);
		}

		/// <summary>
		/// Returns false, after showing an alert or a range check's own feedback, when offsets or
		/// height are invalid. A false result can still leave the model, offsets or measure fields
		/// already written, because only the height is set last. Example: with a defined external
		/// antenna and offset texts "0.1" and "0.2", HasModel becomes false with HOffset 0.1 and
		/// VOffset 0.2.
		/// </summary>
		public static bool ConfigureAntennaModel(Antenna antenna, 
			Android.Content.Context context,
			string SelectedAntennaTypeItem,
			string SelectedAntennaModelItem,
			string SelectedMeasureToItem,
			List<string> MeasureToItems,
			string hOffsetDistanceText,
			string vOffsetDistanceText,
			string antennaHeightText,
			AntennaModel antennaInfoInternal,
			AntennaModel antennaInfoExternal,
			List<string> measureMethods)
		{
			// Offsets are checked before anything is written, so blank or NaN offset text leaves
			// the antenna untouched.
			if (IsDefinedAntenna (context.Resources, SelectedAntennaTypeItem, SelectedAntennaModelItem)) {
				if (BaseValidateMethods.IsNullWhiteSpaceOrNaN (hOffsetDistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN (vOffsetDistanceText)) {					
					BasePopupMethods.AlertOK (context, Resource.String.Error_HVOffset);
					return false;
				}
			}
			antenna.AntennaModel = GetAntennaModel (context.Resources, SelectedAntennaTypeItem, SelectedAntennaModelItem, antennaInfoInternal, antennaInfoExternal);

			// No type selected means no model and zero offsets. IsInternal and MeasureTo keep
			// their previous values.
			if (string.IsNullOrWhiteSpace (SelectedAntennaTypeItem)) {
				antenna.HasModel = false;
				antenna.HOffset = 0;
				antenna.VOffset = 0;
			} else {
				antenna.IsInternal = SelectedAntennaTypeItem == context.Resources.GetString (Resource.String.Antenna_Type_Internal);

				if (IsDefinedAntenna (context.Resources, SelectedAntennaTypeItem, SelectedAntennaModelItem)) {
					antenna.HasModel = false;
					antenna.HOffset = ValueParseMethods.DoubleParse (hOffsetDistanceText);
					antenna.VOffset = ValueParseMethods.DoubleParse (vOffsetDistanceText);
				} else {
					antenna.HasModel = true;
					// MeasureTo stores the real name behind the display item, while
					// MeasureMethodOriginal stores the raw entry from measureMethods.
					antenna.MeasureTo = AtomTypeParseMethods.GetRealName (AntennaModelConst.MeasureToList, context.Resources, SelectedMeasureToItem);
					antenna.MeasureMethodOriginal = GetMesureMethod (MeasureToItems, SelectedMeasureToItem, measureMethods);
				}
			}

			// Configure antenna height
			var antennaHeight = ValueParseMethods.DoubleParse (antennaHeightText);
			if (double.IsNaN (antennaHeight)) {
				BasePopupMethods.AlertOK (context, Resource.String.Error_AntennaHeight);
				return false;
			}
			// The height range check is skipped when no type is selected. Defined antennas are
			// checked against the horizontal offset just parsed, and catalogue antennas against
			// the chosen model and measure point.
			if (!string.IsNullOrWhiteSpace (SelectedAntennaTypeItem)) {
				if (IsDefinedAntenna (context.Resources, SelectedAntennaTypeItem, SelectedAntennaModelItem)) {
					if (!AtomValidateMethods.IsAntennaHeightInRange (context, context.Resources, antenna.HOffset, antennaHeight)) {
						return false;
					}
				} else {
					if (!AtomValidateMethods.IsAntennaHeightInRange (context, context.Resources, antenna.IsInternal ? antennaInfoInternal : antennaInfoExternal, SelectedMeasureToItem, antennaHeight)) {
						return false;
					}
				}				
			}
			// Only a height that passed every check is stored.
			antenna.AntennaHeight = antennaHeight;

			return true;
		}

		public static void SelectedAntennaTypeHandler(
			Resources resources,
			List<string> AntennaModelItems,
			ArrayAdapter<string> antennaModelAdapter,
			string selectedAntennaTypeItem,
			AntennaModel antennaInfoInternal,
			PositionInstrumentType instrumentType,
			InstrumentProperty instrumentProperties)
		{			
			// The model list and its adapter are always emptied first, so an unrecognized type
			// leaves the list empty.
			BaseCollectionMethods.CollectionViewClear<string> (AntennaModelItems, antennaModelAdapter);

			if (selectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_Internal)) {
				if (antennaInfoInternal != null) {
					BaseCollectionMethods.CollectionViewAdd<string> (AntennaModelItems, antennaModelAdapter, antennaInfoInternal.Name);
				}
			} else if (selectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_External)) {
				// External models are offered only for SP-series instruments whose model is MB2,
				// SP20 or TDC150. These three names are the ones GetExternalAntennaIdByModel can
				// map to ids.
				if (instrumentType == PositionInstrumentType.SPSeries) {					
					if (instrumentProperties.Model == AppBaseConst.MB2 || instrumentProperties.Model == AppBaseConst.SP20 || instrumentProperties.Model == AppBaseConst.TDC150) {
						BaseCollectionMethods.CollectionViewAdd<string> (AntennaModelItems, antennaModelAdapter, AntennaModelConst.ASH111661);
						BaseCollectionMethods.CollectionViewAdd<string> (AntennaModelItems, antennaModelAdapter, AntennaModelConst.SPGARover);
						BaseCollectionMethods.CollectionViewAdd<string> (AntennaModelItems, antennaModelAdapter, AntennaModelConst.Zephyr3Rover);
					}
				}
			}				
		}

		/// <summary>
		/// Returns a fresh empty AntennaModel unless an external model was looked up, so callers
		/// never receive null from here. The measure-to row is shown for catalogue models and
		/// hidden for a defined antenna, whose offset rows are shown instead.
		/// </summary>
		public static AntennaModel SelectAntennaModelHandler(
			Resources resources,
			string selectedAntennaModelItem,
			string selectedAntennaTypeItem,
			AntennaModel antennaInfoInternal,		
			List<string> MeasureToItems,
			ArrayAdapter<string> measureToAdapter,
			PositionInstrumentType instrumentType,
			InstrumentProperty instrumentProperties,
			TableRow measureToRow,
			TableRow hOffsetRow,
			TableRow vOffsetRow)
		{
			AntennaModel antennaInfoExternal = new AntennaModel ();

			if (selectedAntennaModelItem == resources.GetString (Resource.String.Antenna_AntennaModel_Defined)) {
				measureToRow.Visibility = Android.Views.ViewStates.Gone;
				hOffsetRow.Visibility = Android.Views.ViewStates.Visible;
				vOffsetRow.Visibility = Android.Views.ViewStates.Visible;
			} else {
				measureToRow.Visibility = Android.Views.ViewStates.Visible;
				hOffsetRow.Visibility = Android.Views.ViewStates.Gone;
				vOffsetRow.Visibility = Android.Views.ViewStates.Gone;
			}

			var availableMeasureToItems = new List<string> ();
			if (selectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_Internal)) {
				// For the internal type, antennaInfoInternal must not be null.
				availableMeasureToItems = GetMeasureMethodShowNames (resources, antennaInfoInternal.MeasureMethod);
			} else if (selectedAntennaTypeItem == resources.GetString (Resource.String.Antenna_Type_External)) {
				if (instrumentType == PositionInstrumentType.SPSeries) {
					if (instrumentProperties.Model == AppBaseConst.MB2 || instrumentProperties.Model == AppBaseConst.SP20 || instrumentProperties.Model == AppBaseConst.TDC150) {
						// The lookup's Result is read directly, so this waits for the lookup to
						// finish. An unmapped model name passes id 0.
						antennaInfoExternal = PlateauService.antennaService.FindAntennaInfoById (GetExternalAntennaIdByModel (selectedAntennaModelItem)).Result.antenna.AntennaModel;
						availableMeasureToItems = GetMeasureMethodShowNames (resources, antennaInfoExternal.MeasureMethod);
					}
				}
			}
				
			// The list is cleared and refilled, so it never mixes entries from a previous
			// selection.
			BaseCollectionMethods.CollectionViewClear<string> (MeasureToItems, measureToAdapter);
			BaseCollectionMethods.CollectionViewAddRange<string> (MeasureToItems, measureToAdapter, availableMeasureToItems);

			return antennaInfoExternal;
		}
			
		/// <summary>
		/// Unknown or null names map to 0.
		/// </summary>
		public static int GetExternalAntennaIdByModel(string model)
		{
			if (model == AntennaModelConst.ASH111661) {
				return AntennaModelConst.ASH111661_Code;
			} else if (model == AntennaModelConst.SPGARover) {
				return AntennaModelConst.SPGARover_Code;
			} else if (model == AntennaModelConst.Zephyr3Rover) {
				return AntennaModelConst.Zephyr3Rover_Code;
			}
			return 0;
		}

		/// <summary>
		/// A null antenna gives 0. Otherwise AntennaModel must be set: internal antennas use its
		/// TypeCode and external ones map its Name.
		/// </summary>
		public static int GetAntennaId(Antenna antenna)
		{
			if (antenna == null) {
				return 0;
			}
			if (antenna.IsInternal) {
				return antenna.AntennaModel.TypeCode;
			} else {
				return GetExternalAntennaIdByModel (antenna.AntennaModel.Name);
			}
		}

		/// <summary>
		/// Both values are read straight from the stored antenna, whatever the instrument type.
		/// </summary>
		public static void GetAntennaHeightAndMesureTo(AntennaPoco antennaPoco, PositionInstrumentType instrumentType, out double antennaHeight, out string measureTo)
		{
			antennaHeight = antennaPoco.antenna.AntennaHeight;
			measureTo = antennaPoco.antenna.MeasureMethodOriginal;
		}
	}
}
