using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Collections.Generic;
using SOLNOTEC.Support;
using SOLNOTEC.BaseClass;

namespace SOLNOTEC.Devices
{
	/// <summary>SOLNOTEC driver for Ecobee thermostats, using the public cloud REST API (api.ecobee.com/1).</summary>
	/// <remarks>
	/// Authentication: the driver refreshes a stored refresh token or, failing that, signs in with the account name and
	/// password (OAuth 2.0 authorization code flow with PKCE). The access token is renewed once it has expired.
	/// The refresh token is handed to the app (via <see cref="onToken" />) so the connection survives restarts.
	/// Thermostat data is polled at a fixed interval, and new or changed thermostats are published as <see cref="EcobeeHVAC" /> devices.
	/// </remarks>
	public partial class SOLNOTECEcobee : SOLNOTECBaseActions
	{
		/// <summary>Base URL of the ecobee cloud API.</summary>
		public const string cApiUrl = "https://api.ecobee.com/1/"; // Ecobee cloud API.
		/// <summary>Base URL of the ecobee authentication service.</summary>
		public const string cAuthUrl = "https://auth.ecobee.com/"; // Ecobee authentication service.
		/// <summary>OAuth client identifier registered with ecobee for this app.</summary>
		public const string cClientId = "YOUR_ECOBEE_CLIENT_ID"; // OAuth client identifier (registered with ecobee).
		/// <summary>Redirect URI registered with the OAuth application.</summary>
		public const string cRedirect = "https://www.ecobee.com/home/authCallback"; // Redirect URI registered with the OAuth application.
		/// <summary>OAuth audience requested from ecobee.</summary>
		public const string cAudience = "https://prod.ecobee.com/api/v1"; // OAuth audience requested from ecobee.
		/// <summary>OAuth scope requested from ecobee.</summary>
		public const string cScope = "openid offline_access smartWrite piiWrite piiRead smartRead deleteGrants"; // OAuth scope requested from ecobee.
		/// <summary>HTTP form media type used for ecobee sign-in posts.</summary>
		public const string cForm = "application/x-www-form-urlencoded"; // HTTP form content type used for the ecobee sign-in posts.
		/// <summary>Default registered thermostat selection included in API requests.</summary>
		public const string cSelection = "{\"selection\":{\"selectionType\":\"registered\",\"includeRuntime\":\"true\",\"includeSettings\":\"true\",\"includeProgram\":\"true\",\"includeEvents\":\"true\",\"includeEquipmentStatus\":\"true\"}}"; // Requested thermostat selection.

		SOLNOTECHttp oCloudApi;          // Authenticated client for the public ecobee API.
		SOLNOTECPolling oPolling;
		readonly object oSession = new object();
		string strUser = string.Empty;
		string strPassword = string.Empty;
		string strAccessToken = string.Empty;
		DateTime oTokenUntil = DateTime.MinValue;
		int iPollingSeconds = 180;    // Poll interval in seconds.
		string strRefreshToken = string.Empty;
		string strApiUrl = cApiUrl;
		string strAuthUrl = cAuthUrl;

		/// <summary>Called with the refresh token whenever it is obtained or rotated, so the application can store it and later links can avoid a new sign-in.</summary>
		public Action<String> onToken;
		/// <summary>
		/// Also the lock object for device access in setConsole and AddOrUpdateDevice.
		/// </summary>
		Dictionary<string, EcobeeHVAC> dicDevices = new Dictionary<string, EcobeeHVAC>(); // Exposed through the Devices property; populated during processing.

		/// <summary>Creates an ecobee driver instance; call Link before requesting data, and persist the refresh token via onToken so sign-in is only needed once.</summary>
		public SOLNOTECEcobee() {
		}

		/// <summary>Poll interval in seconds (default 180; 0 disables polling).</summary>
		public override int pollingSeconds {
			get { return iPollingSeconds; }
			set { iPollingSeconds = value; }
		}

