// Small working replacement for the "Permission Please" Android plug-in: the device's permission dialog answers what Answer is set to.
using System;

namespace Plugins.Android.PermissionPlease
{
	public static class PermissionPlease
	{
		public enum AndroidPermission
		{
			READ_EXTERNAL_STORAGE
		}

		/// <summary>
		/// What the user answers in the permission dialog (set by a test or the start); refused by default.
		/// </summary>
		public static bool Answer = false;

		public static void GrantPermission(AndroidPermission permission, Action<bool> requestCallback, bool enableLogging)
		{
			requestCallback(Answer);
		}
	}
}
