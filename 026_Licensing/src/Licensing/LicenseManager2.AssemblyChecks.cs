/*
 * Runs assembly and environment checks for a license manager. It tests whether a host product's
 * version matches an entry from Hostname, and finds the calling assembly as the first stack frame
 * whose assembly is not on a suffix exception list. It then compares that assembly's identity
 * field by field under the bits of Certificate, and checks that the caller's and this assembly's
 * files pass VerifyAssemblyFile. Most failures are stored in Errors under an ErrorKey and turned
 * into a stored boolean result rather than rethrown. LicenseAssembly is shared state:
 * FindCallingAssembly fills it only while it is null, so the first caller found stays for later
 * checks.
 */
namespace Licensing {
	using System;
	using System.Diagnostics;
	using System.Reflection;
	using System.Text.RegularExpressions;
	
	internal partial class LicenseManager2
	{
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool CheckEnvironment()
		{
			// Any exception that escapes MatchesHostVersion is swallowed, and the stored fallback
			// result below is returned.
			try
			{
				return MatchesHostVersion();
			}
			catch
			{
			}
			
			return BlobReader.ReadInt32(12220) != 0;
		}
		
		bool MatchesHostVersion()
		{
			Assembly hostAssembly;
			Type hostType;
			System.Reflection.PropertyInfo property;
			object registration;
			object product;
			object versionValue;
			string version;
			char[] separators;
			string[] hosts;
			
			try
			{
				// Walks a reflection chain: a static property of a host type, then two instance
				// properties, ending in a version value that is turned into a string. A null at
				// any step throws, and the catch below records it in Errors.
				hostAssembly = Assembly.LoadWithPartialName(StringTable.GetString(18923));
				hostType = hostAssembly.GetType(StringTable.GetString(18944));
				property = hostType.GetProperty(StringTable.GetString(18989), (System.Reflection.BindingFlags)BlobReader.ReadInt32(12224));
				registration = property.GetValue(null, null);
				property = registration.GetType().GetProperty(StringTable.GetString(19004), (System.Reflection.BindingFlags)BlobReader.ReadInt32(12228));
				product = property.GetValue(registration, null);
				property = product.GetType().GetProperty(StringTable.GetString(19019), (System.Reflection.BindingFlags)BlobReader.ReadInt32(12232));
				versionValue = property.GetValue(product, null);
				version = versionValue.ToString();
				separators = new char[BlobReader.ReadInt32(12236)];
				separators[BlobReader.ReadInt32(12240)] = (char)BlobReader.ReadInt32(12244);
				// Hostname is split on a one-character separator array. Each part plus a fixed
				// StringTable suffix goes through TextUtil.EscapePattern and becomes a regex
				// tested against the version text, and the first match returns at once.
				hosts = Hostname.Split(separators);
				for (int i = BlobReader.ReadInt32(12248); i < hosts.Length; i += BlobReader.ReadInt32(12256))
				{
					string pattern;
					Regex matcher;
					
					pattern = TextUtil.EscapePattern(hosts[i] + StringTable.GetString(19026));
					matcher = new Regex(pattern);
					
					if (matcher.IsMatch(version))
					{
						return BlobReader.ReadInt32(12252) != 0;
					}
				}
			}
			catch (Exception ex)
			{
				Errors[(ErrorKey)BlobReader.ReadInt32(12260)] = ex;
				return BlobReader.ReadInt32(12264) != 0;
			}
			
			return BlobReader.ReadInt32(12268) != 0;
		}
		
		/// <summary>
		/// The name is upper-cased before the suffix test, so the table entries are compared
		/// against the upper-case form. The first entry the name ends with returns one stored
		/// result, and no match returns the other.
		/// </summary>
		bool IsIgnoredAssembly(string assemblyName)
		{
			string[] exceptions;
			
			assemblyName = assemblyName.ToUpper();
			
			exceptions = new string[BlobReader.ReadInt32(12272)];
			exceptions[BlobReader.ReadInt32(12276)] = StringTable.GetString(19029);
			exceptions[BlobReader.ReadInt32(12280)] = StringTable.GetString(19062);
			exceptions[BlobReader.ReadInt32(12284)] = StringTable.GetString(19095);
			exceptions[BlobReader.ReadInt32(12288)] = StringTable.GetString(19128);
			exceptions[BlobReader.ReadInt32(12292)] = StringTable.GetString(19161);
			exceptions[BlobReader.ReadInt32(12296)] = StringTable.GetString(19194);
			exceptions[BlobReader.ReadInt32(12300)] = StringTable.GetString(19227);
			exceptions[BlobReader.ReadInt32(12304)] = StringTable.GetString(19260);
			exceptions[BlobReader.ReadInt32(12308)] = StringTable.GetString(19293);
			exceptions[BlobReader.ReadInt32(12312)] = StringTable.GetString(19326);
			
			for (int i = BlobReader.ReadInt32(12316); i < exceptions.Length; i += BlobReader.ReadInt32(12324))
			{
				
				if (assemblyName.EndsWith(exceptions[i]))
				{
					
					return BlobReader.ReadInt32(12320) != 0;
				}
			}
			
			return BlobReader.ReadInt32(12328) != 0;
		}
		
