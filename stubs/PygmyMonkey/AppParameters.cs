// Stand-in for the build tool's app parameters: the bundle version is the one the build file
// (Stubs.csproj) sets.
using System.Reflection;

namespace PygmyMonkey.AdvancedBuilder
{
	public class AppParameters
	{
		public static AppParameters Get { get; } = new AppParameters();

		public string bundleVersion
		{
			get { return typeof(AppParameters).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion; }
		}
	}
}
