/*
 * Holds static settings: language and resolution lists, banner method and position, orientation, a
 * loaded flag and quality entries keyed by RAM. Nothing here assigns them, so each stays null or
 * default until set.
 */
namespace DraviRa
{
internal static class CyvoDex{
	public static string[] availableLanguages;
	public static string[] resolutions;
	public static string bannerMethod;
	public static banPos bannerPosition;
	public static string orientation;
	public static bool _loaded;

	public struct CustomQualitySetting{
		public int ram;
		public int qualityLevel;
		public int masterTextureLimit;
	}
	public static CustomQualitySetting[] customQualitySettings;

	public struct banPos{
		public string x,y;
	}
}
}