		/// <summary>
		/// Only searches while LicenseAssembly is null. Frames with no method or no declaring type
		/// are skipped. Any exception is swallowed, so LicenseAssembly can stay null, and both
		/// callers check for that.
		/// </summary>
		void FindCallingAssembly()
		{
			try
			{
				
				if (null == LicenseAssembly)
				{
					
					StackTrace st;
					int i;
					
					// The bool passed here decides whether the captured frames carry file and line
					// information.
					st = new StackTrace(BlobReader.ReadInt32(12332) != 0);
					
					for (i = BlobReader.ReadInt32(12336); i < st.FrameCount; i += BlobReader.ReadInt32(12340))
					{
						StackFrame frame;
						MethodBase method;
						Type t;
						
						frame = st.GetFrame(i);
						method = frame.GetMethod();
						
						if (null != method)
						{
							
							t = method.DeclaringType;
							
							if (null != t)
							{
								
								Assembly a;
								String an;
								
								a = t.Assembly;
								
								an = a.GetName().FullName;
								
								if (!IsIgnoredAssembly(an))
								{
									
									LicenseAssembly = a;
									
									break;
								}
							}
						}
					}
				}
			}
			catch {
			}
		}
		
		/// <summary>
		/// A missing caller is raised as an exception only so that the shared catch stores it in
		/// Errors before the fallback result is returned.
		/// </summary>
		internal virtual bool IsValidAssembly()
		{
			try
			{
				
				AssemblyName caller;
				
				FindCallingAssembly();
				
				if (null == LicenseAssembly)
				{
					
					throw new Exception(StringTable.GetString(19359));
				}
				
				caller = LicenseAssembly.GetName();
				
				return MatchesExpectedIdentity(caller);
			}
			catch (Exception ex)
			{
				
				Errors[(ErrorKey)BlobReader.ReadInt32(12344)] = ex;
			}
			
			return BlobReader.ReadInt32(12348) != 0;
		}
		
		/// <summary>
		/// Each bit of Certificate turns on one comparison: name, major, minor, build, revision or
		/// public key token. The first mismatch returns. With only the major bit set, a candidate
		/// of 2.5 and an expected 2.0 both have Major 2, so they reach the final return.
		/// </summary>
		internal bool MatchesExpectedIdentity(AssemblyName candidate)
		{
			if (0 != ((int)Certificate & BlobReader.ReadInt32(12352)))
				if (candidate.Name != AssemblyIdentity.Name)
					return BlobReader.ReadInt32(12356) != 0;
			
			if (0 != ((int)Certificate & BlobReader.ReadInt32(12360)))
				if (candidate.Version.Major != AssemblyIdentity.Version.Major)
					return BlobReader.ReadInt32(12364) != 0;
			
			if (0 != ((int)Certificate & BlobReader.ReadInt32(12368)))
				if (candidate.Version.Minor != AssemblyIdentity.Version.Minor)
					return BlobReader.ReadInt32(12372) != 0;
			
			if (0 != ((int)Certificate & BlobReader.ReadInt32(12376)))
				if (candidate.Version.Build != AssemblyIdentity.Version.Build)
					return BlobReader.ReadInt32(12380) != 0;
			
			if (0 != ((int)Certificate & BlobReader.ReadInt32(12384)))
				if (candidate.Version.Revision != AssemblyIdentity.Version.Revision)
					return BlobReader.ReadInt32(12388) != 0;
			
			// The token bytes are compared with RangesEqual using offsets and a length taken from
			// stored values.
			if (0 != ((int)Certificate & BlobReader.ReadInt32(12392)))
				if (!TextUtil.RangesEqual(candidate.GetPublicKeyToken(), BlobReader.ReadInt32(12396), AssemblyIdentity.GetPublicKeyToken(), BlobReader.ReadInt32(12400), BlobReader.ReadInt32(12404)))
					return BlobReader.ReadInt32(12408) != 0;
			
			return BlobReader.ReadInt32(12412) != 0;
		}
		
