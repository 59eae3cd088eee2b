// Stand-in for the interface IAppServer of Borland's MIDAS type library (midas.dll), as importing
// that type library would give it: the calls a Delphi TClientDataSet makes on its application server.
using System;
using System.Runtime.InteropServices;

namespace Midas
{
    [GuidAttribute("1AEFCC20-7A24-11D2-98B0-C69BEB4B5B6D")]
    [ComVisibleAttribute(true)]
    public interface IAppServer
    {
        Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData);
        Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData);
        Object AS_DataRequest(string ProviderName, Object Data);
        Object AS_GetProviderNames();
        Object AS_GetParams(string ProviderName, ref Object OwnerData);
        Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData);
    }
}
