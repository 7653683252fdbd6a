/*
 * Sends form-encoded POST requests to a licensing server and folds the replies into this manager's
 * state. Activate, CheckActivation, LoadActivation, RefreshStatus, Fetch and Notify each build
 * parallel name and value arrays and pass them to PostRequest. All of them except RefreshStatus
 * decrypt the returned text before acting on it. PostRequest joins the base address held in
 * NotesText with a path, lets StatusChanged subscribers see the request through OnRequestCreated,
 * and unwraps the XML reply to its root element's text. Most failures are stored in the Errors
 * table under an ErrorKey instead of being thrown, while LastError carries flag bits that the
 * methods set and clear.
 */
using System;
using System.Net;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing
{
    internal partial class LicenseManager2
    {
        private void Activate()
        {
            // The Activation bit is set first so that it stays set on every failure path; only a
            // successful load further down resets LastError to None.
            this.LastError |= ErrorKey.Activation;
            try
            {
                // Names and values are parallel arrays: the i-th name pairs with the i-th value
                // when PostRequest joins them into the body, so both arrays must keep the same
                // length and order. CheckActivation and RefreshStatus send the same three fields.
                string[] names = new string[] { StringTable.GetString(19829), StringTable.GetString(19852), StringTable.GetString(19887) };
                string[] values = new string[] { Encrypt(BuildKey()), System.Convert.ToBase64String(GenerateMachineId()), this.ClientId };
                var response = PostRequest(StringTable.GetString(4500), names, values);
                if (!TextUtil.IsEmpty(response))
                {
                    response = Decrypt(response);
                    if (!TextUtil.IsEmpty(response))
                    {
                        // A decrypted reply equal to the name of VerificationFailed counts as a
                        // server refusal, not license data. It adds the Offline bit and leaves the
                        // Activation bit set.
                        if (response == ErrorKey.VerificationFailed.ToString())
                        {
                            this.LastError |= ErrorKey.Offline;
                        }
                        else
                        {
                            // Any other reply is parsed as license content by a second manager
                            // bound to the same Domain, and its state is copied in only if that
                            // manager loads.
                            var license = new LicenseManager2(response, this.Domain);
                            if (license != null)
                            {
                                if (license.EnsureLoaded())
                                {
                                    // isLoaded is raised around CopyStateFrom and lowered
                                    // afterwards. While it is true, RefreshStatus returns at once
                                    // without sending anything.
                                    this.isLoaded = true;
                                    this.CopyStateFrom(license);
                                    this.isLoaded = false;
                                    this.LastError = ErrorKey.None;
                                    // The state is saved only when IsEnabled2 is true and
                                    // IsOffline is false. For example, enabled but offline gives
                                    // save = false, and so does not enabled.
                                    var save = true;
                                    if (this.IsEnabled2)
                                    {
                                        if (this.IsOffline)
                                        {
                                            save = false;
                                        }
                                    }
                                    else
                                    {
                                        save = false;
                                    }
                                    if (save)
                                    {
                                        // A failed save throws, with the exception stored under
                                        // Internet as the inner exception. The catch below then
                                        // files it under Offline, although LastError has already
                                        // been reset to None.
                                        if (!this.TrySave())
                                        {
                                            throw new System.Exception(StringTable.GetString(19920), this.Errors[ErrorKey.Internet] as System.Exception);
                                        }
                                    }
                                    // DeleteRegistryKey runs after the save step whether or not a
                                    // save was chosen.
                                    var deleted = DeleteRegistryKey();
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the request, decrypt, load and save steps all end up here, so
                // Activate does not throw; callers inspect LastError and Errors instead.
                this.Errors[ErrorKey.Offline] = ex;
            }
        }

        /// <summary>
        /// Sends the same request as Activate but changes no state, and returns true only when the
        /// decrypted reply loads as a license. Nothing here catches exceptions from PostRequest or
        /// Decrypt, so they reach the caller.
        /// </summary>
        private bool CheckActivation()
        {
            string[] names = new string[] { StringTable.GetString(19829), StringTable.GetString(19852), StringTable.GetString(19887) };
            string[] values = new string[] { Encrypt(BuildKey()), System.Convert.ToBase64String(GenerateMachineId()), this.ClientId };
            var response = PostRequest(StringTable.GetString(4500), names, values);
            if (!TextUtil.IsEmpty(response))
            {
                response = Decrypt(response);
                if (!TextUtil.IsEmpty(response))
                {
                    var license = new LicenseManager2(response, this.Domain);
                    if (license != null)
                    {
                        if (license.EnsureLoaded())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void LoadActivation()
        {
            // The Validation bit is set before the request and cleared only when the server's
            // decrypted reply parses as true.
            this.LastError |= ErrorKey.Validation;
            try
            {
                string[] names = new string[] { StringTable.GetString(19829), StringTable.GetString(19852), StringTable.GetString(19887) };
                // Unlike Activate, this sends the stored LicenseKey rather than the output of
                // BuildKey, and it posts to a different path.
                string[] values = new string[] { Encrypt(this.LicenseKey), System.Convert.ToBase64String(GenerateMachineId()), this.ClientId };
                var response = PostRequest(StringTable.GetString(20094), names, values);
                if (!TextUtil.IsEmpty(response))
                {
                    response = Decrypt(response);
                    if (!TextUtil.IsEmpty(response))
                    {
                        // bool.Parse accepts only "True" or "False", ignoring case and surrounding
                        // whitespace. Any other text throws a FormatException, which is caught
                        // below and leaves the Validation bit set.
                        var valid = bool.Parse(response);
                        if (valid)
                        {
                            this.LastError = this.LastError & ~ErrorKey.Validation;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Validation failures are filed under the Internet key, so they replace any
                // earlier exception stored there.
                this.Errors[ErrorKey.Internet] = ex;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                this.isEnabled = value;
            }
        }

        internal void RefreshStatus()
        {
            // Returning while isLoaded is set keeps a refresh from running during Activate's state
            // copy.
            if (this.isLoaded)
            {
                return;
            }
            try
            {
                // The guards are checked in order, and any one of them skips the request: the
                // license is already activated; there is no online check and offline use is not
                // allowed; none of seat check, device check or isEnabled holds; or a Validation
                // error is outstanding.
                if ((this.Flags & ActivationFlags.Activated) != 0)
                {
                    return;
                }
                if ((this.Flags & ActivationFlags.OnlineCheck) == 0 && !this.allowOffline)
                {
                    return;
                }
                if ((this.Flags & ActivationFlags.SeatCheck) == 0 && (this.Flags & ActivationFlags.DeviceCheck) == 0 && !this.isEnabled)
                {
                    return;
                }
                if ((this.LastError & ErrorKey.Validation) != 0)
                {
                    return;
                }
                string[] names = new string[] { StringTable.GetString(19829), StringTable.GetString(19852), StringTable.GetString(19887) };
                string[] values = new string[] { Encrypt(BuildKey()), System.Convert.ToBase64String(GenerateMachineId()), this.ClientId };
                var response = PostRequest(StringTable.GetString(4560), names, values);
            }
            catch (System.Exception ex)
            {
                // Any request failure, including a ProtectionException raised by PostRequest, is
                // recorded under the Refresh key.
                this.Errors[ErrorKey.Refresh] = ex;
            }
        }

        public ServerResponse Fetch(string key)
        {
            // The empty comment is still passed to Encrypt and sent as a field.
            return this.Fetch(key, string.Empty);
        }

        public ServerResponse Fetch(string key, string comment)
        {
            try
            {
                // A key rejected by CheckKeyFormat returns Failed without contacting the server.
                if (!CheckKeyFormat(key))
                {
                    return ServerResponse.Failed;
                }
                string[] names = new string[] { StringTable.GetString(20125), StringTable.GetString(19852), StringTable.GetString(20138), StringTable.GetString(19887) };
                // The four values here are the encrypted key, the Base64 machine id, the encrypted
                // comment and ClientId as it is, in the same order as the names.
                string[] values = new string[] { Encrypt(key), System.Convert.ToBase64String(GenerateMachineId()), Encrypt(comment), this.ClientId };
                var response = PostRequest(StringTable.GetString(20155), names, values);
                response = Decrypt(response);
                if (response != null)
                {
                    if (response.Length > 0)
                    {
                        // A non-empty decrypted reply is kept in Content for the caller; a null or
                        // empty reply falls through to Failed.
                        this.Content = response;
                        return ServerResponse.Success;
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.Errors[ErrorKey.Trial] = ex;
            }
            return ServerResponse.Failed;
        }

        public bool Notify(string message)
        {
            try
            {
                string[] names = new string[] { StringTable.GetString(20184), StringTable.GetString(19887) };
                // Only the encrypted message and ClientId are posted, with no machine id.
                string[] values = new string[] { Encrypt(message), this.ClientId };
                var response = PostRequest(StringTable.GetString(20201), names, values);
                response = Decrypt(response);
                if (response != null)
                {
                    if (response.Length > 0)
                    {
                        this.Content = response;
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Fetch and Notify both store failures under the Trial key, so a later failure
                // overwrites an earlier one.
                this.Errors[ErrorKey.Trial] = ex;
            }
            return false;
        }

        /// <summary>
        /// This event is fired when a new HttpWebRequest is created.
        /// </summary>
        public event ProtectedData StatusChanged
        {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                protectedData += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                protectedData -= value;
            }
        }

        /// <summary> 
        /// This procedure is called immediately prior to the WebRequest’s being issued to the web server. If you 
        /// override it, call the base method too. 
        /// </summary> 
        /// <param name="request"> 
        /// The HTTP web request being issued to the server. 
        /// </param> 
        public virtual void OnRequestCreated(System.Net.HttpWebRequest request)
        {
            // Handlers receive the request before Method, ContentType and the body are set, so any
            // values they give those properties are overwritten. Other settings, such as headers
            // or timeouts, remain.
            if (this.protectedData != null)
            {
                WebRequestEventArgs args = new WebRequestEventArgs(request);
                this.protectedData(this, args);
            }
        }

        [MethodImpl(MethodImplOptions.PreserveSig)]
        public string PostRequest(string path, string[] names, string[] values)
        {
            // A request needs a non-empty base address in NotesText; otherwise
            // InvalidOperationException is thrown before any request is created.
            if (this.NotesText == null || this.NotesText.Length == 0)
            {
                throw new System.InvalidOperationException(StringTable.GetString(20308));
            }
            var url = TextUtil.AppendPathSegment(this.NotesText, path);
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            this.OnRequestCreated(request);
            request.Method = StringTable.GetString(20510);
            request.ContentType = StringTable.GetString(20519);
            // The body is built from the parallel arrays and encoded as ASCII, and ContentLength
            // must match that byte count before the request stream is opened.
            var body = TextUtil.JoinEscapedPairs(names, values);
            var bytes = System.Text.Encoding.ASCII.GetBytes(body);
            request.ContentLength = bytes.Length;
            // With an empty body, the request stream is never opened.
            if (bytes.Length > 0)
            {
                var stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }
            System.Net.WebResponse response = null;
            string text = null;
            System.IO.StreamReader reader = null;
            try
            {
                response = request.GetResponse();
                reader = new System.IO.StreamReader(response.GetResponseStream());
                text = reader.ReadToEnd();
                // A non-empty reply must be XML, and only the root element's InnerText is kept,
                // which joins the text of all its descendants. A parse failure is replaced by a
                // generic exception that does not keep the original one.
                if (text.Length > 0)
                {
                    try
                    {
                        var document = new System.Xml.XmlDocument();
                        document.LoadXml(text);
                        text = document.DocumentElement.InnerText;
                    }
                    catch
                    {
                        throw new System.Exception(StringTable.GetString(20586));
                    }
                }
            }
            finally
            {
                // The finally block runs even when parsing throws, and it closes the reader before
                // the response.
                if (reader != null)
                {
                    reader.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            // Text that starts with a fixed prefix is a server error report. The rest of the text
            // becomes the ProtectionException message; with a 6-character prefix, for example,
            // Substring(6) keeps everything after it.
            if (text.StartsWith(StringTable.GetString(20619)))
            {
                throw new ProtectionException(text.Substring(StringTable.GetString(20619).Length));
            }
            return text;
        }

        public bool IsActivated
        {
            get
            {
                // The getter loads stored state first, so the Activated bit read from Flags
                // reflects it.
                var loaded = this.EnsureLoaded();
                return (this.Flags & ActivationFlags.Activated) != 0;
            }

            set
            {
                // Both setters in this file require IsInitialized and otherwise throw
                // InvalidOperationException.
                if (!this.IsInitialized)
                {
                    throw new System.InvalidOperationException(StringTable.GetString(17803));
                }
                if (value)
                {
                    // Only the Activated bit changes; every other flag is kept.
                    this.Flags = this.Flags | ActivationFlags.Activated;
                }
                else
                {
                    this.Flags = this.Flags & ~ActivationFlags.Activated;
                }
            }
        }

        public string ActivationCode
        {
            get
            {
                var loaded = this.EnsureLoaded();
                return this.ActivationCodeValue;
            }

            set
            {
                if (!this.IsInitialized)
                {
                    throw new System.InvalidOperationException(StringTable.GetString(17803));
                }
                this.ActivationCodeValue = value;
                // HasActivationCode tracks whether the code is non-empty: null or "" clears the
                // bit, and any other string sets it.
                if (this.ActivationCodeValue != null)
                {
                    if (this.ActivationCodeValue.Length > 0)
                    {
                        this.Flags = this.Flags | ActivationFlags.HasActivationCode;
                        return;
                    }
                }
                this.Flags = this.Flags & ~ActivationFlags.HasActivationCode;
            }
        }
    }
}
