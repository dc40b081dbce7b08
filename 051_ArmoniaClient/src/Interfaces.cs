/*
 * Declares a factory that creates service hosts and a host contract that exposes the Armonia WCF
 * service and can be opened.
 */
using System.Net.NetworkInformation;
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.Common;

namespace ArmoniaClient
{	
	public interface IHostProvider
	{
		IServiceHost CreateHost();
	}

	public interface IServiceHost
	{
		IArmoniaWCFService WcfService { get; }
		void Open();
	}
  
}
