/*
 * Typed access to images and byte arrays in the assembly's embedded resource set; each getter
 * looks up one named entry through a shared ResourceManager and casts it to the expected type.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class Resources2 {
	// Fields
	private static CultureInfo resourceCulture;
	/// <summary>
	/// Created on the first GetResourceManager call and reused afterwards; RegionPickerGame also
	/// uses it to back its content manager.
	/// </summary>
	private static ResourceManager resourceManager;

	// Methods
	internal Resources2() {
	}

	internal static ResourceManager GetResourceManager() {
		if (resourceManager == null) {
			resourceManager = new ResourceManager("v3Config.Resource1", typeof(Resources2).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetResourceCulture() {
		return resourceCulture;
	}

	/// <summary>
	/// Null, the initial value, makes lookups use the current UI culture.
	/// </summary>
	internal static void SetResourceCulture(CultureInfo culture) {
		resourceCulture = culture;
	}

	internal static Bitmap GetClipboardTextImage() {
		// GetObject returns null for an absent key, so a getter then yields null instead of
		// throwing.
		return (Bitmap) GetResourceManager().GetObject("clipboard_text", resourceCulture);
	}

	internal static Bitmap GetCrossCircleImage() {
		return (Bitmap) GetResourceManager().GetObject("cross_circle", resourceCulture);
	}

	internal static Bitmap GetNavigation090Image() {
		return (Bitmap) GetResourceManager().GetObject("navigation_090", resourceCulture);
	}

	internal static Bitmap GetNavigation270Image() {
		return (Bitmap) GetResourceManager().GetObject("navigation_270", resourceCulture);
	}

	internal static Bitmap GetPlusCircleImage() {
		return (Bitmap) GetResourceManager().GetObject("plus_circle", resourceCulture);
	}

	internal static byte[] GetStarLargeNumbers() {
		return (byte[]) GetResourceManager().GetObject("Star4000LargeCompressedNumbersA", resourceCulture);
	}

	internal static byte[] GetStar4000Data() {
		return (byte[]) GetResourceManager().GetObject("Star4000P", resourceCulture);
	}

	internal static Bitmap GetSunnyImage() {
		return (Bitmap) GetResourceManager().GetObject("Sunny", resourceCulture);
	}

	internal static Bitmap GetTickImage() {
		return (Bitmap) GetResourceManager().GetObject("tick", resourceCulture);
	}
}
