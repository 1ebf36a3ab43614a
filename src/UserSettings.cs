/*
 * Keeps the sign-in token and user email in Xamarin.Essentials SecureStorage, except on the iOS
 * simulator, where plain Preferences are used instead. Each accessor blocks the calling thread
 * until the async storage call completes. The migration copies values from Preferences into secure
 * storage and then deletes the Preferences entries.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace OBLAVIK.XamarinApp
{
	public static class UserSettings
	{
		const string TokenKey = "token";
		public static string Token
		{
			get
			{
				if (IsIosSimulator ())
					return Preferences.Get (UserSettings.TokenKey, string.Empty);
				else
					return SecureStorage.GetAsync (UserSettings.TokenKey).GetAwaiter().GetResult();
			}
			set
			{
				// Null is stored as an empty string, so clearing a value writes "" instead of
				// removing the key.
				if (string.IsNullOrEmpty (value))
					value = string.Empty;
				
				if (IsIosSimulator ()) {
					Preferences.Set (UserSettings.TokenKey, value);
				} else {
					SecureStorage.SetAsync (UserSettings.TokenKey, value).GetAwaiter ().GetResult ();
				}
			}
		}

		const string UserEmailKey = "userEmail";
		public static string UserEmail
		{
			get
			{
				if (IsIosSimulator ())
					return Preferences.Get (UserSettings.UserEmailKey, string.Empty);
				else
					return SecureStorage.GetAsync (UserSettings.UserEmailKey).GetAwaiter ().GetResult ();
			}
			set
			{
				if (string.IsNullOrEmpty (value))
					value = string.Empty;

				if (IsIosSimulator ()) {
					Preferences.Set (UserSettings.UserEmailKey, value);
				} else {
					SecureStorage.SetAsync (UserSettings.UserEmailKey, value).GetAwaiter ().GetResult ();
				}
			}
		}

		public static void MigrateDataToSecureStorage ()
		{
			if (IsIosSimulator ())
				return;
			
			var storageJwt = SecureStorage.GetAsync (UserSettings.TokenKey).GetAwaiter ().GetResult ();
			
			// Migration happens only while the secure token is empty. On a fresh install both
			// copied values are empty strings.
			if (string.IsNullOrEmpty (storageJwt)) {
				var jwt = Preferences.Get (UserSettings.TokenKey, string.Empty);
				var userEmail = Preferences.Get (UserSettings.UserEmailKey, string.Empty);

				SecureStorage.SetAsync (UserSettings.TokenKey, jwt).GetAwaiter ().GetResult ();
				SecureStorage.SetAsync (UserSettings.UserEmailKey, userEmail).GetAwaiter ().GetResult ();

				// The Preferences copies are removed only after both secure writes have finished.
				Preferences.Remove (UserSettings.TokenKey);
				Preferences.Remove (UserSettings.UserEmailKey);
			}
		}

		static bool IsIosSimulator ()
		{
			// The result is true only for a virtual device on iOS, not for Android emulators.
			return DeviceInfo.DeviceType.Equals (DeviceType.Virtual) && DeviceInfo.Platform.Equals (DevicePlatform.iOS);
		}
	}
}
