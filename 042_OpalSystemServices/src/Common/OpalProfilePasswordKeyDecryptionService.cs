using RENLAVO.SysDev.Architecture;
using CommonDtmServices.CyberSecurity;
using System.Reflection;

namespace OpalSystemServices.Common
{
    public class OpalProfilePasswordKeyDecryptionService : ProfilePasswordKeyDecryptionService
    {
        public OpalProfilePasswordKeyDecryptionService(IDeviceBrick serviceOwner)
            : base(serviceOwner)
        {
            DtmIdentifier = Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "") + "6F9D706E-2126-4696-9221-FE683D99599E";
        }
    }
}
