using NahimicSettingsControlLib;

namespace ZaldeNix {
	/// <summary>
	/// The one settings engine object that the program and its controls share.
	/// </summary>
	public static class NahimicSettingsControl {
		public static readonly NahimicSettingsClass s_NahimicSettings = new NahimicSettingsClass();
	}
}
