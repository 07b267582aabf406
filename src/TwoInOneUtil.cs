using System;
using System.Runtime.InteropServices;

/// <summary>
/// Tells whether a 2-in-1 Windows machine is used as a laptop or as a tablet.
/// </summary>
public static class TwoInOneUtil
{
	public enum TwoInOneMode
	{
		Laptop,
		Tablet,
	}

	// GetSystemMetrics indices: a tablet PC, and the slate mode state (0 in tablet mode).
	private const int SM_TABLETPC = 86;
	private const int SM_CONVERTIBLESLATEMODE = 0x2003;

	/// <summary>
	/// Null on anything that is not a Windows tablet PC, so on every other machine.
	/// </summary>
	public static TwoInOneMode? Mode
	{
		get
		{
			if (!OperatingSystem.IsWindows() || GetSystemMetrics(SM_TABLETPC) == 0)
			{
				return null;
			}
			return GetSystemMetrics(SM_CONVERTIBLESLATEMODE) == 0 ? TwoInOneMode.Tablet : TwoInOneMode.Laptop;
		}
	}

	[DllImport("user32.dll")]
	private static extern int GetSystemMetrics(int index);
}
