/*
 * Declares shared enums for screen layout, splash screen choice and input kind.
 */
using System;

public enum LayoutType { PHONE, TABLET }
public enum SplashScreens { RENRINEX, RENRINEX_MERIDIAN, PELLARA_RENRINEX_MERIDIAN, CHINESE, TAIWANESE, SE_ASIA }
public enum UserInteractionType { TOUCH, MOUSE, CONSOLE }


/// <summary>
/// Matches the Win32 window-procedure callback signature.
/// </summary>
public delegate IntPtr WndProcDelegate( IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam );
