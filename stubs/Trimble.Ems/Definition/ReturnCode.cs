// Stand-in of the vendor SDK: result codes of Trimble.Ems.Definition.
namespace Trimble.Ems.Definition
{
    public enum ReturnCode
    {
        OK = 0,
        Success = OK,
        JobCreated = 1,
        JobSaved = 2,
        ServiceSuccessCreate = 3,
        ServiceSuccessUpdate = 4,
        InternalError = 100,
        ExceptionOccured,
        ParamError,
        ServiceInvalidInput,
        MANAGER_NOT_READY,
        RECEIVER_BUSY,
        FileNameAlreadyUsed,
        XmlOperationFailed,
        DownloadGeoidModelFileFailure,
        TrimbleAppMgrParameterFormatError,
        TrimbleImExLoadFileFormatError,
        TrimbleImExLoadFileNotFound,
        FailedStartBaseNotInFixedMode,
        FailedStartBaseWithMaskAngleZero,
        FailedStartBaseWithRecordingOff,
        FailedStartRoverBaseAlreadyConnected,
        NotFound,
        AlreadyExists,
        NoServer
    }

    public static class ReturnCodeExt
    {
        /// <summary>Codes below 100 tell of success.</summary>
        public static bool IsSuccess(this ReturnCode code)
        {
            return (int)code < 100;
        }
    }

    public enum ErrorCode
    {
        OK = 0
    }
}
