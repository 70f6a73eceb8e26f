using System.Linq;
using System.Reflection;

namespace RalbeVex.Private
{
    public class RalbeVexSettings
    {
        /// <summary>When the build was made: the assembly's BuildTime metadata, written by the build.</summary>
        public static string GetBuildTime()
        {
            return typeof(RalbeVexSettings).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "BuildTime").Value;
        }
    }
}