		/// <summary>
		/// The caller must exist and carry a non-empty public key before its file at Location is
		/// passed to VerifyAssemblyFile. Each failure is thrown and then recorded in Errors.
		/// </summary>
		internal virtual bool IsAssemblyTrusted()
		{
			try
			{
				
				byte[] key;
				string location;
				
				FindCallingAssembly();
				
				if (null == LicenseAssembly)
				{
					
					throw new Exception(StringTable.GetString(19539));
				}
				
				key = LicenseAssembly.GetName().GetPublicKey();
				
				if (TextUtil.IsEmpty((Array)key))
				{
					
					throw new Exception(StringTable.GetString(19745));
				}
				
				location = LicenseAssembly.Location;
				
				return VerifyAssemblyFile(location);
			}
			catch (Exception ex)
			{
				
				Errors[(ErrorKey)BlobReader.ReadInt32(12416)] = ex;
			}
			
			return BlobReader.ReadInt32(12420) != 0;
		}
		
		static bool IsRuntimeTypeMissing()
		{
			// Turns "Type.GetType returned null" into 1 or 0 and compares that with a stored
			// integer.
			return (null == Type.GetType(StringTable.GetString(19804)) ? 1 : 0) == BlobReader.ReadInt32(12424);
		}
		
		/// <summary>
		/// Checks this assembly rather than the caller. Its simple name must equal StringTable
		/// entry 1, and its token must be non-empty and equal to expectedKeyToken over
		/// expectedKeyToken.Length bytes. Only then is its file verified.
		/// </summary>
		internal virtual bool IsSelfAssemblyTrusted()
		{
			try
			{
				
				Assembly assembly;
				String location;
				AssemblyName name;
				
				byte[] key;
				
				assembly = typeof(LicenseManager2).Assembly;
				name = assembly.GetName();
				
				if (name.Name != StringTable.GetString(1)) {
					
					return BlobReader.ReadInt32(12452) != 0;
				}
				
				key = name.GetPublicKeyToken();
				
				if (TextUtil.IsEmpty((Array)key)) {
					
					return BlobReader.ReadInt32(12456) != 0;
				}
				
				if (!TextUtil.RangesEqual(key, BlobReader.ReadInt32(12460), expectedKeyToken, BlobReader.ReadInt32(12464), expectedKeyToken.Length)) {
					
					return BlobReader.ReadInt32(12468) != 0;
				}
				
				location = assembly.Location;
				
				return VerifyAssemblyFile(location);
			}
			catch (Exception ex) {
				
				Errors[(ErrorKey)BlobReader.ReadInt32(12472)] = ex;
				
			}
			
			return BlobReader.ReadInt32(12476) != 0;
		}
		
		/// <summary>
		/// Detaches the signal source first, then sets an error bit in LastError, then raises
		/// Signalled to any subscribers.
		/// </summary>
		internal void OnSignalled(object sender, EventArgs e)
		{
			ReleaseSignalSource();
			
			LastError |= (ErrorKey)BlobReader.ReadInt32(12480);
			
			if (null != signalled)
				signalled(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Each tick adds InstanceCount to Counter.Level. With InstanceCount 2 and PeriodDays 5,
		/// Level goes 2, 4, 6, so the third tick detaches errorRaiser, sets the error bit and
		/// raises ThresholdReached.
		/// </summary>
		internal void HandleTick(object sender, EventArgs e)
		{
			Counter.Level += InstanceCount;
			
			if (Counter.Level >= PeriodDays) {
				ReleaseThresholdSource();
				
				LastError |= (ErrorKey)BlobReader.ReadInt32(12484);
				
				if (null != errorHandler)
					errorHandler(this, EventArgs.Empty);
			}
		}
		
		public event EventHandler Signalled
		{
			// Synchronized accessors lock on the instance, so subscribe and unsubscribe calls to
			// signalled are serialized.
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				signalled += value;
			}
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				signalled -= value;
			}
		}
		
