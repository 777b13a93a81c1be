namespace CommonDtmShared.CommissioningAssistant
{
    /// <summary>
    /// The data model of the commissioning assistant, as an ICRDataModelCreator hands it out.
    /// </summary>
    public interface IComissioningDataModel
    {
    }
}
