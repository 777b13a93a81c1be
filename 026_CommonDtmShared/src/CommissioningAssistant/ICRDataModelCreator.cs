/*
 * Lets an implementer expose its commissioning data model through a read-only property.
 */
namespace CommonDtmShared.CommissioningAssistant
{
    public interface ICRDataModelCreator
    {
        IComissioningDataModel CRDataModel { get; }
    }
}
