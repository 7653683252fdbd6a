/*
 * Validates a component's license key against license data read from an embedded resource. It also
 * invokes event handlers one at a time, either through the owner's WPF dispatcher or directly.
 * Validation failures become an error message and a null result instead of an exception. Each
 * handler's exceptions are swallowed separately, so one failing subscriber does not stop the rest.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using Arction.Licensing;

namespace Licensing
{
	internal class LicenseHelper
	{
		internal const string AssemblyName = "Arction.WPF.SignalTools";

		private const string FromRegistryText = "(From local registry)";

		internal static bool IsLicensed(object component, string licenseKey, out string usedKey)
		{
			// Design-time status comes from LicenseManager.UsageMode, so designer use is validated
			// differently from run time.
			bool num = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
			string text;
			// The error text is discarded; only a non-null license counts as licensed.
			CustomLicense customLicense = LicenseHelper.ValidateLicense(component, component.GetType(), licenseKey, num, out usedKey, out text);
			return customLicense != null;
		}

		internal static CustomLicense ValidateLicense(object instance, Type type, string licenseKey, bool designTime, out string usedKey, out string errorMessage)
		{
			errorMessage = "";
			usedKey = licenseKey;
			CustomLicense customLicense = null;
			try
			{
				string text = licenseKey;
				// A key equal to the OB.B(81) value is validated as an empty key.
				bool num = text == OB.B(81);
				if (num)
				{
					text = "";
				}
				string name = OB.B(124);
				byte[] array;
				using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
				{
					using (BinaryReader binaryReader = new BinaryReader(stream))
					{
						// Reads the whole resource into memory. If the resource is absent, the
						// stream is null and constructing the reader throws. The catch then
						// records the message and the result stays null.
						array = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
					}
				}
				customLicense = LicenseChecker.Validate(type, new LicenseInstance(instance, text, designTime), array);
				// When the effective key is empty, usedKey reports the OB.B(81) value rather than
				// the empty string.
				bool num2 = text == null || text.Length == 0;
				if (num2)
				{
					usedKey = OB.B(81);
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}
			return customLicense;
		}

		/// <summary>
		/// A null handlers argument does nothing. With useDispatcher, Dispatcher.Invoke runs each
		/// handler synchronously on the owner's thread. Otherwise each handler runs on the calling
		/// thread through reflection. args must match each handler's parameter list; a mismatch
		/// throws and is silently swallowed.
		/// </summary>
		internal static void InvokeDelegates(DependencyObject owner, bool useDispatcher, Delegate handlers, params object[] args)
		{
			bool num = handlers != null;
			if (num)
			{
				Delegate[] invocationList = handlers.GetInvocationList();
				bool num2 = useDispatcher;
				if (num2)
				{
					Delegate[] array = invocationList;
					foreach (Delegate @delegate in array)
					{
						try
						{
							owner.Dispatcher.Invoke(@delegate, args);
						}
						catch
						{
						}
					}
				}
				else
				{
					Delegate[] array2 = invocationList;
					foreach (Delegate delegate2 in array2)
					{
						try
						{
							delegate2.Method.Invoke(delegate2.Target, args);
						}
						catch
						{
						}
					}
				}
			}
		}
	}
}
