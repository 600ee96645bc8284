/*
 * Contract for putting a custom header onto a System.Net WebRequest.
 */
using System.Net;

namespace Scales.Disk.Sdk.CommonServices
{
	internal interface ICommonService
	{
		void SetCustomHeader(WebRequest request);
	}
}
