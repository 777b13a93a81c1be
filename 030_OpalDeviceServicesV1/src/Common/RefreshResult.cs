/*
 * Lists refresh outcomes as fixed integer codes, zero marking success.
 */
namespace OpalDeviceServicesV1.Common
{
    /// <summary>
    /// 刷新结果
    /// </summary>
    public enum RefreshResult
    {
        Success = 0,
        TimeOut = 1,
        NeedReConnect = 2,
    }
}
