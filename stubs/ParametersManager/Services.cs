// Stand-in for the parameters manager's services: the kinds of request the ParametersManagerServices service takes.
namespace ParametersManager.Services
{
    /// <summary>
    /// The first argument of a ParametersManagerServices request, with each name the parts send. The parts that send
    /// the signature flag commands ("UpdateSignatureFlag", "GetSignatureFlag") name that kind of request in several ways.
    /// </summary>
    public enum PMServicesType
    {
        DoSomethingElse,
        DTM_MODE_AVAILABLE = DoSomethingElse,
        EXTRA_DATA_PARAMETERSMANAGER = DoSomethingElse,
        UPDATE_ATTIBUTE_VALUE = DoSomethingElse,
        UpdateLastModifiedCounter = DoSomethingElse,
        GetService,
        DISPLAY_MODE,
        DisplayUpdateConfirmation,
        DisplayedToRaw,
        RawToDisplayed,
        GetDisplayModeValueFromRawValue,
        IndicatedAttributeCollection,
        PM_GET_ATTRIBUTE_DISPLAY_VALUE,
        Persist,
        SetValue,
        TypeOfDatasetChange,
        UpdateRawValue,
        ValidateTypeOfDataSetChange,
        ApplyActionRequest,
        CancelActionRequest,
        GetListOfModifiedParametersInfo
    }
}
