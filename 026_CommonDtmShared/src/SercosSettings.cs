namespace CommonDtmShared
{
    /// <summary>
    /// Sercos parmatetr
    /// </summary>
    public class SercosSettings
    {
        /// <summary>
        /// Sercos S3 phase value parameter name
        /// </summary>
        public const string CommunicationPhase = "S3PH";
    }
}
