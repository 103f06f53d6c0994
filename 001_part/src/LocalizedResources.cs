using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class LocalizedResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal LocalizedResources()
	{
	}

	internal static CultureInfo GetResourceCulture()
	{
		return LocalizedResources.resourceCulture;
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(LocalizedResources.resourceManager, null))
		{
			LocalizedResources.resourceManager = new ResourceManager("v3Classes.Properties.Resources", typeof(LocalizedResources).Assembly);
		}
		return LocalizedResources.resourceManager;
	}

	internal static void SetResourceCulture(CultureInfo culture)
	{
		LocalizedResources.resourceCulture = culture;
	}
}
