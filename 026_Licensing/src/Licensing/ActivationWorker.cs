/*
 * Runs the licensing operation selected by an ActivationTarget code and returns its outcome packed
 * into a single int. ExecuteLicenseAction picks a branch by target, drives a RegistryActivator
 * through loading, checking, deactivation or saving, and releases it before returning;
 * SaveActivation, GetActivationStateResult and ValidateLocalActivation supply the sub-results it
 * packs. The CheckLicense overloads and GetLicenseStatus unpack that int into an ActivationMode
 * and an ActivationStatus, then repack them in other layouts. Numeric constants, masks and shifts
 * come from BlobReader.ReadInt32 at fixed offsets, and user-visible text comes from StringTable. A
 * worker thread, started on demand, runs queued delegates until it has been idle long enough.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Licensing
{
	internal static partial class ActivationWorker
	{
		private static ThreadStart workerStart;
		/// <summary>
		/// Null while no worker is running; EnsureWorkerThread sets it and ProcessQueue resets it
		/// to null on exit.
		/// </summary>
		private static Thread workerThread = null;
		private static object syncRoot = new object();
		/// <summary>
		/// Delegates waiting to be run by ProcessQueue on the worker thread.
		/// </summary>
		private static Queue<Delegate> pendingActions = new Queue<Delegate>();

		/// <summary>
		/// Starts a worker thread when none exists, doing the null check and the creation while
		/// holding syncRoot.
		/// </summary>
		private static void EnsureWorkerThread()
		{
			lock (ActivationWorker.syncRoot)
			{
				if (ActivationWorker.workerThread == null)
				{
					if (ActivationWorker.workerStart == null)
					{
						ActivationWorker.workerStart = new ThreadStart(ActivationWorker.ProcessQueue);
					}
					ActivationWorker.workerThread = new Thread(ActivationWorker.workerStart);
					// The background flag and apartment state come from the blob and are set
					// before Start, because a thread's apartment state cannot be changed once it
					// is running.
					ActivationWorker.workerThread.IsBackground = BlobReader.ReadInt32(4) != 0;
					ActivationWorker.workerThread.SetApartmentState((ApartmentState)BlobReader.ReadInt32(8));
					ActivationWorker.workerThread.Start();
				}
			}
		}

		internal static void CheckLicense(ActivationTarget target, string argument, out int packedResult)
		{
			// The out parameter gets a blob default first, then is overwritten with status masked
			// into one field and mode shifted left into another.
			packedResult = BlobReader.ReadInt32(44);
			ActivationMode mode;
			ActivationStatus status;
			ActivationWorker.CheckLicense(target, argument, out mode, out status);
			packedResult = (int)status & BlobReader.ReadInt32(48) | (int)mode << BlobReader.ReadInt32(52);
		}

		internal static void CheckLicense(ActivationTarget target, string argument, out ActivationMode mode, out ActivationStatus status)
		{
			// Both outputs are preset to blob defaults and then replaced by the fields unpacked
			// from ExecuteLicenseAction's result.
			mode = (ActivationMode)BlobReader.ReadInt32(56);
			status = (ActivationStatus)BlobReader.ReadInt32(60);
			int packed;
			packed = ActivationWorker.ExecuteLicenseAction(target, argument);
			// Mode is the masked low part of the packed value; status is the packed value shifted
			// right and then masked.
			int modeValue = packed & BlobReader.ReadInt32(68);
			int statusValue = packed >> BlobReader.ReadInt32(72) & BlobReader.ReadInt32(76);
			mode = (ActivationMode)modeValue;
			status = (ActivationStatus)statusValue;
		}

		/// <summary>
		/// Runs CheckLicense for a target fixed by the blob with a null argument. It repacks with
		/// status shifted left and mode masked, the opposite placement from CheckLicense(out int).
		/// </summary>
		internal static int GetLicenseStatus()
		{
			ActivationMode mode = (ActivationMode)BlobReader.ReadInt32(80);
			ActivationStatus status = (ActivationStatus)BlobReader.ReadInt32(84);
			ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(88), null, out mode, out status);
			return (int)status << BlobReader.ReadInt32(92) | (int)mode & BlobReader.ReadInt32(96);
		}

		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// When the requested assembly's name contains StringTable entry 1, the handler unhooks
			// itself so the message box appears once. It returns null in every case, so this
			// handler never supplies an assembly.
			if (args.Name.Contains(StringTable.GetString(1)))
			{
				AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ActivationWorker.OnAssemblyResolve);
				MessageBox.Show(StringTable.GetString(48), StringTable.GetString(123), (MessageBoxButtons)BlobReader.ReadInt32(100), (MessageBoxIcon)BlobReader.ReadInt32(104));
			}
			return null;
		}

		internal static int ExecuteLicenseAction(ActivationTarget target, string argument)
		{
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ActivationWorker.OnAssemblyResolve);
			AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(ActivationWorker.OnAssemblyResolve);
			int result;
			// Each branch compares target with a different blob value. A target that matches none
			// of them gets the blob value at 308.
			if ((int)target == BlobReader.ReadInt32(108))
			{
				RegistryActivator activator = RegistryActivator.TryCreateInstance();
				// Code and detail start from blob defaults and are replaced only on the failure
				// paths below.
				int code = BlobReader.ReadInt32(112);
				int detail = BlobReader.ReadInt32(116);
				if (activator != null)
				{
					// An activator that is not activated, or for which IsLicensed returns true,
					// goes straight to Deactivate. Otherwise its Status decides whether the
					// activation state is examined first.
					if (!activator.IsActivated || activator.IsLicensed())
					{
						if (!activator.Deactivate())
						{
							code = BlobReader.ReadInt32(120);
						}
					}
					else
					{
						ErrorKey activatorStatus = activator.Status;
						if (activatorStatus == 0 || (int)activatorStatus == BlobReader.ReadInt32(124))
						{
							// ApplyDisplayName is paired with the ClearDisplayName after the inner
							// checks, which every outcome of this block reaches.
							activator.ApplyDisplayName();
							ActivationStatus stateResult = ActivationWorker.GetActivationStateResult(activator);
							if (stateResult == 0)
							{
								if (activator.CheckActivation2())
								{
									detail = BlobReader.ReadInt32(128);
									if (!activator.Deactivate())
									{
										code = BlobReader.ReadInt32(132);
									}
								}
								else
								{
									// An empty result from ResolveLicense skips deactivation and
									// records blob-defined detail and code instead.
									string text = activator.ResolveLicense();
									if (!string.IsNullOrEmpty(text))
									{
										if (!activator.Deactivate())
										{
											code = BlobReader.ReadInt32(136);
										}
									}
									else
									{
										detail = BlobReader.ReadInt32(140);
										code = BlobReader.ReadInt32(144);
									}
								}
							}
							else
							{
								// A nonzero state result is reported as the detail value.
								detail = (int)stateResult;
								code = BlobReader.ReadInt32(148);
							}
							activator.ClearDisplayName();
						}
						else if (!activator.Deactivate())
						{
							code = BlobReader.ReadInt32(152);
						}
					}
				}
				else
				{
					code = BlobReader.ReadInt32(156);
				}
				// Detail is shifted and masked into the upper field and code is masked into the
				// lower one. Both are packed before the activator is released.
				int packed = detail << BlobReader.ReadInt32(160) & BlobReader.ReadInt32(164);
				packed |= (code & BlobReader.ReadInt32(168));
				// TryCreateInstance can return null, as the branch above shows, so the release is
				// guarded.
				if (activator != null)
				{
					activator.ReleaseResources();
				}
				result = packed;
			}
			else if ((int)target == BlobReader.ReadInt32(172))
			{
				// TryLoad failure, IsExpired2, IsLicensed2 and IsActivated each map to a fixed
				// blob code, tested in that order. Only the remaining case runs
				// ValidateLocalActivation.
				RegistryActivator localActivator = new RegistryActivator();
				int localCode = BlobReader.ReadInt32(176);
				if (localActivator.TryLoad())
				{
					if (localActivator.IsExpired2)
					{
						localCode = BlobReader.ReadInt32(180);
					}
					else if (localActivator.IsLicensed2)
					{
						localCode = BlobReader.ReadInt32(184);
					}
					else if (localActivator.IsActivated)
					{
						localCode = BlobReader.ReadInt32(188);
					}
					else
					{
						localCode = ActivationWorker.ValidateLocalActivation(localActivator, argument);
					}
				}
				else
				{
					localCode = BlobReader.ReadInt32(192);
				}
				// Only the code is packed here, shifted and masked, with no separate detail field.
				int localResult = localCode << BlobReader.ReadInt32(196) & BlobReader.ReadInt32(200);
				if (localActivator != null)
				{
					localActivator.ReleaseResources();
				}
				result = localResult;
			}
			else if ((int)target == BlobReader.ReadInt32(204))
			{
				RegistryActivator exportActivator = RegistryActivator.TryCreateInstance();
				int exportCode = BlobReader.ReadInt32(208);
				int exportDetail = BlobReader.ReadInt32(212);
				if (exportActivator != null)
				{
					// If the license text is not empty, it is written to the file named by
					// argument even when Deactivate fails; that failure changes only exportDetail.
					string licenseText = exportActivator.ReadLicense();
					if (!string.IsNullOrEmpty(licenseText))
					{
						if (!exportActivator.Deactivate())
						{
							exportDetail = BlobReader.ReadInt32(216);
						}
						// File.WriteAllText creates or overwrites the file, and throws if argument
						// is null or not a usable path.
						File.WriteAllText(argument, licenseText);
					}
					else
					{
						exportCode = BlobReader.ReadInt32(220);
					}
				}
				else
				{
					exportCode = BlobReader.ReadInt32(224);
				}
				// Code is shifted and detail is masked, the opposite field placement from the
				// first branch.
				int exportResult = exportCode << BlobReader.ReadInt32(228) & BlobReader.ReadInt32(232);
				exportResult |= (exportDetail & BlobReader.ReadInt32(236));
				if (exportActivator != null)
				{
					exportActivator.ReleaseResources();
				}
				result = exportResult;
			}
			else if ((int)target == BlobReader.ReadInt32(240))
			{
				RegistryActivator requestActivator = new RegistryActivator();
				// Argument is used as the license content. When IsEnabled2 is false and IsEnabled4
				// is true, the activator is released and a fixed code is returned without saving.
				requestActivator.Content = argument;
				if (!requestActivator.IsEnabled2 && requestActivator.IsEnabled4)
				{
					requestActivator.ReleaseResources();
					result = BlobReader.ReadInt32(244);
				}
				else
				{
					int requestResult = ActivationWorker.SaveActivation(requestActivator);
					if (requestActivator != null)
					{
						requestActivator.ReleaseResources();
					}
					result = requestResult;
				}
			}
			else if ((int)target == BlobReader.ReadInt32(248))
			{
				// The embedded license is used only when TryCreateInstance yields null; an
				// existing instance returns the blob code at 252.
				RegistryActivator embeddedActivator = RegistryActivator.TryCreateInstance();
				if (embeddedActivator != null)
				{
					embeddedActivator.ReleaseResources();
					result = BlobReader.ReadInt32(252);
				}
				else
				{
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					string embeddedLicense = string.Empty;
					// The resource name is the assembly's simple name plus StringTable entry 221.
					// If no such resource exists, the stream is null and the StreamReader
					// constructor throws.
					using (Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(executingAssembly.GetName().Name + StringTable.GetString(221)))
					{
						using (StreamReader streamReader = new StreamReader(manifestResourceStream))
						{
							embeddedLicense = streamReader.ReadToEnd();
						}
					}
					int embeddedResult = BlobReader.ReadInt32(256);
					// An empty resource keeps the blob default result and skips saving.
					if (!string.IsNullOrEmpty(embeddedLicense))
					{
						if (embeddedActivator != null)
						{
							embeddedActivator.ReleaseResources();
						}
						embeddedActivator = new RegistryActivator();
						embeddedActivator.Content = embeddedLicense;
						embeddedResult = ActivationWorker.SaveActivation(embeddedActivator);
					}
					// Zero from SaveActivation is treated as success, and a fresh instance is
					// created so its ServerAddress can be used for the login.
					if (embeddedResult == 0)
					{
						embeddedActivator = RegistryActivator.TryCreateInstance();
						if (embeddedActivator != null)
						{
							ActivationWorker.LoginToPersonalLicenseKey(embeddedActivator.ServerAddress, BlobReader.ReadInt32(260) != 0);
						}
					}
					if (embeddedActivator != null)
					{
						embeddedActivator.ReleaseResources();
					}
					result = embeddedResult;
				}
			}
			else if ((int)target == BlobReader.ReadInt32(264))
			{
				// One StringTable message is chosen by the load, activation, IsLicensed2 and
				// Status checks and written to argument. The same fixed code is returned whichever
				// message was chosen.
				StringBuilder stringBuilder = new StringBuilder();
				RegistryActivator reportActivator = RegistryActivator.TryCreateInstance();
				string reportPath = argument;
				if (reportActivator != null)
				{
					if (reportActivator.CheckLoaded())
					{
						if (reportActivator.IsActivated)
						{
							if (reportActivator.IsLicensed2)
							{
								if ((int)reportActivator.Status == BlobReader.ReadInt32(268))
								{
									stringBuilder.Append(StringTable.GetString(276));
								}
								else
								{
									stringBuilder.Append(StringTable.GetString(299));
								}
							}
							else
							{
								stringBuilder.Append(StringTable.GetString(318));
							}
						}
						else
						{
							stringBuilder.Append(StringTable.GetString(359));
						}
					}
					else
					{
						stringBuilder.Append(StringTable.GetString(386));
					}
					reportActivator.ReleaseResources();
				}
				else
				{
					stringBuilder.Append(StringTable.GetString(417));
				}
				File.WriteAllText(reportPath, stringBuilder.ToString());
				result = BlobReader.ReadInt32(272);
			}
			else if ((int)target == BlobReader.ReadInt32(276))
			{
				// Writes a generated timestamp through WriteRegistryValue with argument as the
				// third parameter; separate blob codes report success and failure.
				if (TimestampCodec.WriteRegistryValue("", TimestampCodec.GenerateTimestamp(), argument))
				{
					result = BlobReader.ReadInt32(280);
				}
				else
				{
					result = BlobReader.ReadInt32(284);
				}
			}
			else if ((int)target == BlobReader.ReadInt32(288))
			{
				string path = argument;
				// An empty argument removes the entries named by StringTable entry 420. Otherwise
				// the RSA-encrypted argument is written under that same name.
				if (string.IsNullOrEmpty(path))
				{
					if (TimestampCodec.RemoveRegistryEntries(StringTable.GetString(420)))
					{
						result = BlobReader.ReadInt32(292);
					}
					else
					{
						result = BlobReader.ReadInt32(296);
					}
				}
				else if (TimestampCodec.WriteRegistryValue("", TimestampCodec.RsaEncryptText(argument), StringTable.GetString(420)))
				{
					result = BlobReader.ReadInt32(300);
				}
				else
				{
					result = BlobReader.ReadInt32(304);
				}
			}
			else
			{
				result = BlobReader.ReadInt32(308);
			}
			return result;
		}

		/// <summary>
		/// Runs checks in a fixed order, and the first one that fails returns its own code: not
		/// loaded; not licensed and not in test mode; activated with IsLicensed2 and a given State;
		/// activated without IsLicensed2. Only after these does it log in when UsesServer is set
		/// and attempt TrySave.
		/// </summary>
		private static int SaveActivation(RegistryActivator activator)
		{
			if (!activator.CheckLoaded())
			{
				return BlobReader.ReadInt32(312);
			}
			if (!activator.IsLicensed())
			{
				if (!activator.IsTestMode)
				{
					return BlobReader.ReadInt32(316);
				}
			}
			if (activator.IsActivated)
			{
				if (activator.IsLicensed2)
				{
					if ((int)activator.State == BlobReader.ReadInt32(320))
					{
						return BlobReader.ReadInt32(324);
					}
				}
				else
				{
					return BlobReader.ReadInt32(328);
				}
			}
			if (activator.UsesServer)
			{
				ActivationWorker.LoginToPersonalLicenseKey(activator.ServerAddress, BlobReader.ReadInt32(332) != 0);
			}
			if (activator.TrySave())
			{
				return BlobReader.ReadInt32(336);
			}
			return BlobReader.ReadInt32(340);
		}

		/// <summary>
		/// None keeps the blob default, Active and Pending get their own values, and any other
		/// state gets the value at 356. Callers treat a zero result as permission to continue.
		/// </summary>
		private static ActivationStatus GetActivationStateResult(RegistryActivator activator)
		{
			ActivationStatus result = (ActivationStatus)BlobReader.ReadInt32(344);
			RegistryActivator.ActivationState activationState = activator.GetActivationState();
			switch (activationState)
			{
			case RegistryActivator.ActivationState.Active:
				result = (ActivationStatus)BlobReader.ReadInt32(348);
				break;
			case RegistryActivator.ActivationState.Pending:
				result = (ActivationStatus)BlobReader.ReadInt32(352);
				break;
			case RegistryActivator.ActivationState.None:
				break;
			default:
				result = (ActivationStatus)BlobReader.ReadInt32(356);
				break;
			}
			return result;
		}

		private static int ValidateLocalActivation(RegistryActivator activator, string path)
		{
			activator.ApplyDisplayName();
			ActivationStatus result = ActivationWorker.GetActivationStateResult(activator);
			// A nonzero state result is returned at once, with the display name cleared first.
			if (result != 0)
			{
				activator.ClearDisplayName();
				return (int)result;
			}
			ErrorKey state = activator.State;
			if (state == 0 || (int)state == BlobReader.ReadInt32(360))
			{
				if (!activator.IsActivated)
				{
					// When the activator is neither activated nor IsEnabled2, the display name is
					// reapplied before ResolveLicense. That call's result is discarded and a fixed
					// code is returned.
					if (!activator.IsEnabled2)
					{
						activator.ClearDisplayName();
						activator.ApplyDisplayName();
						activator.ResolveLicense();
						return BlobReader.ReadInt32(364);
					}
				}
			}
			else if (activator.CheckActivation2())
			{
				result = (ActivationStatus)BlobReader.ReadInt32(368);
			}
			else if (((int)state & BlobReader.ReadInt32(372)) != 0)
			{
				string message = "";
				Exception exception = activator.GetError((ErrorKey)BlobReader.ReadInt32(376));
				if (exception is WebException)
				{
					result = (ActivationStatus)BlobReader.ReadInt32(380);
				}
				else
				{
					message = exception.Message.ToLower();
					if (message.StartsWith(StringTable.GetString(493)))
					{
						result = (ActivationStatus)BlobReader.ReadInt32(384);
					}
					else
					{
						result = (ActivationStatus)BlobReader.ReadInt32(388);
					}
				}
			}
			else
			{
				result = (ActivationStatus)BlobReader.ReadInt32(392);
			}
			activator.ClearDisplayName();
			return (int)result;
		}

		private static void ProcessQueue()
		{
			// The loop ends once idleTime reaches the blob limit. Running an action resets
			// idleTime, each sleep adds to it, and a nonempty queue seen under the lock resets it
			// again.
			int idleTime = BlobReader.ReadInt32(396);
			while (idleTime < BlobReader.ReadInt32(432))
			{
				while (ActivationWorker.pendingActions.Count > BlobReader.ReadInt32(408))
				{
					Delegate action = ActivationWorker.pendingActions.Dequeue();
					// Each delegate receives an argument array whose length comes from the blob.
					// DynamicInvoke wraps any exception the delegate throws in a
					// TargetInvocationException, which nothing here catches.
					action.DynamicInvoke(new object[BlobReader.ReadInt32(400)]);
					idleTime = BlobReader.ReadInt32(404);
				}
				Thread.Sleep(BlobReader.ReadInt32(412));
				idleTime += BlobReader.ReadInt32(416);
				lock (ActivationWorker.pendingActions)
				{
					if (ActivationWorker.pendingActions.Count > BlobReader.ReadInt32(424))
					{
						idleTime = BlobReader.ReadInt32(428);
					}
				}
			}
			// Clearing the field lets the next EnsureWorkerThread call start a new thread.
			ActivationWorker.workerThread = null;
		}
	}
}