		/// <summary>
		/// Clearing firstLink after Detach makes repeated calls do nothing. Exceptions from Detach
		/// are swallowed.
		/// </summary>
		void ReleaseSignalSource()
		{
			try
			{
				
				if (firstLink != null)
				{
					
					firstLink.Detach();
					
					firstLink = null;
				}
			}
			catch {
			}
		}
		
		public event EventHandler ThresholdReached
		{
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				errorHandler += value;
			}
			[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				errorHandler -= value;
			}
		}
		
		void ReleaseThresholdSource()
		{
			try
			{
				
				if (errorRaiser != null)
				{
					
					errorRaiser.Detach();
					
					errorRaiser = null;
				}
			}
			catch {
			}
		}
		
		/// <summary>
		/// When release is true, handleSlot is unlocked with a stored argument before it is closed.
		/// The field is then cleared, so a second call does nothing.
		/// </summary>
		void CloseStream(bool release)
		{
			try
			{
				
				if (handleSlot != null)
				{
					
					if (release)
					{
						
						int released;
						
						released = handleSlot.Unlock(BlobReader.ReadInt32(12488));
					}
					
					handleSlot.Close();
					
					handleSlot = null;
				}
			}
			catch {
			}
		}
		
		/// <summary>
		/// Reading State may trigger validation through EnsureState before LastError is returned.
		/// </summary>
		public virtual ErrorKey State
		{
			get {
				
				EnsureState();
				
				return LastError;
			}
		}
		
		public Exception GetError(ErrorKey key)
		{
			// Returns null when the key has no stored entry.
			return Errors.ContainsKey(key) ? (Errors[key]) as Exception : null;
		}
		
		internal void EnsureState()
		{
			// Validate runs only while LastError equals a stored value. Its returned ErrorKey is
			// held only in a local.
			if ((int)LastError == BlobReader.ReadInt32(12492)) {
				
				ErrorKey result;
				
				result = Validate();
			}
		}
		
		/// <summary>
		/// The tracker is built on first access through the overridable CreateCounter and reused
		/// after that.
		/// </summary>
		internal UsageTracker Counter
		{
			get {
				if (null == cache)
					cache = CreateCounter();
				
				return cache;
			}
		}
		
		internal virtual UsageTracker CreateCounter()
		{
			return new UsageTracker(this);
		}
		
		/// <summary>
		/// Built lazily like Counter, through the overridable CreateTracker.
		/// </summary>
		internal PropertyStore ComplianceReporter
		{
			get {
				if (null == childLink)
					childLink = CreateTracker();
				
				return childLink;
			}
		}
		
		internal virtual PropertyStore CreateTracker()
		{
			return new PropertyStore(this);
		}
		
		/// <summary>
		/// Empty text gives DefaultValue. Otherwise ExtractValue looks up the value under
		/// StringTable entry 3093, the separator BuildKey also uses. A null result or a failed
		/// int.Parse, such as on "abc", gives the stored fallback.
		/// </summary>
		public virtual int ReadIntSetting(string text)
		{
			if (TextUtil.IsEmpty(text))
				return DefaultValue;
			
			try {
				string value;
				value = ExtractValue(text, StringTable.GetString(3093));
				if (null != value)
					return int.Parse(value);
				
			}
			catch {
			}
			
			return BlobReader.ReadInt32(12496);
		}
		
		/// <summary>
		/// Key and Tag are plain aliases for ServerUrl and ProxyUrl.
		/// </summary>
		public string Key {
			get {
				return ServerUrl;
			}
			set {
				ServerUrl = value;
			}
		}
		
		public string Tag {
			get {
				return ProxyUrl;
			}
			set {
				ProxyUrl = value;
			}
		}
		
		/// <summary>
		/// Joins LicenseKey, ServerUrl and ProxyUrl with StringTable entry 3093 between them. Array
		/// positions come from stored values, and string.Concat treats null parts as empty.
		/// </summary>
		string BuildKey()
		{
			string[] parts;
			
			parts = new string[BlobReader.ReadInt32(12500)];
			parts[BlobReader.ReadInt32(12504)] = LicenseKey;
			parts[BlobReader.ReadInt32(12508)] = StringTable.GetString(3093);
			parts[BlobReader.ReadInt32(12512)] = ServerUrl;
			parts[BlobReader.ReadInt32(12516)] = StringTable.GetString(3093);
			parts[BlobReader.ReadInt32(12520)] = ProxyUrl;
			
			return string.Concat(parts);
		}
	}	
}
