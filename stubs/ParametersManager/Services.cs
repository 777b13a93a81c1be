// Stand-in for the parameters manager's services: the kinds of request the ParametersManagerServices service takes.
namespace ParametersManager.Services
{
    /// <summary>The first argument of a ParametersManagerServices request, with each name the parts send.</summary>
    public enum PMServicesType
    {
        DoSomethingElse,
        GetService,
        DTM_MODE_AVAILABLE,
        DISPLAY_MODE,
        DisplayUpdateConfirmation,
        DisplayedToRaw,
        RawToDisplayed,
        EXTRA_DATA_PARAMETERSMANAGER,
        GetDisplayModeValueFromRawValue,
        IndicatedAttributeCollection,
        PM_GET_ATTRIBUTE_DISPLAY_VALUE,
        Persist,
        SetValue,
        TypeOfDatasetChange,
        UPDATE_ATTIBUTE_VALUE,
        UpdateLastModifiedCounter,
        UpdateRawValue,
        ValidateTypeOfDataSetChange
    }
}