		/// <summary>Base URL of the ecobee cloud API (default cApiUrl).</summary>
		public string apiUrl {
			get { return strApiUrl; }
			set { strApiUrl = value; }
		}

		/// <summary>Base URL of the ecobee authentication service (default cAuthUrl).</summary>
		public string authUrl {
			get { return strAuthUrl; }
			set { strAuthUrl = value; }
		}

		/// <summary>Latest refresh token - set by the application (via Link) and updated whenever the token is rotated on refresh.</summary>
		public string refreshToken {
			get { return strRefreshToken; }
			private set {
				strRefreshToken = value;
			}
		}

		/// <summary>Thermostats discovered by GetDevices, keyed by ecobee identifier.</summary>
		public Dictionary<string, EcobeeHVAC> Devices {
			get { return dicDevices; }
			private set {
				dicDevices = value;
			}
		}



		/// <summary>Routes driver diagnostics to the supplied console callback.</summary>
		/// <param name="console">Console callback for diagnostic output, or null to disable it.</param>
		public void setConsole(Action<string> console) {
			onConsole = console;
			if (onConsole != null) onConsole("setConsole");
			if (oCloudApi != null) oCloudApi.onConsole = console;
			if (oPolling != null) oPolling.onConsole = console;
			lock (Devices) {
				foreach (EcobeeHVAC oThermostat in Devices.Values) oThermostat.onConsole = console;
			}
		}

		/// <summary>Connects the ecobee account; when a usable refresh token is supplied, no interactive sign-in occurs.</summary>
		/// <param name="username">ecobee account user name.</param>
		/// <param name="password">ecobee account password.</param>
		/// <returns>True when the connection, polling setup, and sign-in completed successfully.</returns>
		/// <param name="token">A refresh token saved from a previous sign-in to reuse; an empty string triggers an interactive sign-in.</param>
		public bool Link(string username, string password, string token = "") {
			if (onConsole != null) onConsole($"Link {username} polling={pollingSeconds}");
			try {
				if (onBegin != null) onBegin();
				// Polling is stopped before the session fields are reset, so an old timer cannot
				// poll with half-replaced state.
				CloseDown();
				// The user name is trimmed, but the password is kept exactly as given, so leading
				// or trailing spaces reach ecobee unchanged.
				strUser = (username ?? "").Trim();
				strPassword = password ?? "";
				refreshToken = (token ?? "").Trim();
				strAccessToken = string.Empty;
				oTokenUntil = DateTime.MinValue;

				// User name and password are required even when a refresh token is supplied.
				// Authenticate falls back to signing in with them whenever the refresh fails.
				if (strUser.Length == 0 || strPassword.Length == 0) {
					if (onInvalidLogin != null) onInvalidLogin();
					return false;
				}

				if (oCloudApi != null) oCloudApi.Dispose();
				oCloudApi = new SOLNOTECHttp(bauth: false, bcookies: true);
				oCloudApi.onConsole = onConsole;
				oCloudApi.onException = onException;
				oCloudApi.Link(apiUrl, timeoutSeconds: 20);
				lock (oSession) {
					if (!Authenticate()) return false;
				}
				// A failed first device read fails Link before polling starts or isLinked is set.
				if (!GetDevices()) return false;
				StartPolling();
				isLinked = true;
				if (onEnd != null) onEnd();
				return true;
			} catch (Exception e) {
				if (onException != null) onException("Link", e);
			}
			return false;
		}


		/// <summary>Stops background work and shuts this driver down.</summary>
		public override void Dispose() {
			if (onConsole != null) onConsole("Dispose");
			CloseDown();
			// With the client nulled, later Api calls return null without sending anything.
			oCloudApi?.Dispose();
			oCloudApi = null;
			isLinked = false;
		}

		#region Authentication helpers

