/*
 * Shows the installed license from RegistryActivator as at most one grid row, and offers buttons
 * to add, import, activate, deactivate, detach, refresh validity and copy keys, activation codes
 * or machine ids. The constructor first computes _internetLoginResult, then builds the controls
 * and sets the button states; the first Load event fills the grid through Refresh, which also
 * rebuilds _features for the feature message. Most actions go through
 * ActivationWorker.CheckLicense with a target value, report ActivationMode through ShowErrorResult
 * and ActivationStatus through ShowStatusResult, and then rebuild the grid.
 * dataGridViewLicense_SelectionChanged reads the selected row's cells to enable buttons, so it
 * depends on Refresh filling those cells from LicenseInfo.ToValueArray in column order. The key
 * handlers track the _ctrl and _shift flags and open FormLicenseServiceUrl when both are set.
 */
#pragma warning disable 1591

using Licensing;

namespace Arction.Licensing
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents a Form Dialog that is used to manage licensing of Lightning Chart&reg; Ultimate.
	/// </summary>
	public partial class FormLicenseManager : Form
	{
		#region Fields
		/// <summary>
		/// Names of the Feature members that Refresh found enabled. The list is cleared and
		/// refilled on every Refresh, and buttonEvaluationMenu_Click shows it one name per line.
		/// </summary>
		private List<string> _features = new List<string>();
		/// <summary>
		/// Set in FormLicenseManager_KeyDown and cleared in FormlicenseManager_KeyUp for one key
		/// code read from BlobReader. Together with _shift it decides when FormLicenseServiceUrl
		/// opens.
		/// </summary>
		private bool _ctrl;
		/// <summary>
		/// Null when no override applies. When it has a value, Refresh shows this state instead of
		/// its own computed status and replaces the evaluation day count with a fixed value. Only
		/// SetInternetLoginResult writes it.
		/// </summary>
		private LicenseStatus.LicenseState? _internetLoginResult;
		/// <summary>
		/// Works like _ctrl, for a second key code.
		/// </summary>
		private bool _shift;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public FormLicenseManager()
		{
			// Set internet login result.
			this.SetInternetLoginResult();

			// SetInternetLoginResult above touches only a field, so it can run before the controls
			// exist. Every later step needs InitializeComponent to have created them, including
			// the SelectionChanged call, which sets the no-selection button states while the grid
			// is still empty.
			this.InitializeComponent();

			// Visual feedback for dev. users.
			this.panelDevModeFeedback.Visible = BlobReader.ReadInt32(4876) != 0;

			// Refresh buttons.
			dataGridViewLicense_SelectionChanged(this, EventArgs.Empty);

			// On load refresh.
			this.Load += this.FormLicenseManagerModified_Load;
		}

		// Sets internet login result.
		void SetInternetLoginResult()
		{
			// The result is cleared first, so when AddKey calls this again after installing a key,
			// an override left by the previous key does not carry over.
			this._internetLoginResult = null;

			// TryCreateInstance can return null. In that case the result stays null and Refresh
			// keeps its own status.
			RegistryActivator activation = RegistryActivator.TryCreateInstance();
			if (activation != null)
			{
				// ServerAddress is stored in a variable named licenseKeyString and passed as the
				// key to LoginToPersonalLicenseKey.
				string licenseKeyString = activation.ServerAddress;

				// An empty address sets a fixed state at once, without trying to log in.
				if (string.IsNullOrEmpty(licenseKeyString))
				{
					this._internetLoginResult = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2768);
				}
				else if (activation.IsTimeLimited || activation.IsEvaluation())
				{
					// Only time-limited or evaluation keys make the login call; any other key
					// leaves the result null. The second argument is a flag read from BlobReader.
					int loginResultInternetCode = ActivationWorker.LoginToPersonalLicenseKey(licenseKeyString, BlobReader.ReadInt32(2772) != 0);

					// A nonzero return code records a fixed state. A zero code leaves the field
					// null, so the grid shows the status that Refresh computes.
					if (loginResultInternetCode != 0)
					{
						this._internetLoginResult = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2776);
					}
				}
			}
		}

		// Refreshes list.
		void Refresh()
		{
			// Clear
			this.dataGridViewLicense.Rows.Clear();
			// This Refresh hides Control.Refresh, so every this.Refresh() call in this class
			// rebuilds the list. Rows and _features are cleared together; when no activator
			// instance exists both stay empty.
			_features.Clear();

			// A null instance skips everything below, leaving an empty grid and no features.
			RegistryActivator activation = RegistryActivator.TryCreateInstance();
			if (activation != null)
			{
				// Starts from a stored flag. It changes only for a non-floating key whose
				// IsEvaluation() is true.
				bool isEvaluation = BlobReader.ReadInt32(2788) != 0;
				DateTime now = DateTime.Now;
				// A floating key skips the status checks below, so its row carries this object's
				// default Status.
				LicenseStatus status = new LicenseStatus();

				// Check status.
				if (!activation.IsFloating)
				{
					// For an evaluation key, EvaluationDaysLeft is compared with a stored
					// threshold, giving 1 or 0. That bit is matched against a second stored value
					// to choose between two states.
					if (activation.IsEvaluation())
					{
						isEvaluation = BlobReader.ReadInt32(2792) != 0;

						bool evaluationCheck = (activation.EvaluationDaysLeft > BlobReader.ReadInt32(2796) ? 1 : 0) == BlobReader.ReadInt32(2800);
						if (evaluationCheck)
						{
							status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2804);
						}
						else
						{
							status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2808);
						}
					}
					else if (activation.IsDevelopmentMode)
					{
						// A development-mode key that is not IsLicensed2 gets one fixed state. A
						// licensed one has its state taken from activation.Status.
						if (!activation.IsLicensed2)
						{
							status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2812);
						}
						else
						{
							// A zero ErrorKey leaves the default status. Two specific codes each
							// map to their own state, and every other nonzero code maps to a
							// shared state.
							ErrorKey errorKey = activation.Status;
							if ((int)errorKey != 0)
							{
								if ((int)errorKey == BlobReader.ReadInt32(2816))
								{
									status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2820);
								}
								else if ((int)errorKey == BlobReader.ReadInt32(2824))
								{
									status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2828);
								}
								else
								{
									status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2832);
								}
							}
						}
					}
					else
					{
						// A key that is neither evaluation nor development mode gets a single
						// fixed state.
						status.Status = (LicenseStatus.LicenseState)BlobReader.ReadInt32(2836);
					}
				}

				// Collect the activated features.
				List<int> ret = new List<int>();
				// Only the member count of Feature is used here; the members themselves are looked
				// up by value below.
				string[] names = Enum.GetNames(typeof(Feature));
				// Start and step come from BlobReader, and the upper bound includes names.Length.
				// With the 17 members shown the bound is 17, which is the largest Feature value.
				for (int i = BlobReader.ReadInt32(2840); i <= names.Length; i += BlobReader.ReadInt32(2844))
				{
					// An evaluation key adds every index whether or not Verify accepts it.
					if (activation.Verify(i) || isEvaluation)
					{
						ret.Add(i);
						// Enum.GetName returns null for a number that is not a member, and that
						// null would be added to _features as is.
						_features.Add(Enum.GetName(typeof(Feature), i));
					}
				}

				// Updated information.
				if (ret.Count > BlobReader.ReadInt32(2848))
				{
					// The row is built only when the number of enabled features is above a stored
					// threshold; otherwise the grid stays empty.
					int evaluation = activation.EvaluationDaysLeft;
					DateTime subscription = activation.ExpiryDate;
					// The login override replaces both the day count and the status computed
					// above.
					if (this._internetLoginResult.HasValue)
					{
						evaluation = BlobReader.ReadInt32(2852);
						status.Status = this._internetLoginResult.Value;
					}
					// The LicenseInfo members are filled from differently named activator
					// properties: HasSupport comes from IsDevelopmentMode and IsAcademic from
					// IsHostEnabled. ToValueArray must return values in the grid's column order.
					LicenseInfo information = new LicenseInfo()
					{
						EvaluationDaysLeft = evaluation,
						HasSupport = activation.IsDevelopmentMode,
						IsAcademic = activation.IsHostEnabled,
						IsFloating = activation.IsFloating,
						IsEvaluation = isEvaluation,
						LicenseKey = activation.LicenseKey,
						Product = StringTable.GetString(6590),
						StatusAlf = status,
						SubscriptionEnds = subscription,
					};

					// Expired is set to one of two StringTable texts, 6629 or 6632; 6632 also sets
					// an ExpiredReason code. For example, a non-evaluation key whose ExpiryDate
					// was yesterday gets 6632 and the reason read at offset 2864.
					if (isEvaluation)
					{
						if (evaluation > BlobReader.ReadInt32(2856))
						{
							information.Expired = StringTable.GetString(6629);
						}
						else
						{
							information.Expired = StringTable.GetString(6632);
							information.ExpiredReason = BlobReader.ReadInt32(2860);
						}
					}
					else if (subscription < now)
					{
						information.Expired = StringTable.GetString(6632);
						information.ExpiredReason = BlobReader.ReadInt32(2864);
					}
					else
					{
						information.Expired = StringTable.GetString(6629);
					}

					// The time-limit check runs last and replaces the Expired text in either
					// direction. Its reason bit is ORed into any earlier reason instead of
					// replacing it.
					if (activation.IsTimeLimited)
					{
						if (activation.ExpiresAt < now)
						{
							information.Expired = StringTable.GetString(6632);
							information.ExpiredReason |= BlobReader.ReadInt32(2868);
						}
						else
						{
							information.Expired = StringTable.GetString(6629);
						}
					}

					// Add item.
					DataGridViewRow row = new DataGridViewRow();
					// CreateCells gives the row one cell per grid column, and SetValues then fills
					// them in column order. Without CreateCells the row has no cells to fill.
					row.CreateCells(this.dataGridViewLicense);
					row.SetValues(information.ToValueArray());
					this.dataGridViewLicense.Rows.Add(row);
					// The style is taken after Rows.Add, and the HostOSPlatformType cell gets the
					// colour.
					DataGridViewCellStyle style = row.Cells[this.HostOSPlatformType.Name].Style;
					style.Font = new Font(StringTable.GetString(4831), BlobReader.ReadSingle(2872), (FontStyle)BlobReader.ReadInt32(2876));
					// The test uses the same StringTable entry that the expiry logic wrote, so any
					// text other than 6632 turns green.
					if (information.Expired == StringTable.GetString(6632))
					{
						style.ForeColor = Color.Red;
					}
					else
					{
						style.ForeColor = Color.Green;
					}
				}
			}
		}

		#endregion

		#region Methods

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// DialogResult is set before Close, so the caller of ShowDialog receives this stored
			// value.
			this.DialogResult = (DialogResult)BlobReader.ReadInt32(2880);
			this.Close();
		}

		private void FormLicenseManagerModified_Load(object sender, EventArgs e)
		{
			// The handler removes itself, so the initial Refresh runs only on the first Load.
			this.Load -= this.FormLicenseManagerModified_Load;

			// Initial refresh.
			this.Refresh();
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			FormAddLicenseKey fma = new FormAddLicenseKey();
			// The key is used only when the dialog returns the stored result; any other result
			// leaves the list untouched.
			if (fma.ShowDialog() == (DialogResult)BlobReader.ReadInt32(2884))
			{
				// Check that license key is valid.
				RegistryActivator a = new RegistryActivator();
				a.LicenseKey = fma.LicenseKey;
				// A separate RegistryActivator tests the key with CheckLoaded. A key that fails is
				// dropped without a message, but the grid is still refreshed.
				if (a.CheckLoaded())
				{
					// Import.
					this.AddKey(fma.LicenseKey);
				}

				// Update list view.
				this.Refresh();
			}
		}

		private void buttonImport_Click(object sender, EventArgs e)
		{
			DialogResult result = this.openFileDialog.ShowDialog();
			// Any dialog result other than the stored one does nothing.
			if (result == (DialogResult)BlobReader.ReadInt32(2888))
			{
				string data = "";
				using (StreamReader sr = new StreamReader(this.openFileDialog.FileName))
				{
					// The whole file text becomes the key. Unlike buttonAdd_Click, there is no
					// CheckLoaded test here and no Refresh of its own; AddKey refreshes on the
					// paths that reach that step.
					data = sr.ReadToEnd();
				}

				// Import.
				this.AddKey(data);
			}
		}

		/// <summary>
		/// Checks the new key against the installed one before installing it. When an installed key
		/// exists (current differs from the value at 2908), the user is warned. Matching
		/// CreatedFileTime and the installed key's support flag choose the warning text. With
		/// support, the current registration is first processed with an empty key before the new
		/// key goes in.
		/// </summary>
		private void AddKey(string key)
		{
			// current starts at a stored value and keeps it when no installed instance exists. The
			// check below compares with the value at 2908, so this starting value decides whether
			// the warning branch can run for a first install.
			long current = BlobReader.ReadInt64(2892);
			ActivationMode mode;
			ActivationStatus activationStatus;
			bool hasSupport = (byte)BlobReader.ReadInt32(2900) != 0;
			StringBuilder sb = null;
			bool stopImportingChanges = (byte)BlobReader.ReadInt32(2904) != 0;

			// The installed key's support flag and CreatedFileTime are read before the activator
			// variable is reused for the new key.
			RegistryActivator a = RegistryActivator.TryCreateInstance();
			if (a != null)
			{
				hasSupport = a.IsDevelopmentMode;
				current = a.CreatedFileTime;
			}

			// Test this new key.
			a = new RegistryActivator();
			// From here on, a describes the new key. The IsFloating, IsLicensed2 and ServerAddress
			// checks further down refer to it.
			a.LicenseKey = key;
			if (current != BlobReader.ReadInt64(2908))
			{
				// Four messages are possible: matching or different CreatedFileTime, each with or
				// without support. Only the two cases with support set stopImportingChanges.
				if (a.CreatedFileTime == current)
				{
					if (hasSupport)
					{
						sb = new StringBuilder();
						sb.Append(StringTable.GetString(6635))
							.Append(Environment.NewLine)
							.Append(Environment.NewLine).Append(StringTable.GetString(6871))
							.Append(Environment.NewLine)
							.Append(Environment.NewLine).Append(StringTable.GetString(6976));

						stopImportingChanges = (byte)BlobReader.ReadInt32(2916) != 0;
					}
					else
					{
						sb = new StringBuilder();
						sb.Append(StringTable.GetString(6995))
							.Append(Environment.NewLine)
							.Append(Environment.NewLine).Append(StringTable.GetString(7104));
					}
				}
				else if (hasSupport)
				{
					sb = new StringBuilder();
					sb.Append(StringTable.GetString(7125))
						.Append(Environment.NewLine)
						.Append(Environment.NewLine).Append(StringTable.GetString(6871))
						.Append(Environment.NewLine)
						.Append(Environment.NewLine).Append(StringTable.GetString(6976));

					stopImportingChanges = (byte)BlobReader.ReadInt32(2920) != 0;
				}
				else
				{
					sb = new StringBuilder();
					sb.Append(StringTable.GetString(7327))
						.Append(Environment.NewLine)
						.Append(Environment.NewLine).Append(StringTable.GetString(7104));
				}
			}

			// Show message.
			if (sb != null)
			{
				// Any answer other than the stored result returns at once, before any CheckLicense
				// call, so nothing is changed.
				DialogResult result = MessageBox.Show(sb.ToString(), StringTable.GetString(7402), (MessageBoxButtons)BlobReader.ReadInt32(2924), (MessageBoxIcon)BlobReader.ReadInt32(2928));
				if (result != (DialogResult)BlobReader.ReadInt32(2932))
				{
					return;
				}

				// With support, CheckLicense first runs with an empty string. A nonzero status is
				// shown and the import stops before the new key is used.
				if (stopImportingChanges)
				{
					ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(2936), "", out mode, out activationStatus);
					if (activationStatus != 0)
					{
						ShowStatusResult(activationStatus);
						return;
					}

					this.Refresh();
				}
			}

			// The new key is installed through a different target. mode and activationStatus are
			// overwritten with the outcome of this call.
			ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(2940), key, out mode, out activationStatus);

			// Update license info.
			this.SetInternetLoginResult();

			// A zero mode continues with the key; any other mode is reported through
			// ShowErrorResult, and the grid is not refreshed.
			if (mode == 0)
			{
				if (!a.IsFloating)
				{
					// A licensed or evaluation key needs no extra step. An evaluation key also
					// logs in with its ServerAddress, and the grid is refreshed before returning.
					if (a.IsLicensed2 || a.IsEvaluation())
					{
						if (a.IsEvaluation())
						{
							ActivationWorker.LoginToPersonalLicenseKey(a.ServerAddress, BlobReader.ReadInt32(2944) != 0);
						}

						// Update items.
						this.Refresh();
						return;
					}

					// Path.GetTempFileName creates an empty file and returns its path. The path is
					// wrapped on both sides in StringTable entry 7453 and passed to CheckLicense.
					string file = Path.GetTempFileName();
					ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(2948), StringTable.GetString(7453) + file + StringTable.GetString(7453), out mode, out activationStatus);
					// ShowStatusResult shows a message for every status, including Success; only
					// Unknown stays silent.
					ShowStatusResult(activationStatus);
				}

				// Update items.
				this.Refresh();
			}
			else
			{
				ShowErrorResult(mode);
			}
		}

		private static void ShowErrorResult(ActivationMode result)
		{
			// The stored offset is subtracted so that the modes map to cases 0 to 7. For example,
			// a mode equal to offset plus 2 shows the 7677 message. A mode outside that range
			// falls to the default text 8613, which ShowStatusResult also uses.
			switch ((int)result - BlobReader.ReadInt32(2952))
			{
				case 7:
					MessageBox.Show(StringTable.GetString(7456), StringTable.GetString(7650), (MessageBoxButtons)BlobReader.ReadInt32(2956), (MessageBoxIcon)BlobReader.ReadInt32(2960));
					break;
				case 2:
					MessageBox.Show(StringTable.GetString(7677), StringTable.GetString(7841), (MessageBoxButtons)BlobReader.ReadInt32(2964), (MessageBoxIcon)BlobReader.ReadInt32(2968));
					break;
				case 1:
					// Case 1 joins two StringTable texts with a blank line between them.
					MessageBox.Show(StringTable.GetString(7880) + Environment.NewLine + Environment.NewLine + StringTable.GetString(8003), StringTable.GetString(8090), (MessageBoxButtons)BlobReader.ReadInt32(2972), (MessageBoxIcon)BlobReader.ReadInt32(2976));
					break;
				case 4:
					MessageBox.Show(StringTable.GetString(8127), StringTable.GetString(8198), (MessageBoxButtons)BlobReader.ReadInt32(2980), (MessageBoxIcon)BlobReader.ReadInt32(2984));
					break;
				case 3:
					MessageBox.Show(StringTable.GetString(8219), StringTable.GetString(8294), (MessageBoxButtons)BlobReader.ReadInt32(2988), (MessageBoxIcon)BlobReader.ReadInt32(2992));
					break;
				case 6:
					MessageBox.Show(StringTable.GetString(8337), StringTable.GetString(8396), (MessageBoxButtons)BlobReader.ReadInt32(2996), (MessageBoxIcon)BlobReader.ReadInt32(3000));
					break;
				case 5:
					MessageBox.Show(StringTable.GetString(8425), StringTable.GetString(8486), (MessageBoxButtons)BlobReader.ReadInt32(3004), (MessageBoxIcon)BlobReader.ReadInt32(3008));
					break;
				case 0:
					MessageBox.Show(StringTable.GetString(8525), StringTable.GetString(8582), (MessageBoxButtons)BlobReader.ReadInt32(3012), (MessageBoxIcon)BlobReader.ReadInt32(3016));
					break;
				default:
					MessageBox.Show(StringTable.GetString(8613), StringTable.GetString(8740), (MessageBoxButtons)BlobReader.ReadInt32(3020), (MessageBoxIcon)BlobReader.ReadInt32(3024));
					break;
			}
		}

		private void buttonInternetDetach_Click(object sender, EventArgs e)
		{
			ActivationMode mode;
			ActivationStatus result;
			// The key argument is null here. The status is always shown, but the grid is rebuilt
			// only on status 0.
			ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(3028), null, out mode, out result);
			ShowStatusResult(result);

			if (result == 0)
			{
				this.Refresh();
			}
		}

		private static void ShowStatusResult(ActivationStatus result)
		{
			// All messages share this caption except NotLicensed, which has its own.
			string caption = StringTable.GetString(8767);
			switch (result)
			{
				case ActivationStatus.Success:
					MessageBox.Show(StringTable.GetString(8802), caption, (MessageBoxButtons)BlobReader.ReadInt32(3032), (MessageBoxIcon)BlobReader.ReadInt32(3036));
					break;
				case ActivationStatus.ConnectionFailed:
					MessageBox.Show(StringTable.GetString(8839) + Environment.NewLine + Environment.NewLine + StringTable.GetString(8912) + Environment.NewLine + Environment.NewLine + StringTable.GetString(9068), caption, (MessageBoxButtons)BlobReader.ReadInt32(3072), (MessageBoxIcon)BlobReader.ReadInt32(3076));
					break;
				case ActivationStatus.InvalidKey:
					MessageBox.Show(StringTable.GetString(9165), caption, (MessageBoxButtons)BlobReader.ReadInt32(3080), (MessageBoxIcon)BlobReader.ReadInt32(3084));
					break;
				case ActivationStatus.KeyNotFound:
					MessageBox.Show(StringTable.GetString(9329), caption, (MessageBoxButtons)BlobReader.ReadInt32(3088), (MessageBoxIcon)BlobReader.ReadInt32(3092));
					break;
				// ServerError and ResponseError share one message built from two texts.
				case ActivationStatus.ServerError:
				case ActivationStatus.ResponseError:
					MessageBox.Show(StringTable.GetString(8839) + Environment.NewLine + Environment.NewLine + StringTable.GetString(9442), caption, (MessageBoxButtons)BlobReader.ReadInt32(3096), (MessageBoxIcon)BlobReader.ReadInt32(3100));
					break;
				case ActivationStatus.ActivationLimitReached:
					MessageBox.Show(StringTable.GetString(9582), caption, (MessageBoxButtons)BlobReader.ReadInt32(3104), (MessageBoxIcon)BlobReader.ReadInt32(3108));
					break;
				case ActivationStatus.NotLicensed:
					MessageBox.Show(StringTable.GetString(9699), StringTable.GetString(9812), (MessageBoxButtons)BlobReader.ReadInt32(3112), (MessageBoxIcon)BlobReader.ReadInt32(3116));
					break;
				// Expired and Outdated reuse texts 8127 and 8219, which ShowErrorResult shows for
				// its cases 4 and 3.
				case ActivationStatus.Expired:
					MessageBox.Show(StringTable.GetString(8127), caption, (MessageBoxButtons)BlobReader.ReadInt32(3120), (MessageBoxIcon)BlobReader.ReadInt32(3124));
					break;
				case ActivationStatus.Outdated:
					MessageBox.Show(StringTable.GetString(8219), caption, (MessageBoxButtons)BlobReader.ReadInt32(3128), (MessageBoxIcon)BlobReader.ReadInt32(3132));
					break;
				case ActivationStatus.VersionTooNew:
					MessageBox.Show(StringTable.GetString(9863), caption, (MessageBoxButtons)BlobReader.ReadInt32(3136), (MessageBoxIcon)BlobReader.ReadInt32(3140));
					break;
				// Unknown shows no message at all.
				case ActivationStatus.Unknown:
					break;
				default:
					MessageBox.Show(StringTable.GetString(8613), caption, (MessageBoxButtons)BlobReader.ReadInt32(3144), (MessageBoxIcon)BlobReader.ReadInt32(3148));
					break;
			}
		}

		private void buttonCopyLicenseKey_Click(object sender, EventArgs e)
		{
			if (dataGridViewLicense.SelectedRows.Count > BlobReader.ReadInt32(3152))
			{
				// The status cell holds the LicenseStatus object that Refresh put there and is
				// read back with as. Only a status of 0 lets the key string be copied.
				LicenseStatus status = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3156)].Cells[this.LicenseKeyStatusAlf.Name].Value as LicenseStatus;
				if (status.Status == 0)
				{
					string key = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3160)].Cells[this.LicenseKeyString.Name].Value as string;
					CopyToClipboard(key);
				}
			}
		}

		private void buttonEvaluationMenu_Click(object sender, EventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			// An empty _features list gives an empty message body.
			foreach (string feature in _features)
			{
				sb.AppendLine(feature);
			}

			MessageBox.Show(sb.ToString(), StringTable.GetString(9966), (MessageBoxButtons)BlobReader.ReadInt32(3164), (MessageBoxIcon)BlobReader.ReadInt32(3168));
		}

		private void dataGridViewLicense_SelectionChanged(object sender, EventArgs e)
		{
			// With a selected row, the stored base states are applied first. The cell checks below
			// then override them in order, so a later check wins over an earlier one.
			if (dataGridViewLicense.SelectedRows.Count > BlobReader.ReadInt32(3172))
			{
				buttonCopyLicenseKey.Enabled = BlobReader.ReadInt32(3176) != 0;
				buttonInternetDetach.Enabled = BlobReader.ReadInt32(3180) != 0;
				buttonRefreshLicenseValidity.Enabled = BlobReader.ReadInt32(3184) != 0;
				buttonEvaluationMenu.Enabled = BlobReader.ReadInt32(3188) != 0;
				buttonCopyActivationLink.Enabled = BlobReader.ReadInt32(3192) != 0;

				object value = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3196)].Cells[this.IsEvaluation.Name].Value;
				if (value != null)
				{
					// Both buttons come from the same IsEvaluation bool, each compared with its
					// own stored value.
					buttonActivateDeactivate.Enabled = ((bool)value ? 1 : 0) == BlobReader.ReadInt32(3200);
					buttonInternetDetach.Enabled = ((bool)value ? 1 : 0) == BlobReader.ReadInt32(3204);
				}
				else
				{
					buttonActivateDeactivate.Enabled = BlobReader.ReadInt32(3208) != 0;
				}

				LicenseStatus status = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3212)].Cells[this.LicenseKeyStatusAlf.Name].Value as LicenseStatus;
				// A missing status, or one of three stored states, disables four buttons, whatever
				// the earlier steps set.
				if (status == null || (int)status.Status == BlobReader.ReadInt32(3216) || (int)status.Status == BlobReader.ReadInt32(3220) || (int)status.Status == BlobReader.ReadInt32(3224))
				{
					buttonInternetDetach.Enabled = BlobReader.ReadInt32(3228) != 0;
					buttonCopyLicenseKey.Enabled = BlobReader.ReadInt32(3232) != 0;
					buttonCopyActivationLink.Enabled = BlobReader.ReadInt32(3236) != 0;
					buttonActivateDeactivate.Enabled = BlobReader.ReadInt32(3240) != 0;
				}

				value = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3244)].Cells[this.HostOSPlatformType.Name].Value;
				// This is the same 6629 text that Refresh writes to Expired for an unexpired key.
				// A match hides the activation panel and skips the code switch.
				if (value as string == StringTable.GetString(6629))
				{
					panelGrayBorderInside.Visible = BlobReader.ReadInt32(3248) != 0;
					return;
				}

				// The hidden ActivationCode cell is unboxed as an int below. A null value leaves
				// the panel as it was and returns.
				value = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3252)].Cells[this.ActivationCode.Name].Value;
				if (value == null)
				{
					return;
				}

				panelGrayBorderInside.Visible = BlobReader.ReadInt32(3256) != 0;
				// The stored offset is subtracted and cases 0 to 3 choose the label text. Any
				// other value hides the panel that the line above had just shown.
				switch ((int)value - BlobReader.ReadInt32(3260))
				{
					case 0:
						labelActivationLink.Text = StringTable.GetString(9999);
						break;
					case 1:
						labelActivationLink.Text = StringTable.GetString(10167);
						break;
					case 2:
						labelActivationLink.Text = StringTable.GetString(10325);
						break;
					case 3:
						labelActivationLink.Text = StringTable.GetString(10529);
						break;
					default:
						panelGrayBorderInside.Visible = BlobReader.ReadInt32(3264) != 0;
						break;
				}
			}
			else
			{
				// With no selected row, all six buttons and the panel take stored states. This is
				// also the path the constructor takes, while the grid is empty.
				buttonCopyLicenseKey.Enabled = BlobReader.ReadInt32(3268) != 0;
				buttonInternetDetach.Enabled = BlobReader.ReadInt32(3272) != 0;
				buttonRefreshLicenseValidity.Enabled = BlobReader.ReadInt32(3276) != 0;
				buttonEvaluationMenu.Enabled = BlobReader.ReadInt32(3280) != 0;
				buttonCopyActivationLink.Enabled = BlobReader.ReadInt32(3284) != 0;
				buttonActivateDeactivate.Enabled = BlobReader.ReadInt32(3288) != 0;
				panelGrayBorderInside.Visible = BlobReader.ReadInt32(3292) != 0;
			}
		}

		private void buttonCheckLicenseValidityAndRefresh_Click(object sender, EventArgs e)
		{
			StringBuilder sb = new StringBuilder();
			// A selected row must exist, and its IsEvaluation cell must hold a bool; the button's
			// enabled state is set in dataGridViewLicense_SelectionChanged.
			LicenseStatus status = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3296)].Cells[this.LicenseKeyStatusAlf.Name].Value as LicenseStatus;
			bool isEvaluation = (bool)dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3300)].Cells[this.IsEvaluation.Name].Value;
			// An evaluation key, or one of four stored states, gets a short prompt. Any other key
			// gets a longer prompt with text 6871 appended.
			if (isEvaluation || (int)status.Status == BlobReader.ReadInt32(3304) || (int)status.Status == BlobReader.ReadInt32(3308) || (int)status.Status == BlobReader.ReadInt32(3312) || (int)status.Status == BlobReader.ReadInt32(3316))
			{
				sb.Append(StringTable.GetString(10667));
			}
			else
			{
				sb.Append(StringTable.GetString(10756) + Environment.NewLine + Environment.NewLine + StringTable.GetString(6871));
			}

			DialogResult result = MessageBox.Show(this, sb.ToString(), StringTable.GetString(10875), (MessageBoxButtons)BlobReader.ReadInt32(3320), (MessageBoxIcon)BlobReader.ReadInt32(3324));
			if (result == (DialogResult)BlobReader.ReadInt32(3328))
			{
				ActivationMode mode;
				ActivationStatus activationStatus;
				// CheckLicense runs with an empty string. Status 0 and one other stored code both
				// go on to the mode check; every other status is shown through ShowStatusResult.
				ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(3332), "", out mode, out activationStatus);
				if (activationStatus == 0 || (int)activationStatus == BlobReader.ReadInt32(3336))
				{
					if (mode == 0)
					{
						this.Refresh();
					}
					else
					{
						ShowErrorResult(mode);
					}
				}
				else
				{
					ShowStatusResult(activationStatus);
				}
			}
		}

		private void buttonCopyActivationLink_Click(object sender, EventArgs e)
		{
			RegistryActivator activation = RegistryActivator.TryCreateInstance();
			if (activation != null)
			{
				// Nothing happens when no installed instance exists.
				CopyToClipboard(activation.ActivationCode);
			}
		}

		private void CopyToClipboard(string text)
		{
			// Clipboard.SetData throws ExternalException when the data cannot be placed on the
			// clipboard. Only that exception is turned into a message.
			try
			{
				// Copy to clipboard
				Clipboard.SetData(DataFormats.Text, text);
			}
			catch (ExternalException)
			{
				MessageBox.Show(StringTable.GetString(10908));
			}
		}

		private void linkLabelComputerIdToClipBoard_Click(object sender, EventArgs e)
		{
			RegistryActivator fake = new RegistryActivator();
			// The id comes from a new RegistryActivator with no key set and is formatted with
			// LicenseKeyCodec.FormatBytes.
			string computerId = LicenseKeyCodec.FormatBytes(fake.GenerateMachineId());
			CopyToClipboard(computerId);
		}

		private static void ConvertHtmlEscapeCodes(ref string input)
		{
			// Null or empty input is left unchanged.
			if (string.IsNullOrEmpty(input))
			{
				return;
			}

			// Check if contains.
			int start = input.IndexOf(StringTable.GetString(11134));
			// Only a marker found at a position greater than the stored value is handled; anything
			// else leaves the input as it is.
			if (start > BlobReader.ReadInt32(3340))
			{
				string htmlEscape;
				try
				{
					// A slot has a fixed stored length. When the slot would run past the end of
					// the string, Substring throws and the input is returned unchanged.
					htmlEscape = input.Substring(start, BlobReader.ReadInt32(3344));
				}
				catch
				{
					return;
				}

				// The slice must start with text 11134 and end with 11147.
				if (htmlEscape.StartsWith(StringTable.GetString(11134)))
				{
					if (htmlEscape.EndsWith(StringTable.GetString(11147)))
					{
						// The slice is split on a stored character, and the parts must number
						// exactly a stored count. One part is parsed as an int and cast to char,
						// which keeps only its low 16 bits.
						string[] sp = htmlEscape.Split((char)BlobReader.ReadInt32(3356));
						if (sp.Length == BlobReader.ReadInt32(3360))
						{
							int value;
							if (int.TryParse(sp[BlobReader.ReadInt32(3364)], out value))
							{
								// Replace removes every copy of this slot, and the recursive call
								// then looks for the next one. For slots A then B, the first pass
								// replaces A and the second replaces B. A slot that fails to parse
								// stops the recursion, so any slots after it stay unconverted.
								input = input.Replace(htmlEscape, ((char)value).ToString());

								// Recursive call in case there is more than one slot...
								ConvertHtmlEscapeCodes(ref input);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds offline activation or deactivation requests for the selected key. If the key is
		/// empty or fails CheckLoaded, the method returns silently with no message.
		/// </summary>
		private void buttonActivateDeactivate_Click(object sender, EventArgs e)
		{
			RegistryActivator activation = new RegistryActivator();
			string computerIdBase64String = string.Empty;
			// This text goes both into the clipboard message and into the launch string built
			// further down.
			string text = StringTable.GetString(11152);
			string licenseKeyString = string.Empty;
			string licenseKeyId = string.Empty;
			string licenseKeyOperatingSystemBit = string.Empty;
			string activationDescription = string.Empty;
			FormActivateDeactivate fad = new FormActivateDeactivate();
			DialogResult dr;
			string activationString = "";

			// "table row" = selected license key info data grid view row.
			string licenseKeyStringTemp = dataGridViewLicense.SelectedRows[BlobReader.ReadInt32(3368)].Cells[this.LicenseKeyString.Name].Value as string;
			// In the first two request branches, this value appears in the clipboard header and in
			// the launch string.
			string licenseManagerWebPage = StringTable.GetString(11185);

			if (string.IsNullOrEmpty(licenseKeyStringTemp))
			{
				return;
			}

			activation.LicenseKey = licenseKeyStringTemp;
			if (!activation.CheckLoaded())
			{
				return;
			}

			// Activate or Deactivate info.
			if (activation.IsLicensed2)
			{
				// The method is chosen from four cases: licensed and expired, licensed, not in
				// development mode, and development mode. Each case passes the same formatted
				// machine id to the dialog.
				if (activation.IsExpired2)
				{
					fad.Method = (FormActivateDeactivate.ActivationMethod)BlobReader.ReadInt32(3372);
				}
				else
				{
					fad.Method = (FormActivateDeactivate.ActivationMethod)BlobReader.ReadInt32(3376);
				}
				fad.SetCode(LicenseKeyCodec.FormatBytes(activation.GenerateMachineId()));
			}
			else if (!activation.IsDevelopmentMode)
			{
				fad.Method = (FormActivateDeactivate.ActivationMethod)BlobReader.ReadInt32(3380);
				fad.SetCode(LicenseKeyCodec.FormatBytes(activation.GenerateMachineId()));
			}
			else
			{
				fad.Method = (FormActivateDeactivate.ActivationMethod)BlobReader.ReadInt32(3384);
				fad.SetCode(LicenseKeyCodec.FormatBytes(activation.GenerateMachineId()));
			}

			// Activate or deactivate code.
			dr = fad.ShowDialog();
			// Any result other than the stored one leaves without changes.
			if (dr != (DialogResult)BlobReader.ReadInt32(3388))
			{
				return;
			}

			// Two stored method values add a file-based step. It asks for confirmation and then
			// builds a file path.
			if ((int)fad.Method == BlobReader.ReadInt32(3392) || (int)fad.Method == BlobReader.ReadInt32(3396))
			{
				dr = MessageBox.Show(StringTable.GetString(11228) + Environment.NewLine + Environment.NewLine + StringTable.GetString(11374) + Environment.NewLine + Environment.NewLine + StringTable.GetString(6976), StringTable.GetString(10875), (MessageBoxButtons)BlobReader.ReadInt32(3432), (MessageBoxIcon)BlobReader.ReadInt32(3436));
				if (dr != (DialogResult)BlobReader.ReadInt32(3440))
				{
					return;
				}

				DateTime now = DateTime.Now;
				List<string> additionalStrings = new List<string>();
				// The path is a special folder plus a fixed text, then year, month, day, hour,
				// minute and second. Each part is formatted with a StringTable pattern and
				// separated by fixed texts, and all parts are joined with string.Concat.
				additionalStrings.Add(Environment.GetFolderPath((Environment.SpecialFolder)BlobReader.ReadInt32(3452)));
				additionalStrings.Add(StringTable.GetString(11522));
				additionalStrings.Add(now.Year.ToString(StringTable.GetString(1002)));
				additionalStrings.Add(StringTable.GetString(417));
				additionalStrings.Add(now.Month.ToString(StringTable.GetString(11551)));
				additionalStrings.Add(StringTable.GetString(417));
				additionalStrings.Add(now.Day.ToString(StringTable.GetString(11551)));
				additionalStrings.Add(StringTable.GetString(11556));
				additionalStrings.Add(now.Hour.ToString(StringTable.GetString(11551)));
				additionalStrings.Add(StringTable.GetString(417));
				additionalStrings.Add(now.Minute.ToString(StringTable.GetString(11551)));
				additionalStrings.Add(StringTable.GetString(417));
				additionalStrings.Add(now.Second.ToString(StringTable.GetString(11551)));
				additionalStrings.Add(StringTable.GetString(11559));
				string file = string.Concat(additionalStrings);

				// Activate.
				ActivationMode mode;
				ActivationStatus result;
				// CheckLicense is given that path. On status 0 the folder is opened and the file
				// is read into activationString; the grid is rebuilt in either case.
				ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(3508), file, out mode, out result);
				ShowStatusResult(result);

				// activationString stays empty unless this step succeeded. Only the second and
				// third request branches include it.
				if (result == 0)
				{
					Process.Start(Environment.GetFolderPath((Environment.SpecialFolder)BlobReader.ReadInt32(3512)));

					// Read from activation file...
					activationString = File.ReadAllText(file);
				}

				this.Refresh();
			}

			// Method 0 builds a request. Each LoadSettings key that is missing leaves its variable
			// empty. Three of the values go through ConvertHtmlEscapeCodes before use.
			if (fad.Method == 0)
			{
				Hashtable information = activation.LoadSettings();
				if (information.ContainsKey(StringTable.GetString(11568)))
				{
					licenseKeyId = information[StringTable.GetString(11568)] as string;
				}

				if (information.ContainsKey(StringTable.GetString(3028)))
				{
					licenseKeyString = information[StringTable.GetString(3028)] as string;
				}

				if (information.ContainsKey(StringTable.GetString(11597)))
				{
					licenseKeyOperatingSystemBit = information[StringTable.GetString(11597)] as string;
					ConvertHtmlEscapeCodes(ref licenseKeyOperatingSystemBit);
				}

				if (information.ContainsKey(StringTable.GetString(11622)))
				{
					activationDescription = information[StringTable.GetString(11622)] as string;
					ConvertHtmlEscapeCodes(ref activationDescription);
				}

				if (information.ContainsKey(StringTable.GetString(11665)))
				{
					computerIdBase64String = information[StringTable.GetString(11665)] as string;
					ConvertHtmlEscapeCodes(ref computerIdBase64String);
				}

				// This body uses fad.SecondText and does not include activationString.
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine(StringTable.GetString(11692));
				stringBuilder.AppendLine();
				stringBuilder.Append(StringTable.GetString(11856)); stringBuilder.AppendLine(licenseKeyId);
				stringBuilder.Append(StringTable.GetString(11891)); stringBuilder.AppendLine(licenseKeyString);
				stringBuilder.Append(StringTable.GetString(11916)); stringBuilder.AppendLine(fad.SecondText);
				stringBuilder.AppendLine();
				stringBuilder.AppendLine(StringTable.GetString(11945));
				stringBuilder.AppendLine();
				stringBuilder.AppendLine(activationDescription);
				stringBuilder.AppendLine(licenseKeyOperatingSystemBit);
				string info = stringBuilder.ToString();

				// The clipboard text is the web page line, the text line, a header and then the
				// body.
				StringBuilder stringBuilder2 = new StringBuilder();
				stringBuilder2.Append(StringTable.GetString(11974));
				stringBuilder2.AppendLine(licenseManagerWebPage);
				stringBuilder2.Append(StringTable.GetString(12025));
				stringBuilder2.AppendLine(text);
				stringBuilder2.AppendLine();
				stringBuilder2.AppendLine(StringTable.GetString(12072));
				stringBuilder2.AppendLine();
				stringBuilder2.Append(info);
				Clipboard.SetData(DataFormats.Text, stringBuilder2.ToString());

				// On the stored answer, a launch string is built from StringTable parts, the web
				// page, text and the body, with newlines replaced by entry 12575. Process.Start
				// runs it, and any failure shows a message.
				dr = MessageBox.Show(StringTable.GetString(12220) + Environment.NewLine + Environment.NewLine + StringTable.GetString(12358) + Environment.NewLine + Environment.NewLine + StringTable.GetString(6976), "", (MessageBoxButtons)BlobReader.ReadInt32(3548), (MessageBoxIcon)BlobReader.ReadInt32(3552));
				if (dr == (DialogResult)BlobReader.ReadInt32(3556))
				{
					Process process = new Process();
					process.StartInfo.FileName = StringTable.GetString(12528) + licenseManagerWebPage + StringTable.GetString(12543) + text + StringTable.GetString(12562) + info.Replace(Environment.NewLine, StringTable.GetString(12575));
					try
					{
						process.Start();
					}
					catch
					{
						MessageBox.Show(StringTable.GetString(12588), StringTable.GetString(12681), (MessageBoxButtons)BlobReader.ReadInt32(3588), (MessageBoxIcon)BlobReader.ReadInt32(3592));
					}
				}
			}
			else if ((int)fad.Method == BlobReader.ReadInt32(3596))
			{
				// The second branch does the same lookups. Its body uses fad.FirstText and adds
				// activationString under label 12878.
				Hashtable information = activation.LoadSettings();
				if (information.ContainsKey(StringTable.GetString(11568)))
				{
					licenseKeyId = information[StringTable.GetString(11568)] as string;
				}

				if (information.ContainsKey(StringTable.GetString(3028)))
				{
					licenseKeyString = information[StringTable.GetString(3028)] as string;
				}

				if (information.ContainsKey(StringTable.GetString(11597)))
				{
					licenseKeyOperatingSystemBit = information[StringTable.GetString(11597)] as string;
					ConvertHtmlEscapeCodes(ref licenseKeyOperatingSystemBit);
				}

				if (information.ContainsKey(StringTable.GetString(11622)))
				{
					activationDescription = information[StringTable.GetString(11622)] as string;
					ConvertHtmlEscapeCodes(ref activationDescription);
				}

				if (information.ContainsKey(StringTable.GetString(11665)))
				{
					computerIdBase64String = information[StringTable.GetString(11665)] as string;
					ConvertHtmlEscapeCodes(ref computerIdBase64String);
				}

				StringBuilder stringBuffer = new StringBuilder();
				stringBuffer.AppendLine(StringTable.GetString(12706));
				stringBuffer.AppendLine();
				stringBuffer.Append(StringTable.GetString(11856)); stringBuffer.AppendLine(licenseKeyId);
				stringBuffer.Append(StringTable.GetString(11891)); stringBuffer.AppendLine(licenseKeyString);
				stringBuffer.Append(StringTable.GetString(11916)); stringBuffer.AppendLine(fad.FirstText);
				stringBuffer.Append(StringTable.GetString(12878)); stringBuffer.AppendLine(activationString);
				stringBuffer.AppendLine();
				stringBuffer.AppendLine(StringTable.GetString(11945));
				stringBuffer.AppendLine();
				stringBuffer.AppendLine(activationDescription);
				stringBuffer.AppendLine(licenseKeyOperatingSystemBit);
				string information2 = stringBuffer.ToString();

				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(StringTable.GetString(11974));
				stringBuilder.AppendLine(licenseManagerWebPage);
				stringBuilder.Append(StringTable.GetString(12025));
				stringBuilder.AppendLine(text);
				stringBuilder.AppendLine();
				stringBuilder.AppendLine(StringTable.GetString(12072));
				stringBuilder.AppendLine();
				stringBuilder.Append(information2);
				Clipboard.SetData(DataFormats.Text, stringBuilder.ToString());

				dr = MessageBox.Show(StringTable.GetString(12917) + Environment.NewLine + Environment.NewLine + StringTable.GetString(12358) + Environment.NewLine + Environment.NewLine + StringTable.GetString(6976), "", (MessageBoxButtons)BlobReader.ReadInt32(3632), (MessageBoxIcon)BlobReader.ReadInt32(3636));
				if (dr == (DialogResult)BlobReader.ReadInt32(3640))
				{
					Process process = new Process();
					process.StartInfo.FileName = StringTable.GetString(12528) + licenseManagerWebPage + StringTable.GetString(12543) + text + StringTable.GetString(12562) + information2.Replace(Environment.NewLine, StringTable.GetString(12575));
					try
					{
						process.Start();
					}
					catch
					{
						MessageBox.Show(StringTable.GetString(12588), StringTable.GetString(12681), (MessageBoxButtons)BlobReader.ReadInt32(3672), (MessageBoxIcon)BlobReader.ReadInt32(3676));
					}
				}
			}
			else if ((int)fad.Method == BlobReader.ReadInt32(3680))
			{
				// The third branch puts both FirstText and SecondText in the body under labels
				// 13201 and 13244. Its clipboard header line uses computerIdBase64String, while
				// the launch string still uses licenseManagerWebPage.
				Hashtable information = activation.LoadSettings();
				if (information.ContainsKey(StringTable.GetString(11568)))
				{
					licenseKeyId = information[StringTable.GetString(11568)] as string;
				}

				if (information.ContainsKey(StringTable.GetString(3028)))
				{
					licenseKeyString = information[StringTable.GetString(3028)] as string;
				}

				if (information.ContainsKey(StringTable.GetString(11597)))
				{
					licenseKeyOperatingSystemBit = information[StringTable.GetString(11597)] as string;
					ConvertHtmlEscapeCodes(ref licenseKeyOperatingSystemBit);
				}

				if (information.ContainsKey(StringTable.GetString(11622)))
				{
					activationDescription = information[StringTable.GetString(11622)] as string;
					ConvertHtmlEscapeCodes(ref activationDescription);
				}

				if (information.ContainsKey(StringTable.GetString(11665)))
				{
					computerIdBase64String = information[StringTable.GetString(11665)] as string;
					ConvertHtmlEscapeCodes(ref computerIdBase64String);
				}

				StringBuilder stringBuffer = new StringBuilder();
				stringBuffer.AppendLine(StringTable.GetString(13059));
				stringBuffer.AppendLine();
				stringBuffer.Append(StringTable.GetString(11856)); stringBuffer.AppendLine(licenseKeyId);
				stringBuffer.Append(StringTable.GetString(11891)); stringBuffer.AppendLine(licenseKeyString);
				stringBuffer.Append(StringTable.GetString(13201)); stringBuffer.AppendLine(fad.FirstText);
				stringBuffer.Append(StringTable.GetString(13244)); stringBuffer.AppendLine(fad.SecondText);
				stringBuffer.Append(StringTable.GetString(12878)); stringBuffer.AppendLine(activationString);
				stringBuffer.AppendLine();
				stringBuffer.AppendLine(StringTable.GetString(11945));
				stringBuffer.AppendLine();
				stringBuffer.AppendLine(activationDescription);
				stringBuffer.AppendLine(licenseKeyOperatingSystemBit);
				string information3 = stringBuffer.ToString();

				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(StringTable.GetString(11974));
				stringBuilder.AppendLine(computerIdBase64String);
				stringBuilder.Append(StringTable.GetString(12025));
				stringBuilder.AppendLine(text);
				stringBuilder.AppendLine();
				stringBuilder.AppendLine(StringTable.GetString(12072));
				stringBuilder.AppendLine();
				stringBuilder.Append(information3);
				Clipboard.SetData(DataFormats.Text, stringBuilder.ToString());

				dr = MessageBox.Show(StringTable.GetString(12917) + Environment.NewLine + Environment.NewLine + StringTable.GetString(12358) + Environment.NewLine + Environment.NewLine + StringTable.GetString(6976), "", (MessageBoxButtons)BlobReader.ReadInt32(3716), (MessageBoxIcon)BlobReader.ReadInt32(3720));
				if (dr == (DialogResult)BlobReader.ReadInt32(3724))
				{
					Process process = new Process();
					process.StartInfo.FileName = StringTable.GetString(12528) + licenseManagerWebPage + StringTable.GetString(12543) + text + StringTable.GetString(12562) + information3.Replace(Environment.NewLine, StringTable.GetString(12575));
					try
					{
						process.Start();
					}
					catch
					{
						MessageBox.Show(StringTable.GetString(12588), StringTable.GetString(12681), (MessageBoxButtons)BlobReader.ReadInt32(3756), (MessageBoxIcon)BlobReader.ReadInt32(3760));
					}
				}
			}
		}

		private void dataGridViewLicense_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// The action runs only when Control.ModifierKeys exactly equals the stored
			// combination; any extra or missing modifier skips it.
			if (Control.ModifierKeys == (Keys)BlobReader.ReadInt32(3764))
			{
				ActivationMode mode;
				ActivationStatus activationStatus;
				string tempFileName = Path.GetTempFileName();

				// CheckLicense writes into the empty temp file. On mode 0 its text is shown under
				// a heading chosen by Environment.Is64BitProcess; any other mode shows a fixed
				// error.
				ActivationWorker.CheckLicense((ActivationTarget)BlobReader.ReadInt32(3768), tempFileName, out mode, out activationStatus);
				if (mode != 0)
				{
					MessageBox.Show(StringTable.GetString(13287), StringTable.GetString(13322), (MessageBoxButtons)BlobReader.ReadInt32(3772), (MessageBoxIcon)BlobReader.ReadInt32(3776));
				}
				else
				{
					StringBuilder stringBuilder = new StringBuilder();
					if (Environment.Is64BitProcess)
					{
						stringBuilder.AppendLine(StringTable.GetString(13355));
						stringBuilder.AppendLine();
					}
					else
					{
						stringBuilder.AppendLine(StringTable.GetString(13386));
						stringBuilder.AppendLine();
					}
					stringBuilder.AppendLine(File.ReadAllText(tempFileName));

					MessageBox.Show(stringBuilder.ToString(), StringTable.GetString(13417), (MessageBoxButtons)BlobReader.ReadInt32(3780), (MessageBoxIcon)BlobReader.ReadInt32(3784));
				}

				// Delete temp file.
				try
				{
					// The temp file is deleted in both outcomes, and a failed delete is ignored.
					File.Delete(tempFileName);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// The label's text is passed straight to Process.Start as the target to open.
		/// </summary>
		private void labelLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Open link.
			Process.Start(labelLink.Text);
		}

		private void FormLicenseManager_KeyDown(object sender, KeyEventArgs e)
		{
			// These handlers see keys pressed over child controls only when KeyPreview, set in
			// InitializeComponent, is true.
			if (e.KeyCode == (Keys)BlobReader.ReadInt32(3788))
			{
				this._ctrl = BlobReader.ReadInt32(3792) != 0;
			}
			else if (e.KeyCode == (Keys)BlobReader.ReadInt32(3796))
			{
				this._shift = BlobReader.ReadInt32(3800) != 0;
			}

			// Both flags must be set and e.Modifiers must equal a stored value. The flags are
			// reset before the dialog opens, so the keys must be pressed again to reopen it.
			if (e.Modifiers == (Keys)BlobReader.ReadInt32(3804) && this._ctrl && this._shift)
			{
				// Reset.
				this._ctrl = BlobReader.ReadInt32(3808) != 0;
				this._shift = BlobReader.ReadInt32(3812) != 0;

				FormLicenseServiceUrl fsu = new FormLicenseServiceUrl();
				fsu.ShowDialog();
			}
		}

		private void FormlicenseManager_KeyUp(object sender, KeyEventArgs e)
		{
			// Releasing either key clears its flag, so both must be held together.
			if (e.KeyCode == (Keys)BlobReader.ReadInt32(3816))
			{
				this._ctrl = BlobReader.ReadInt32(3820) != 0;
			}
			else if (e.KeyCode == (Keys)BlobReader.ReadInt32(3824))
			{
				this._shift = BlobReader.ReadInt32(3828) != 0;
			}
		}
		#endregion

		/// <summary>
		/// Refresh checks indices up to the member count, so a member whose value is above that
		/// count is never checked. The values must therefore stay dense.
		/// </summary>
		private enum Feature
		{
			LCU_WinForms_ViewXY = 1,
			LCU_WinForms_ViewXYMaps = 2,
			LCU_WinForms_View3D = 3,
			LCU_WinForms_ViewPie3D = 4,
			LCU_WinForms_ViewSmith = 5,
			LCU_WinForms_ViewPolar = 6,
			SignalTools_WinForms = 7,
			LCU_WPF_ViewXY = 8,
			LCU_WPF_ViewXYMaps = 9,
			LCU_WPF_View3D = 10,
			LCU_WPF_ViewPie3D = 11,
			LCU_WPF_ViewSmith = 12,
			LCU_WPF_ViewPolar = 13,
			SignalTools_WPF = 14,
			MatlabToolbox = 15,
			LCU_WinForms_VolumeRendering = 16,
			LCU_WPF_VolumeRendering = 17,
		}
	}
}
#pragma warning restore 1591
