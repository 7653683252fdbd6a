/*
 * Wraps HTTP calls to a licensing service: a password-grant token request, a query for instance
 * codes, a license file request and a PATCH of an instance key. Each operation has a private
 * worker that creates its own HttpClient and resets that operation's public result fields. The
 * worker then sends the request and stores the raw body, the status code and the parsed JSON in
 * those fields. It logs each step and turns exceptions into a false return. Public wrappers either
 * await the async worker, or call the blocking one and then spin until a result field is filled or
 * a System.Timers.Timer, armed with the timeout, clears the shared isWorking flag. All of this
 * state lives on the instance, so each call overwrites what the previous call of that operation
 * left there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NLog;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Collections.Specialized;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Net;

namespace DMSHelper
{

    public class DMSLibrary
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Timeout in milliseconds, 0 unless a constructor taking waitingTimeout is used. The async
        /// workers assign it to HttpClient.Timeout, and the blocking wrappers use it as the
        /// interval of their wait timer. The blocking workers leave HttpClient's own default
        /// timeout in place.
        /// </summary>
        private double timeout = 0;
        /// <summary>
        /// Set to true before a wait loop starts, and cleared by timer_Elapsed or by
        /// GetLicenseFileInternal on a reply other than 201. A wait loop ends as soon as it reads
        /// false.
        /// </summary>
        private bool isWorking = false;

        private string privateInstanceKey = string.Empty;
        private string privateLicenseKey = string.Empty;
        #region Results
        /// <summary>
        /// Results of the token request: the raw body, the HTTP status, and the body parsed as a
        /// string-to-string dictionary. All three are reset at the start of each token call.
        /// </summary>
        public string AccessTokenContent = string.Empty;
        public HttpStatusCode? AccessTokenResult = null;
        public Dictionary<string, string> AccessTokenData = null;

        /// <summary>
        /// Results of the instance-code query. InstanceCodesData holds what
        /// JsonConvert.DeserializeObject returns for the body, a JToken such as a JObject or
        /// JArray.
        /// </summary>
        public HttpStatusCode? InstanceCodesResult = null;
        public string InstanceCodesContent = string.Empty;
        public object InstanceCodesData = null;

        /// <summary>
        /// Both content fields receive the same body, and only on a 201 Created reply.
        /// LicensesFileList collects module tokens from the reply, and LicensesFileError receives
        /// the body of any other status.
        /// </summary>
        public string LicensesFileContent = string.Empty;
        public string LicensesFileContentFull = string.Empty;
        public HttpStatusCode? LicensesFileResult = null;
        public List<object> LicensesFileList = null;
        public string LicensesFileError = string.Empty;

        /// <summary>
        /// Results of the PATCH request, filled the same way as the instance-code results.
        /// </summary>
        public HttpStatusCode? PatchInstanceCodeResult = null;
        public string PatchInstanceCodeContent = string.Empty;
        public object PatchInstanceCodeData = null;
        #endregion

        #region Constructors
        public DMSLibrary()
        {

        }
        /// <summary>
        /// Sets only the timeout; both key fields keep their empty defaults.
        /// </summary>
        public DMSLibrary(double waitingTimeout)
        {
            timeout = waitingTimeout;
        }
        public DMSLibrary(double waitingTimeout, string instanceKey, string licenseKey)
        {
            timeout = waitingTimeout;
            privateInstanceKey = instanceKey;
            privateLicenseKey = licenseKey;
        }
        #endregion

        /// <summary>
        /// Runs on a thread-pool thread when a wait timer fires. Clearing the flag ends any spin
        /// loop that is waiting on isWorking.
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            isWorking = false;
        }

        #region GetAccessToken...Internal
        /// <summary>
        /// Posts a form with grant_type=password, username and password to url. The Basic
        /// Authorization header is the whole client_secret string's UTF-8 bytes, base64-encoded.
        /// Returns true only for 200 OK. Any exception, including a malformed url, a timeout or a
        /// body that does not deserialize, is logged and yields false.
        /// </summary>
        private async Task<bool> GetAccessTokenInternalAsync(string url, string username, string password, string client_secret)
        {
            HttpStatusCode? result = null;
            // Cleared first, so a failed call never leaves an earlier call's data in these fields.
            AccessTokenContent=string.Empty;
            AccessTokenData = null;
            AccessTokenResult = null;

            using (var client = new HttpClient())
            {
                try
                {
                    var values = new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", username },
                    { "password", password }
                };
                    var authenticationValue = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(client_secret)));
                    client.DefaultRequestHeaders.Authorization = authenticationValue;
                    client.Timeout = TimeSpan.FromMilliseconds(this.timeout);
                    FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                    // ToString on HttpContent yields its type name, so this log shows that and not
                    // the form fields.
                    logger.Debug(string.Format("building request content for GetAccessTokenInternal: {0}", content.ToString()));

                    Uri uri = new Uri(url);
                    logger.Debug(string.Format("building request url for GetAccessTokenInternal: {0}", uri.ToString()));

                    // The send blocks on .Result while the body read below is awaited.
                    var response = client.PostAsync(uri, content).Result;
                    logger.Info("GetAccessToken request sent and response received");

                    var responseString = await response.Content.ReadAsStringAsync();
                    AccessTokenContent = responseString;
                    logger.Debug(string.Format("AccessTokenContent set, length: {0}", responseString.Length));

                    // Status and body are stored before parsing, so they stay available when
                    // deserialization throws.
                    AccessTokenResult = response.StatusCode;
                    logger.Debug(string.Format("AccessTokenResult set to: {0}", response.StatusCode));

                    // A body whose values are nested objects or arrays throws here. The catch then
                    // leaves AccessTokenData and result null, so the method returns false even
                    // when the status was 200.
                    AccessTokenData = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside GetAccessTokenInternal. ", e.Message);
                }
            }//using

            // A non-null result means the whole try block completed; only 200 counts as success.
            return (result == HttpStatusCode.OK) ? true : false;
        }//Task GetAccessToken

        /// <summary>
        /// Sends the same request as the async worker, but every step blocks on .Result.
        /// client.Timeout is not set, so HttpClient's default timeout applies instead of the
        /// timeout field.
        /// </summary>
        private bool GetAccessTokenInternal(string url, string username, string password, string client_secret)
        {
            HttpStatusCode? result = null;
            AccessTokenContent = string.Empty;
            AccessTokenData = null;
            AccessTokenResult = null;

            using (var client = new HttpClient())
            {
                try
                {
                    var values = new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", username },
                    { "password", password }
                };
                    var authenticationValue = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(client_secret)));
                    client.DefaultRequestHeaders.Authorization = authenticationValue;

                    FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                    logger.Debug(string.Format("building request content for GetAccessTokenInternal: {0}", content.ToString()));

                    Uri uri = new Uri(url);
                    logger.Debug(string.Format("building request url for GetAccessTokenInternal: {0}", uri.ToString()));

                    var response = client.PostAsync(uri, content).Result;
                    logger.Info("GetAccessToken request sent and response received");

                    var responseString = response.Content.ReadAsStringAsync().Result;
                    AccessTokenContent = responseString;
                    logger.Debug(string.Format("AccessTokenContent set, length: {0}", responseString.Length));

                    AccessTokenResult = response.StatusCode;
                    logger.Debug(string.Format("AccessTokenResult set to: {0}", response.StatusCode));

                    AccessTokenData = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseString);
                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside GetAccessTokenInternal. ", e.Message);
                }
            }//using

            return (result == HttpStatusCode.OK) ? true : false;
        }//bool GetAccessToken
        #endregion

        #region GetAccessToken - external calls
        public async Task<bool> GetAccessTokenAsync(string url, string username, string password, string client_secret)
        {
            return await GetAccessTokenInternalAsync(url, username, password, client_secret);
        }
        /// <summary>
        /// Calls the blocking worker, which has finished by the time it returns. The wait loop
        /// below therefore exits at once when AccessTokenData was filled, and otherwise spins until
        /// the timer fires after timeout milliseconds. The return value is taken from
        /// AccessTokenResult, not from bResult, so a 200 reply whose body failed to parse gives
        /// true with accesstoken null.
        /// </summary>
        public bool GetAccessToken(string url, string username, string password, string client_secret, out Dictionary<string, string> accesstoken)
        {
            bool bResult = GetAccessTokenInternal(url, username, password, client_secret);

            // The timer starts only after the worker returns, so it bounds the wait and not the
            // request.
            System.Timers.Timer timer = new System.Timers.Timer(timeout);
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            timer.Enabled = true;

            isWorking = true;
            while (AccessTokenData == null && isWorking) ;

            timer.Enabled = false;
            accesstoken = AccessTokenData;

            return (AccessTokenResult == HttpStatusCode.OK) ? true : false;
        }

        #endregion
        #region Operations on LicenseIDs
        #region GetLInstanceCodesInternal
        private async Task<bool> GetLInstanceCodesInternalAsync(string url, string license_id, string client_name, string access_token)
        {
            HttpStatusCode? result = null;

            InstanceCodesResult = null;
            InstanceCodesContent = string.Empty;
            InstanceCodesData = null;

            using (var client = new HttpClient())
            {
                try
                {
                    //clean 
                    InstanceCodesData = null;

                    //add header with authentication info
                    var authenticationValue = new AuthenticationHeaderValue("Bearer", access_token);
                    client.DefaultRequestHeaders.Authorization = authenticationValue;
                    client.Timeout = TimeSpan.FromMilliseconds(this.timeout);

                    UriBuilder builder = new UriBuilder(url);
                    // UriBuilder.ToString writes any port that is set, so a default port such as
                    // 443 is reset to -1 to keep it out of the URL.
                    if (builder.Uri.IsDefaultPort) builder.Port = -1;
                    // Existing query parameters of url are kept, and assigning by key replaces any
                    // existing value of the same name.
                    NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
                    if (license_id != "") query["license_code"] = license_id;
                    if (client_name != "") query["client_name"] = client_name;
                    builder.Query = query.ToString();
                    string uri = builder.ToString();

                    logger.Debug(string.Format("building request url for GetInstanceCodesInternal: {0}", uri));

                    var response = client.GetAsync(uri).Result;
                    logger.Info("GetInstanceCodes request sent and response received");

                    var responseString = await response.Content.ReadAsStringAsync();
                    InstanceCodesContent = responseString;
                    logger.Debug(string.Format("InstanceCodesContent set to: {0}", responseString));

                    InstanceCodesResult = response.StatusCode;
                    logger.Debug(string.Format("InstanceCodesResult set to: {0}", response.StatusCode));

                    // A body that is not JSON throws into the catch, which leaves
                    // InstanceCodesResult and InstanceCodesContent set but returns false.
                    InstanceCodesData = JsonConvert.DeserializeObject(responseString);
                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside GetInstanceCodesInternal. ", e.Message);
                }
            }//using

            return (result == HttpStatusCode.OK) ? true : false;
        }//Task GetLInstanceCodes
        
        /// <summary>
        /// Blocking counterpart of the async worker. It always adds both parameters, even when
        /// empty, and leaves client.Timeout at its default.
        /// </summary>
        private bool GetLInstanceCodesInternal(string url, string license_id, string client_name, string access_token)
        {
            HttpStatusCode? result = null;

            InstanceCodesResult = null;
            InstanceCodesContent = string.Empty;
            InstanceCodesData = null;

            using (var client = new HttpClient())
            {
                try
                {
                    //clean 
                    InstanceCodesData = null;

                    //add header with authentication info
                    var authenticationValue = new AuthenticationHeaderValue("Bearer", access_token);
                    client.DefaultRequestHeaders.Authorization = authenticationValue;

                    UriBuilder builder = new UriBuilder(url);
                    if (builder.Uri.IsDefaultPort) builder.Port = -1;
                    NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
                    query["license_code"] = license_id;
                    query["client_name"] = client_name;
                    builder.Query = query.ToString();
                    string uri = builder.ToString();

                    logger.Debug(string.Format("building request url for GetInstanceCodesInternal: {0}", uri));

                    var response = client.GetAsync(uri).Result;
                    logger.Info("GetInstanceCodes request sent and response received");

                    var responseString = response.Content.ReadAsStringAsync().Result;
                    InstanceCodesContent = responseString;
                    logger.Debug(string.Format("InstanceCodesContent set to: {0}", responseString));

                    InstanceCodesResult = response.StatusCode;
                    logger.Debug(string.Format("InstanceCodesResult set to: {0}", response.StatusCode));

                    InstanceCodesData = JsonConvert.DeserializeObject(responseString);
                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside GetInstanceCodesInternal. ", e.Message);
                }
            }//using

            return (result == HttpStatusCode.OK) ? true : false;
        }//bool GetLInstanceCodes
        #endregion
        #region GetInstanceCodes - external calls
        public async Task<bool> GetInstanceCodesAsync(string url, string license_id, string client_name, string access_token)
        {
            return await GetLInstanceCodesInternalAsync(url, license_id, client_name, access_token);
        }
        #endregion
        #endregion
        #region Operations on Licenses

        #region GetLicenseFileInternal

        /// <summary>
        /// Posts license_id and hardware_code as a form to url, with no Authorization header and
        /// HttpClient's default timeout. Returns true for 201 Created and also for 400 Bad Request.
        /// Returns false for other statuses and for any exception, which returns straight from the
        /// catch.
        /// </summary>
        private bool GetLicenseFileInternal(string url, string license_id, string hardware_code)
        {
            HttpStatusCode? result = null;

            LicensesFileContentFull = string.Empty;
            LicensesFileContent = string.Empty;
            LicensesFileResult = null;
            LicensesFileList = null;

            using (var client = new HttpClient())
            {
                try
                {
                    //clean 
                    LicensesFileList = null;

                    var values = new Dictionary<string, string>
                    {
                        { "license_id", license_id },
                        { "hardware_code", hardware_code }
                    };
                    FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                    logger.Debug(string.Format("building request content for GetLicenseFileInternal: {0}", content.ToString()));

                    logger.Debug(string.Format("building request url for GetLicenseFileInternal: {0}", url));

                    var response = client.PostAsync(url, content).Result;
                    logger.Info("GetLicenseFile request sent and response received");

                    var responseString = response.Content.ReadAsStringAsync().Result;
                    LicensesFileResult = response.StatusCode;
                    logger.Debug(string.Format("LicensesFileResult set to: {0}", response.StatusCode));

                    // On 201 the body must be a JSON object with a license_codes array whose
                    // entries each hold a dms_modules array. A missing key makes a cast yield
                    // null, and the next call on it throws into the catch. LicensesFileList is
                    // created before the module loop, so it is non-null once parsing gets that
                    // far.
                    if (LicensesFileResult == HttpStatusCode.Created)
                    {
                        LicensesFileContentFull = responseString;
                        LicensesFileContent = responseString;
                        logger.Debug(string.Format("LicensesFileContent set to: {0}", responseString));

                        JObject jsonResponse2 = JObject.Parse(responseString);
                        JArray licenseList = (JArray)jsonResponse2["license_codes"];
                        IList<object> jsonLicenseList = licenseList.ToObject<IList<object>>();
                        List<object> mods = null;
                        LicensesFileList = new List<object>();

                        foreach (var item in jsonLicenseList)
                        {
                            // Each entry is parsed again from its string form into a JObject so
                            // that its dms_modules array can be read.
                            JObject licenseObj = JObject.Parse(item.ToString());
                            mods = new List<object>();
                            foreach (JToken dms_modules_token in (JArray)licenseObj["dms_modules"])
                            {
                                mods.Add(dms_modules_token);
                            }
                        }

                        LicensesFileList.AddRange(mods);
                    }
                    else
                    {
                        // For any other status, the body goes to LicensesFileError and isWorking
                        // is cleared. A wrapper's wait loop, which still sees LicensesFileList as
                        // null, then exits at once instead of running until the timer fires.
                        logger.Info(string.Format("LicensesFileResponse set to: {0}", responseString));

                        LicensesFileError = responseString;
                        LicensesFileList = null;
                        LicensesFileContentFull = string.Empty;
                        LicensesFileContent = string.Empty;
                        isWorking = false;
                    }

                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside GetLicenseFileInternal. ", e.Message);
                    System.Diagnostics.Debug.WriteLine("Error inside GetLicenseFileInternal. " + e.Message);
                    return false;
                }
            }//using

            if (result != null)
            {
                // On 400 the wrappers find LicensesFileResult set and report true. The caller then
                // gets licenses null, an empty licenseFileContent, or an empty file written.
                bool resp = ((result == HttpStatusCode.Created) || (result == HttpStatusCode.BadRequest)) ? true : false;
                System.Diagnostics.Debug.WriteLine("GetLicenseFileInternal result: " + resp + ", " + result.ToString());
                return resp;
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("GetLicenseFileInternal result: FALSE, NULL");
                return false;
            }
        }//bool GetLicenseFile
        #endregion

        #region GetLicenseFile - external calls
        /// <summary>
        /// isWorking is set before the worker runs, so the worker's own clear on a reply other than
        /// 201 is not overwritten afterwards. The loop exits immediately on 201 because the list is
        /// non-null, and on 400 because the flag is cleared. Example: a 404 makes the worker return
        /// false, the wait is skipped, and licenses comes back null with a false result.
        /// </summary>
        public bool GetLicenseFile(string url, string license_id, string hardware_code, out object licenses)
        {
            isWorking = true;
            bool bResult = false;
            bResult = GetLicenseFileInternal(url, license_id, hardware_code);
            if (bResult)
            {
                using (System.Timers.Timer timer = new System.Timers.Timer(timeout))
                {
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                    timer.Enabled = true;
                    while (LicensesFileList == null && isWorking) ;
                    timer.Enabled = false;
                }
            }//if
            licenses = LicensesFileList;
            return (bResult && LicensesFileResult != null)? true : false;
        }

        /// <summary>
        /// Returns the raw response body through licenseFileContent. It stays empty unless the
        /// worker returned true, and on 400 it is also empty because the worker cleared
        /// LicensesFileContentFull.
        /// </summary>
        public bool GetLicenseFile(string url, string license_id, string hardware_code, out string licenseFileContent)
        {
            licenseFileContent = string.Empty;

            isWorking = true;
            bool bResult = false;
            bResult = GetLicenseFileInternal(url, license_id, hardware_code);
            if (bResult)
            {
                using (System.Timers.Timer timer = new System.Timers.Timer(timeout))
                {
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                    timer.Enabled = true;
                    while (LicensesFileList == null && isWorking) ;
                    timer.Enabled = false;
                    if (LicensesFileResult != null)
                    {
                        licenseFileContent = LicensesFileContentFull;
                    }
                }
            }//if
            return (bResult && LicensesFileResult != null) ? true : false;
        }

        /// <summary>
        /// Writes the raw body to fileName with File.WriteAllText, which creates or overwrites the
        /// file. An exception from the write is not caught here and reaches the caller.
        /// </summary>
        public bool GetLicenseFile(string url, string license_id, string hardware_code, string fileName)
        {
            isWorking = true;
            bool bResult = false;
            bResult = GetLicenseFileInternal(url, license_id, hardware_code);
            if (bResult)
            {
                using (System.Timers.Timer timer = new System.Timers.Timer(timeout))
                {
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                    timer.Enabled = true;
                    while (LicensesFileList == null && isWorking) ;
                    timer.Enabled = false;
                    if (LicensesFileResult != null)
                    {
                        System.Diagnostics.Debug.WriteLine("LicensesFileResult: " + LicensesFileResult);
                        File.WriteAllText(fileName, LicensesFileContentFull);
                        logger.Info(string.Format("GetLicenseFile saved to the file: {0}", fileName));
                        System.Diagnostics.Debug.WriteLine(string.Format("GetLicenseFile saved to the file: {0}", fileName));
                    }//if
                    else
                    {
                        System.Diagnostics.Debug.WriteLine("LicensesFileResult: NULL");
                    }
                }
            }//if
            return (bResult && LicensesFileResult != null) ? true : false;
        }
        #endregion
        #region Patch InstanceCodes

        /// <summary>
        /// Sends a PATCH with the JSON body {"instance_key":"&lt;value&gt;"}, built by string
        /// concatenation, to url with no Authorization header. Returns true only for 200 OK.
        /// </summary>
        private async Task<bool> PatchInstanceCodeInternalAsync(string url, string license_id, string instance_key, string client_name)
        {
            HttpStatusCode? result = null;

            PatchInstanceCodeResult = null;
            PatchInstanceCodeContent = string.Empty;
            PatchInstanceCodeData = null;

            using (var client = new HttpClient())
            {
                try
                {
                    client.Timeout = TimeSpan.FromMilliseconds(this.timeout);

                    UriBuilder builder = new UriBuilder();
                    builder.Port = -1;
                    NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
                    query["instance_key"] = instance_key;
                    string json = "{\"instance_key\":\"" + instance_key + "\"}";

                    // Parsing url here makes a malformed address throw UriFormatException into the
                    // catch, which returns false.
                    Uri uri = new Uri(url);
                    // HttpMethod is built from the string PATCH and sent through SendAsync with a
                    // hand-built request message.
                    HttpMethod method = new HttpMethod("PATCH");
                    HttpRequestMessage request = new HttpRequestMessage(method, url)
                    {
                        Content = new StringContent(json.ToString(), Encoding.UTF8, "application/json")
                    };
                    logger.Debug(string.Format("building request content for PatchInstanceCodeInternal: {0}", request.Content.ToString()));

                    logger.Debug(string.Format("building request url for PatchInstanceCodeInternal: {0}", url));

                    var response = client.SendAsync(request).Result;
                    logger.Info("PatchInstanceCode request sent and response received");

                    var responseString = await response.Content.ReadAsStringAsync();
                    PatchInstanceCodeContent = responseString;
                    logger.Debug(string.Format("PatchInstanceCodeContent set to: {0}", responseString));

                    PatchInstanceCodeResult = response.StatusCode;
                    logger.Debug(string.Format("PatchInstanceCodeResult set to: {0}", response.StatusCode));

                    // A body that is not JSON throws into the catch after status and content have
                    // already been stored.
                    PatchInstanceCodeData = JsonConvert.DeserializeObject(responseString);
                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside PatchInstanceCodeInternal. ", e.Message);
                }
            }//using

            return (result == HttpStatusCode.OK) ? true : false;
        }//Task PatchInstanceCode

        /// <summary>
        /// Blocking counterpart of the async PATCH worker, leaving client.Timeout at its default.
        /// </summary>
        private bool PatchInstanceCodeInternal(string url, string license_id, string instance_key, string client_name)
        {
            HttpStatusCode? result = null;
            PatchInstanceCodeResult = null;
            PatchInstanceCodeContent = string.Empty;
            PatchInstanceCodeData = null;

            using (var client = new HttpClient())
            {
                try
                {
                    UriBuilder builder = new UriBuilder();
                    builder.Port = -1;
                    NameValueCollection query = HttpUtility.ParseQueryString(builder.Query);
                    query["instance_key"] = instance_key;
                    string json = "{\"instance_key\":\"" + instance_key + "\"}";

                    Uri uri = new Uri(url);
                    HttpMethod method = new HttpMethod("PATCH");
                    HttpRequestMessage request = new HttpRequestMessage(method, url)
                    {
                        Content = new StringContent(json.ToString(), Encoding.UTF8, "application/json")
                    };
                    logger.Debug(string.Format("building request content for PatchInstanceCodeInternal: {0}", request.Content.ToString()));

                    logger.Debug(string.Format("building request url for PatchInstanceCodeInternal: {0}", url));

                    var response = client.SendAsync(request).Result;
                    logger.Info("PatchInstanceCode request sent and response received");

                    var responseString = response.Content.ReadAsStringAsync().Result;
                    PatchInstanceCodeContent = responseString;
                    logger.Debug(string.Format("PatchInstanceCodeContent set to: {0}", responseString));

                    PatchInstanceCodeResult = response.StatusCode;
                    logger.Debug(string.Format("PatchInstanceCodeResult set to: {0}", response.StatusCode));

                    PatchInstanceCodeData = JsonConvert.DeserializeObject(responseString);
                    result = response.StatusCode;
                }
                catch (Exception e)
                {
                    logger.Error("Error inside PatchInstanceCodeInternal. ", e.Message);
                }
            }//using

            return (result == HttpStatusCode.OK) ? true : false;
        }//bool PatchInstanceCode
        #endregion

        #region PatchInstanceCode - external calls
        /// <summary>
        /// The license_key argument is passed on as instance_key, so its value is what the PATCH
        /// body carries.
        /// </summary>
        public async Task<bool> PatchInstanceCodeAsync(string url, string license_id, string license_key, string client_name)
        {
            return await PatchInstanceCodeInternalAsync(url, license_id, license_key, client_name);
        }
        #endregion

        #endregion
    }//class

}//ns
