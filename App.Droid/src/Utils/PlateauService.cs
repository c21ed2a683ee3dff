/*
 * Shared service instances are kept as public static fields that any code reads directly, with no
 * lookup step. AppBaseMethods.IsGridScale, for example, compares a coordinate system's name with
 * coordSysService.CustomizedSystem, so that field must hold an instance before the check runs.
 */
using Services.Pcl.Interface;

namespace App.Droid.Utils
{
    /// <summary>
    /// Static slots for the shared services. Nothing here assigns them, so they must be set before
    /// any use; otherwise they are null.
    /// </summary>
    public class PlateauService
    {
        public static IJobService jobService;
        public static ISystemSettingService systemSettingService;
        /// <summary>
        /// IsGridScale reads CustomizedSystem from this field after its null check on the argument,
        /// so a non-null coordinate system with this field still null throws there.
        /// </summary>
        public static ICoordSysService coordSysService;
        public static IAtomSurveyService surveyService;
        public static IStakeoutService stakeoutService;
        public static IDataService dataService;
        public static IPositioningService positionService;
        public static IImportExportService importExportService;
        public static ICalculationService calculateService;
        public static IAtomCogoService cogoService;
        public static IUnitService unitService;
        public static IInstrumentService instrumentService;
        public static IReceiverService receiverService;
        public static ITotalStationService totalStationService;
        public static IAntennaService antennaService;
        public static ICommunicateService communicateService;
        public static IUpdateService updateService;
        public static IAgreementService agreementService;
        public static IUtilService utilService;
        public static IRoadService roadService;
        public static ITargetService targetService;
        public static IOpticalAlgorithmService opticalAlgorithService;
        public static IDataEnvironmentService dataEnvironmentService;
        public static IHistoryService historyService;
        public static IDistanceMockService distanceMockService;
        /// <summary>
        /// A plain bool, so it starts as false rather than null like the service fields.
        /// </summary>
        public static bool isDebugDirect;
    }
}
