// Stand-in for Prime31's Etcetera Android plug-in (device toasts; not on this machine): a toast is printed on standard output.
using System;

public static class EtceteraAndroid
{
	public static void showToast(string text, bool useShortDuration)
	{
		Console.WriteLine("toast: " + text);
	}
}
