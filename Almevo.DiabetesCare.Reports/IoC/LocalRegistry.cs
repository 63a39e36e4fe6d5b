using StructureMap.Configuration.DSL;

namespace Almevo.DiabetesCare.Reports.IoC
{
    /// <summary>
    /// Structure map local registry, responsible for configurating Structure
    /// map instance for our module.
    /// </summary>
    public class LocalRegistry : Registry
    {
        /// <summary>
        /// Configure IoC.
        /// </summary>
        public LocalRegistry()
        {
            For<IReportGenerator>().Singleton();
        }
    }
}
