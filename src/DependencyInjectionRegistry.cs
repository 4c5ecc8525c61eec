/*
 * Sets up the StructureMap container: a file-backed credential store plus singleton registrations
 * for the model, HTTP client factory, cloud client, service provider and both provider
 * controllers.
 */
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Provider;
using Google.Apis.Util.Store;
using StructureMap;

namespace TELTATRO.CloudKit
{
	public class DependencyInjectionRegistry : StructureMap.Registry {
		public DependencyInjectionRegistry() {
			// Uses fixed names when no shared application exists, so the store path can still be
			// built.
			string registryRoot = Application.Shared != null ? Application.Shared.RegistryRoot : "MadCloudClient";
			string company = Application.Shared != null ? Application.Shared.Company : "Northwind Authoring";
			var userCredentialsStore = new FileDataStore($@"{company}\{registryRoot}\MadCloud.Store", false);

			For<IDataStore>().Use(userCredentialsStore);
			For<MadCloudModel>().Use<MadCloudModel>().Singleton();
			For<IHttpClientFactory>().Use<HttpClientFactory>().Singleton();
			For<IMadCloudClient>().Use<MadCloudClient>().Singleton();
			For<IMadCloudServiceProvider>().Use<MadCloudServiceProvider>().Singleton();
			For<IMadCloudProvider>().Use<MadCloudGuiController>().Singleton();
			// The GUI controller remains the default provider; the console one resolves only by
			// the name Console.
			For<IMadCloudProvider>().Add<MadCloudConsoleController>().Singleton().Named("Console");
		}
	}
}