		/// <summary>PKCE helper - Base64url encoding without padding.</summary>
		static string Base64Url(byte[] aBytes) {
			// Base64url as used by PKCE: '+' becomes '-', '/' becomes '_', and trailing '='
			// padding is dropped.
			return Convert.ToBase64String(aBytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>oAuth helper - joins key/value pairs into a form-encoded body.</summary>
		static string FormPost(string[] aPairs) {
			StringBuilder oBody = new StringBuilder();
			// Elements are read as key/value pairs; an odd trailing element is ignored. A null
			// value is sent as an empty string.
			for (int iKey = 0; iKey + 1 < aPairs.Length; iKey += 2) {
				if (oBody.Length > 0) oBody.Append('&');
				oBody.Append(Uri.EscapeDataString(aPairs[iKey])).Append('=').Append(Uri.EscapeDataString(aPairs[iKey + 1] ?? ""));
			}
			return oBody.ToString();
		}

		/// <summary>oAuth helper - pulls a value out of the query string or a hidden form field of a response.</summary>
		static string FormValue(Uri oUrl, string strHtml, string strName) {
			// strName is inserted into the pattern as a regular expression, so names must not
			// contain regex metacharacters. The query string is searched first, and its value
			// stops at '&', '#', a quote or whitespace.
			Match oMatch = Regex.Match(oUrl?.Query ?? "", strName + @"=([^&#""'\s]+)");
			if (oMatch.Success) return Uri.UnescapeDataString(oMatch.Groups[1].Value);
			// The hidden-field match needs the name attribute to come before the value attribute.
			// If neither search matches, the result is an empty string.
			oMatch = Regex.Match(strHtml ?? "", "name\\s*=\\s*[\"']" + strName + @"[\""'][^>]*value\s*=\s*[\""']([^""']+)");
			return oMatch.Success ? WebUtility.HtmlDecode(oMatch.Groups[1].Value) : "";
		}


		/// <summary>Obtains a token - refreshes the stored one if possible, otherwise signs in interactively.</summary>
		bool Authenticate() {
			if (onConsole != null) onConsole($"Authenticate - have refresh token {refreshToken.Length > 0}");
			// Any failed refresh, including a network failure, falls back to a full sign-in with
			// the stored credentials.
			if (refreshToken.Length > 0 && RefreshToken()) return true;
			return Authorize();
		}


		/// <summary>Stores a token response - access token with its expiry baked in, plus the (maybe rotated) refresh token.</summary>
		bool StoreToken(EcobeeJSONToken oToken) {
			if (onConsole != null) onConsole($"StoreToken expiresIn={oToken?.expires_in}");
			if (string.IsNullOrEmpty(oToken?.access_token)) return false;
			strAccessToken = oToken.access_token;
			// The access token counts as expired 120 seconds before ecobee says it does, but never
			// less than 60 seconds from now. For example, expires_in 3600 gives 3480 s, expires_in
			// 100 gives 60 s, and a missing expires_in is treated as 3600.
			oTokenUntil = DateTime.UtcNow.AddSeconds(Math.Max(60, (oToken.expires_in ?? 3600) - 120)); // Refresh a little early.
			oCloudApi?.AddBearerAuthentication(strAccessToken);
			// onToken fires only when a non-empty refresh token differs from the stored one. A
			// response that repeats the same token or leaves it out keeps the current one and
			// raises no callback.
			if (!string.IsNullOrEmpty(oToken.refresh_token) && oToken.refresh_token != refreshToken) {
				refreshToken = oToken.refresh_token;
				// When called from Link or Api, this runs on the caller's thread while oSession is
				// held. The handler should not call back into Api or Link from another thread and
				// wait for it.
				if (onToken != null) onToken(refreshToken);
			}
			return true;
		}

		/// <summary>
		/// Each refresh or sign-in uses its own auth client, which the caller disposes after the
		/// exchange.
		/// </summary>
		SOLNOTECHttp MakeAuthClient() {
			SOLNOTECHttp oClient = new SOLNOTECHttp(bauth: true, bcookies: false);
			oClient.onConsole = onConsole;
			oClient.onException = onException;
			oClient.Link(authUrl, timeoutSeconds: 20);
			return oClient;
		}

		/// <summary>Exchanges a stored refresh token for a fresh access token (rotating the refresh token as ecobee requires).</summary>
		bool RefreshToken() {
			if (onConsole != null) onConsole("Refreshing the access token");
			using (SOLNOTECHttp oClient = MakeAuthClient()) {
				Dictionary<string, string> oForm = new Dictionary<string, string> {
					{ "grant_type", "refresh_token" },
					{ "refresh_token", refreshToken },
					{ "client_id", cClientId },
				};
				EcobeeJSONToken oToken = oClient.postJSON<EcobeeJSONToken>("token", oForm, replace: 1);
				if (StoreToken(oToken)) return true;
				HttpStatusCode? oStatus = oClient.Response?.StatusCode;
				// Only 400, 401 and 403 clear the refresh token. A timeout or server error keeps
				// it, so a later Authenticate can try the refresh again.
				if (oStatus == HttpStatusCode.BadRequest || oStatus == HttpStatusCode.Unauthorized || oStatus == HttpStatusCode.Forbidden) {
					if (onConsole != null) onConsole($"Refresh token rejected ({(int?)oStatus}) - a new sign-in is required");
					refreshToken = ""; // Unusable: make Link prompt for a new sign-in next time.
				}
			}
			return false;
		}

		/// <summary>Signs in interactively: PKCE code flow against auth.ecobee.com, reading the hidden form fields from each page, and taking the authorization code back off the redirect to the app's callback.</summary>
		bool Authorize() {
			if (onConsole != null) onConsole($"Signing in as {strUser}");
			try {
				// PKCE: verifier/challenge - ecobee will not pair the two requests otherwise.
				byte[] oVerifierData = new byte[64];
				using (RNGCryptoServiceProvider oRandom = new RNGCryptoServiceProvider()) oRandom.GetBytes(oVerifierData);
				string strVerifier = Base64Url(oVerifierData);
				string strChallenge;
				// The S256 challenge is the Base64url SHA-256 of the verifier's ASCII bytes. The
				// 32-byte hash gives 43 characters.
				using (SHA256 oSha = SHA256.Create()) strChallenge = Base64Url(oSha.ComputeHash(Encoding.ASCII.GetBytes(strVerifier)));

				using (SOLNOTECHttp oClient = MakeAuthClient()) {
					string strAuthorize = FormPost(new[] {
						"response_type", "code", "client_id", cClientId, "redirect_uri", cRedirect, "scope", cScope,
						"audience", cAudience, "code_challenge", strChallenge, "code_challenge_method", "S256",
					});

					// 1) Authorize - no credentials; this leads to the login page.
					string strHtml = oClient.getString("authorize?" + strAuthorize);
					Uri oPage = oClient.landed(ref strHtml);
					if (oPage == null || !oPage.AbsolutePath.Contains("authorize")) {
						if (onError != null) onError($"Unexpected ecobee response at sign-in ({oPage?.AbsolutePath ?? "no response"})");
						return false;
					}

					// 2) Submit the account name - ecobee gathers the account name first and the password afterwards.
					strHtml = oClient.postString(oPage.AbsoluteUri, FormPost(new[] {
						"code_verification_uri", FormValue(oPage, strHtml, "code_verification_uri"),
						"login.email", strUser,
					}));
					oPage = oClient.landed(ref strHtml);
					if (oPage == null || !oPage.AbsolutePath.Contains("sign-in-method")) {
						if (onError != null) onError("Unexpected ecobee response while signing in (the account details may be incorrect)");
						if (onInvalidLogin != null) onInvalidLogin();
						return false;
					}

					// 3) Submit the name again together with the password.
					strHtml = oClient.postString(oPage.AbsoluteUri, FormPost(new[] {
						"code_verification_uri", FormValue(oPage, strHtml, "code_verification_uri"),
						"login.email", strUser, "login.password", strPassword,
					}));
					oPage = oClient.landed(ref strHtml);
					string strPath = oPage?.AbsolutePath ?? "";
					// Passing null HTML means the code is taken only from the redirect's query
					// string, never from the page body.
					string strCode = FormValue(oPage, null, "code");                             // The code is handed back on the redirect.
					// The error, password and multi-factor pages are checked before the missing
					// code, so the user gets the specific reason instead of the generic message.
					if (strPath.Contains("error")) {
						if (onError != null) onError("ecobee rejected the account details");
						if (onInvalidLogin != null) onInvalidLogin();
						return false;
					}
					if (strPath.Contains("sign-in-method")) {                                     // The password was rejected.
						if (onError != null) onError("ecobee did not accept the password for that account");
						if (onInvalidLogin != null) onInvalidLogin();
						return false;
					}
					if (strPath.Contains("mfa")) {                                                // Multi-factor authentication that holds the code back until approved/entered.
						if (onError != null) onError("ecobee asked for multi-factor authentication - complete it in a browser (or use 'Remember this browser'), then link again");
						if (onInvalidLogin != null) onInvalidLogin();
						return false;
					}
					if (strCode.Length == 0) {
						if (onError != null) onError($"No authorization code in the response ({strPath})");
						return false;
					}

					// 4) Redeem the authorization code (and the verifier behind its challenge) for the token.
					Dictionary<string, string> oForm = new Dictionary<string, string> {
						{ "grant_type", "authorization_code" },
						{ "code", strCode },
						{ "code_verifier", strVerifier },
						{ "client_id", cClientId },
						{ "redirect_uri", cRedirect },
					};
					EcobeeJSONToken oToken = oClient.postJSON<EcobeeJSONToken>("token", oForm, replace: 1);
					if (StoreToken(oToken)) return true;
					if (onError != null) onError($"Could not obtain an access token ({(int?)oClient.Response?.StatusCode})");
				}
			} catch (Exception e) {
				if (onException != null) onException("ecobee sign-in", e);
			}
			return false;
		}
		#endregion

		#region API helpers (requests, responses, error handling)

		/// <summary>Reads the ecobee status code out of a API response (negative when unreadable).</summary>
		int ApiStatusCode() {
			try {
				// The body of the last response is read; a missing, unparsable or code-less status
				// gives -1.
				int? iCode = oCloudApi.getContentJSON<EcobeeJSONResponse>()?.status?.code;
				return iCode ?? -1;
			} catch {
				return -1;
			}
		}

		/// <summary>Sends one API request - result is JSON - reporting any error; an expired or rejected token triggers a new authentication and one retry.</summary>
		T Api<T>(string strPath, Func<T> oRequest) where T : class {
			if (onConsole != null) onConsole($"Api {strPath}");
			// Authentication and the request share one lock, so a poll and a command cannot rotate
			// the refresh token or swap the bearer header at the same time.
			lock (oSession) {
				if (oCloudApi == null) return null;
				// oTokenUntil is MinValue after Link until StoreToken succeeds. Any call before
				// then authenticates first.
				if (DateTime.UtcNow >= oTokenUntil && !Authenticate()) {
					isOnline = false; return null;
				}
				for (int iTry = 0; iTry < 2; iTry++) {
					T oResult = oRequest();
					HttpStatusCode? oStatus = oCloudApi.Response?.StatusCode;
					// Only HTTP 200 counts as online. Any other status, or no response, marks the
					// driver offline.
					isOnline = oStatus == HttpStatusCode.OK;
					if (isOnline) return oResult;
					int iEcobeeStatus = ApiStatusCode();
					// Re-authentication is attempted only on the first try. If the retried request
					// is rejected again, it falls through and is reported as a failed request.
					if ((oStatus == HttpStatusCode.Unauthorized || oStatus == HttpStatusCode.Forbidden
							|| (oStatus == HttpStatusCode.InternalServerError && (iEcobeeStatus == 14 || iEcobeeStatus == 1 || iEcobeeStatus == 16))) && iTry == 0) {
						// 14 = token expired - refresh it; any other rejection drops the refresh token so a new sign-in follows.
						onConsole?.Invoke($"{strPath}: not authenticated ({(int?)oStatus}, ecobee {iEcobeeStatus}) - authenticate again and retry");
						if (iEcobeeStatus != 14) {
							refreshToken = "";
						}
						if (Authenticate()) continue;
						return null;
					}
					// A 429 is only logged, not raised through onError, because the next poll
					// repeats the request anyway.
					if (oStatus == (HttpStatusCode)429) onConsole?.Invoke($"{strPath}: rate limited - retrying on the next poll");
					else onError?.Invoke($"{strPath}: request failed ({(oStatus.HasValue ? ((int)oStatus.Value).ToString() : "no response")}{(iEcobeeStatus >= 0 ? $", ecobee {iEcobeeStatus}" : "")})");
					return null;
				}
			}
			return null;
		}

		/// <summary>Raises add/update callbacks for one ecobee thermostat.</summary>
		void AddOrUpdateDevice(EcobeeJSONThermostat oThermostat) {
			if (onConsole != null) onConsole($"AddOrUpdateDevice {oThermostat?.identifier}");
			// A thermostat without an identifier cannot be keyed and is skipped.
			if (string.IsNullOrEmpty(oThermostat?.identifier)) return;
			EcobeeHVAC oDevice;
			bool bNew;
			// The dictionary is locked only for the lookup and insert. Refresh and the callbacks
			// run after the lock is released.
			lock (Devices) {
				bNew = !Devices.TryGetValue(oThermostat.identifier, out oDevice);
				if (bNew) {
					oDevice = new EcobeeHVAC(this, oThermostat);
					oDevice.onConsole = onConsole;
					oDevice.onException = onException;
					Devices[oThermostat.identifier] = oDevice;
				}
			}
			bool bChanged = oDevice.Refresh(oThermostat);
			// A new device raises only onAdd, even if Refresh reported changes. An existing one
			// raises onUpdate only when Refresh reports a change.
			if (bNew) {
				if (onConsole != null) onConsole($"Updating {oDevice}");
				onAdd?.Invoke(oDevice);
			} else if (bChanged) {
				onUpdate?.Invoke(oDevice);
			}
		}
		#endregion

		#region Polling

		/// <summary>Starts timer-driven polling when PollingSeconds is greater than zero.</summary>
		void StartPolling() {
			if (onConsole != null) onConsole($"StartPolling {pollingSeconds}");
			if (pollingSeconds <= 0) return;
			oPolling = new SOLNOTECPolling();
			oPolling.onConsole = onConsole;
			oPolling.onException = onException;
			oPolling.onTimedout = Poll;
			// For example, pollingSeconds 10 polls every 30 s. Zero or a negative value never gets
			// here.
			oPolling.Start(Math.Max(30, pollingSeconds)); // At least 30 seconds between polls.
		}

		/// <summary>Stops polling and releases any temporary polling resources owned by the driver.</summary>
		void CloseDown() {
			if (onConsole != null) onConsole("CloseDown");
			oPolling?.Dispose();
			oPolling = null;
		}

		/// <summary>Polls ecobee for current thermostat data and publishes devices that need updates.</summary>
		public void Poll() {
			if (onConsole != null) onConsole("Poll");
			bool bOk = GetDevices();
			// Poll can also be called directly or after CloseDown; without a polling timer the
			// result is not reported.
			if (oPolling == null) return;
			if (bOk) oPolling.Succeeded();
			else oPolling.Failed();
		}
		#endregion

		/// <summary>Sends one thermostat function (its type and parameters) in the "functions" list of an update.</summary>
		bool command(EcobeeHVAC oDevice, string strType, Dictionary<string, object> oParams) {
			Dictionary<string, object> oFunction = new Dictionary<string, object> {
				{ "type", strType }, { "params", oParams },
			};
			// A single function is sent as a one-element "functions" array.
			return update(oDevice, strType, "functions", new[] { oFunction });
		}

		/// <summary>Sets the hold type (and hold hours) from the device's hold action.</summary>
		static void holdFunction(EcobeeHVAC oDevice, Dictionary<string, object> oParams) {
			// Any other hold action, including null, falls through to "dateTime". "holdHours"
			// always uses 4 hours.
			switch (oDevice.holdAction) {
				case "nextTransition":
					oParams["holdType"] = "nextTransition"; break;
				case "indefinite":
					oParams["holdType"] = "indefinite"; break;
				case "holdHours":
					oParams["holdType"] = "holdHours"; oParams["holdHours"] = 4; break;
				default:
					oParams["holdType"] = "dateTime"; break;
			}
		}

		/// <summary>Sets the thermostat mode (Heat/Cool/Auto/Off/Auxiliary).</summary>
		public bool setMode(EcobeeHVAC device, string mode) {
			if (onConsole != null) onConsole($"setMode {device?.Name} {mode}");
			// An empty mode sends nothing and returns false.
			if (string.IsNullOrEmpty(mode)) return false;
			Dictionary<string, object> oSettings = new Dictionary<string, object> { { "hvacMode", mode } };
			return update(device, "setMode", "thermostat", new Dictionary<string, object> {
				{ "settings", oSettings },
			});
		}

		/// <summary>Sets the heat/cool hold temperatures (and optionally the fan), with the hold type taken from the device's hold action.</summary>
		public bool setHold(EcobeeHVAC device, int heat, int cool, string fan) {
			if (onConsole != null) onConsole($"setHold {device?.Name} heat={heat} cool={cool} fan={fan}");
			if (device == null) return false;
			Dictionary<string, object> oParams = new Dictionary<string, object>();
			holdFunction(device, oParams);
			oParams["heatHoldTemp"] = heat;
			oParams["coolHoldTemp"] = cool;
			if (!string.IsNullOrEmpty(fan)) oParams["fan"] = fan;
			return command(device, "setHold", oParams);
		}

		/// <summary>Applies one of the thermostat's built-in comfort settings ("Home", "Away", etc.) as a hold - "climateRef" is the raw climateRef of the thermostat's program.</summary>
		public bool setClimateHold(EcobeeHVAC device, string climateRef) {
			if (onConsole != null) onConsole($"setClimateHold {device?.Name} {climateRef}");
			if (device == null || string.IsNullOrEmpty(climateRef)) return false;
			Dictionary<string, object> oParams = new Dictionary<string, object>();
			holdFunction(device, oParams);
			oParams["holdClimateRef"] = climateRef;
			return command(device, "setHold", oParams);
		}

		/// <summary>Returns the thermostat to its program, ending all holds.</summary>
		public bool resumeProgram(EcobeeHVAC device) {
			if (onConsole != null) onConsole($"resumeProgram {device?.Name}");
			return command(device, "resumeProgram", new Dictionary<string, object> { { "resumeAll", true } });
		}

		/// <summary>Reads the registered thermostats with their runtime, settings, program, events and equipment status.</summary>
		EcobeeJSONThermostats getDetailedThermostats() {
			// The selection JSON is URL-escaped because it travels in the query string.
			return oCloudApi.getJSON<EcobeeJSONThermostats>("thermostat?format=json&json=" + Uri.EscapeDataString(cSelection));
		}

	}
}
