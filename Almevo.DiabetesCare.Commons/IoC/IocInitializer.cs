/*
 * Configures the StructureMap container once per process: six repository interfaces get explicit
 * implementations, and every other type is found by scanning the program's own assemblies. It must
 * run before code that resolves from ObjectFactory, such as the lock renew loop.
 */
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Repositories;
using Almevo.DiabetesCare.Commons.Repositories.Embeded;
using Almevo.DiabetesCare.Commons.Services;
using StructureMap;

namespace Almevo.DiabetesCare.Commons.IoC
{
	public static class IocInitializer
	{
		private static bool _initialized;
		private static readonly object _sync = new object();
		
		/// <summary>
		/// Uses double-checked locking. The outer test skips the lock once setup is done, and the
		/// inner test stops two racing threads from both configuring. The flag is set only after
		/// ConfigureIoc succeeds, so a failed attempt can be retried.
		/// </summary>
		public static void Initialize()
		{
			if(!_initialized)
			{
				lock(_sync)
				{
					if(!_initialized)
					{
						ConfigureIoc();
						_initialized = true;
					}
				}
			}
		}

		private static void ConfigureIoc()
		{
			ObjectFactory.Initialize(x =>
										 {
											x.For<IPatientRepository>().Use<StandardPatientRepository>();
											x.For<ICommentsRepository>().Use<StandardCommentsRepository>();
											x.For<IReadingsRepository>().Use<StandardReadingsRepository>();
											x.For<INormRepository>().Use<StandardNormRepository>();
											x.For<IPatientIntervalsRepository>().Use<StandardPatientIntervalsRepository>();
											x.For<ISettingsRepository>().Use<StandardSettingsRepository>();

											// Scans assemblies in the application base directory
											// whose full name starts with the program's prefix.
											// Each interface IName is mapped to class Name by
											// default convention, and any Registry classes found
											// are applied.
											x.Scan(e =>
														{
															e.AssembliesFromApplicationBaseDirectory(
																assembly => assembly.FullName.StartsWith("Almevo.DiabetesCare"));
															e.WithDefaultConventions();
															e.LookForRegistries();
														});
										 });
		}
	}
}
