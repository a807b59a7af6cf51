/*
 * Shows a full-screen popup that promotes other apps, driven by Firebase Remote Config. Awake
 * starts a fetch, and Update hands the finished task to OnParametersFetched on the main thread.
 * UpdateParameters then fills the per-id URL, image and package maps and the four per-trigger
 * event lists, and counts a session once per launch. The host calls one of the Check*Condition
 * methods at each trigger point; before the data arrives, that call is deferred and Update retries
 * it once. A matching event is marked as shown in PlayerPrefs, its image is downloaded, an
 * impression is logged and the panel fades in. Close and download clicks fade it out and raise the
 * C# events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Firebase.Analytics;
using Firebase.RemoteConfig;

using Velterel.Notifications;

namespace Velterel.CrossPromo {

	public class CrossPromoManager : MonoBehaviour {

		private const string TEST_IMAGE_URL = "https://storage.example/promo-images/cross-promotion-en-01.png?alt=media&token=TOKEN_PLACEHOLDER";

		/// <summary>
		/// Each prefix is joined to an id from promo_ids_unity, so id "7" reads "promo_url_7",
		/// "promo_image_7", "promo_events_7" and "promo_package_7".
		/// </summary>
		private const string PROMO_URL_PREFIX = "promo_url_";
		private const string PROMO_IMAGE_PREFIX = "promo_image_";
		private const string PROMO_EVENTS_PREFIX = "promo_events_";
		private const string PROMO_PACKAGE_PREFIX = "promo_package_";

		/// <summary>
		/// These go into the PlayerPrefs flags that mark an event as shown, in the form sessionKey
		/// + "_" + name + promoId + "_" + appStatus. Wildcard entries and session-specific entries
		/// use different names.
		/// </summary>
		private const string STORED_WILDCARD_NAME = "CrossP_WildcardUsed_";
        private const string STORED_EVENT_NAME = "CrossP_EventUsed_";

		private const string DEFAULT_SESSION_KEY = "CrossPromo_CurrentSessionKey";
		/// <summary>
		/// PlayerPrefs key holding the name of the session-count key. The next launch reads it in
		/// InitFirebase before any fetch completes.
		/// </summary>
		private const string LOCAL_SESSION_KEY = "Velterel_CrossPromo_Session_Key";

        /// <summary>
        /// OnDownloadClick raises m_OnParentalGateMustOpen for events that are not PARENT_GATE.
        /// m_OnUserWantsToQuit follows a close-triggered promo once it hides or its image fails.
        /// m_OnPromoClosed fires after each completed hide fade.
        /// </summary>
        public event Action m_OnParentalGateMustOpen;
		public event Action m_OnUserWantsToQuit;
		public event Action m_OnPromoClosed;

		[SerializeField]
		private Button m_CloseBtn;
		[SerializeField]
		private Button m_DownloadBtn;
		[SerializeField]
		private GameObject m_Background;
		[SerializeField]
		private Text m_DebugText;

        /// <summary>
        /// Set by the first Awake; Awake on any later instance skips all setup.
        /// </summary>
        private static CrossPromoManager m_Instance;

		public static CrossPromoManager Instance {
			get {
				return m_Instance;
			}
		}

		/// <summary>
		/// Set by UpdateParameters once a non-empty promo id list is processed, and cleared by
		/// Refresh. While false, the Check methods defer instead of evaluating.
		/// </summary>
		private bool m_IsInitialized = false;
		private RawImage m_RawImg;

		public enum PromoEventType {OPEN, CLOSE, PURCHASE, PARENT_GATE};
		/// <summary>
		/// One token of a promo_events_ value. sessionCount 0 marks a wildcard that may fire in any
		/// session, and appStatus keeps the raw token for flag keys and the analytics label.
		/// </summary>
		private struct PromoEvent {
			public string promoId;
			public int sessionCount;
			public PromoEventType eventType;
			public string appStatus;

			/// <summary>
			/// This is not an override, so it runs only when called on a PromoEvent-typed value, as
			/// the logging here does.
			/// </summary>
			public string ToString() {
				return "* < PromoId: " + this.promoId + ", sessionCount: " + this.sessionCount + ", evenType: " + this.eventType + " >";
			}
		}

		/// <summary>
		/// The event whose promo is loading or on screen; OnDownloadClick reads its id, status and
		/// type.
		/// </summary>
		private PromoEvent m_CurrentEvent;

		/// <summary>
		/// Launch count stored under m_CurrentSessionCountKey, restored and incremented once per
		/// component lifetime.
		/// </summary>
		private int m_CurrentSessionCount = 0;
		private string m_CurrentPromoURL;
		/// <summary>
		/// Also prefixes every shown flag. A new session key from Remote Config therefore starts at
		/// count 1 and makes every event eligible again.
		/// </summary>
		private string m_CurrentSessionCountKey;

		private string[] m_TagApps;

		private CanvasGroup m_CanvasGroup;

		/// <summary>
		/// Keyed by promo id and filled only for ids that passed the package check in
		/// UpdateParameters.
		/// </summary>
		private Dictionary<string, string> m_PromoURLs;// {"id", "url"};
		private Dictionary<string, string> m_ImageURLs;// {"id", "url"};
		private Dictionary<string, string> m_PackageNames;// {"id", "packageName"};

		/// <summary>
		/// Kept in Remote Config order; a Check method starts the first eligible event it finds.
		/// </summary>
		private List<PromoEvent> m_OpenPromoEvents;
		private List<PromoEvent> m_ClosePromoEvents;
		private List<PromoEvent> m_PurchasePromoEvents;
		private List<PromoEvent> m_ParentGatePromoEvents;

		/// <summary>
		/// Time.unscaledTime of the latest deferred check, shared by all four flags, so a later
		/// deferral overwrites an earlier one's time.
		/// </summary>
		private float m_DelayedTime = 0;
		private bool m_HasDelayedOpen = false;
		private bool m_HasDelayedClose = false;
		private bool m_HasDelayedPurchase = false;
		private bool m_HasDelayedGate = false;

		/// <summary>
		/// m_AlreadyLaunched keeps the session-key update and count increment to one run, even when
		/// Refresh fetches again.
		/// </summary>
		private bool m_UserWantsToQuit = false;
		private bool m_AlreadyLaunched = false;

		/// <summary>
		/// Written by the fetch continuation and read then cleared by Update. volatile makes the
		/// write visible across threads.
		/// </summary>
		private volatile System.Threading.Tasks.Task m_FetchedTask;

		/// <summary>
		/// The RawImage is found including inactive children because SetActivate hides it. The
		/// panel starts hidden until a promo shows.
		/// </summary>
		void Awake () {
			if (!m_Instance) {
				m_Instance = this;
				m_RawImg = GetComponentInChildren<RawImage>(true);
				m_CanvasGroup = GetComponent<CanvasGroup>();
				m_CloseBtn.onClick.AddListener(this.OnCloseClick);
				m_DownloadBtn.onClick.AddListener(this.OnDownloadClick);
				m_PromoURLs = new Dictionary<string, string>();
				m_ImageURLs = new Dictionary<string, string>();
                m_PackageNames = new Dictionary<string, string>();
				m_OpenPromoEvents = new List<PromoEvent>();
				m_PurchasePromoEvents = new List<PromoEvent>();
				m_ClosePromoEvents = new List<PromoEvent>();
				m_ParentGatePromoEvents = new List<PromoEvent>();
				InitFirebase();
				SetActivate(false);
			}
        }

		void OnDestroy() {
			m_CloseBtn.onClick.RemoveListener(this.OnCloseClick);
			m_DownloadBtn.onClick.RemoveListener(this.OnDownloadClick);
		}

        /// <summary>
        /// With no stored key name, GetString returns an empty string, and IncreaseSessionCount
        /// then counts nothing. TimeSpan.Zero asks Remote Config to fetch regardless of cached data
        /// age.
        /// </summary>
        void InitFirebase() {
			m_CurrentSessionCountKey = PlayerPrefs.GetString(LOCAL_SESSION_KEY);
			Debug.Log("> m_CurrentSessionCountKey: " + m_CurrentSessionCountKey);
			System.Threading.Tasks.Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
			// ContinueWith may run the callback off the main thread, so it only hands the task
			// to Update, which applies the parameters on the main thread.
			fetchTask.ContinueWith(task => { m_FetchedTask = task; });
		}

		/// <summary>
		/// PlayerPrefs.Save flushes at once, so the count survives if the app is killed later.
		/// </summary>
		void SaveSession() {
			PlayerPrefs.SetInt(m_CurrentSessionCountKey, m_CurrentSessionCount);
			PlayerPrefs.Save();

			Debug.Log("CrossPromoManager.SaveSession() --> CurrentSessionCount: " + m_CurrentSessionCount);
		}

		void RestoreSession() {
			// Defaults to 0 when the key was never written, so the first launch under a key counts
			// as 1 after the increment.
			m_CurrentSessionCount = PlayerPrefs.GetInt (m_CurrentSessionCountKey, 0);
			Debug.Log("CrossPromoManager.RestoreSession() --> CurrentSessionCount: " + m_CurrentSessionCount);
		}

		/// <summary>
		/// The task status is only logged; LastFetchStatus decides. Only Success reaches
		/// UpdateParameters, so after a failed or pending fetch m_IsInitialized stays false and
		/// deferred checks expire.
		/// </summary>
		void OnParametersFetched(System.Threading.Tasks.Task fetchTask) {
			if (fetchTask.IsCanceled) {
				Debug.Log("Fetch canceled.");
			} else if (fetchTask.IsFaulted) {
				Debug.Log("Fetch encountered an error.");
			} else if (fetchTask.IsCompleted) {
				Debug.Log("Fetch completed successfully!");
			}

			var info = FirebaseRemoteConfig.Info;
			switch (info.LastFetchStatus) {
			case LastFetchStatus.Success:
				// Activation must come before the GetValue calls so UpdateParameters reads the
				// newly fetched values.
				FirebaseRemoteConfig.ActivateFetched();
				Debug.Log(String.Format("Remote data loaded and ready (last fetch time {0}).", info.FetchTime));
				UpdateParameters();
				break;
			case LastFetchStatus.Failure:
				switch (info.LastFetchFailureReason) {
				case FetchFailureReason.Error:
					Debug.Log("Fetch failed for unknown reason");
					break;
				case FetchFailureReason.Throttled:
					Debug.Log("Fetch throttled until " + info.ThrottledEndTime);
					break;
				}
				break;
			case LastFetchStatus.Pending:
				Debug.Log("Latest Fetch call still pending.");
				break;
			}
		}

		void UpdateParameters() {
			string promoIdsStr = FirebaseRemoteConfig.GetValue ("promo_ids_unity").StringValue;
			// Empty entries are dropped, so "a,,b" gives ["a", "b"] and an empty string gives no
			// ids.
			string[] promoIds = promoIdsStr.Split (new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
			string tagApps = FirebaseRemoteConfig.GetValue ("promo_unity_tagapps").StringValue;

			// A non-empty remote session key that differs from the stored one replaces it and is
			// persisted, before the count is restored and incremented under it.
			if (!m_AlreadyLaunched) {
				m_AlreadyLaunched = true;
				string sessionKeyValue = FirebaseRemoteConfig.GetValue ("promo_unity_session_key").StringValue;
				Debug.Log ("*** promo_unity_session_key: " + sessionKeyValue);
				if (!string.IsNullOrEmpty (sessionKeyValue) && m_CurrentSessionCountKey != sessionKeyValue) {
					m_CurrentSessionCountKey = sessionKeyValue;
					PlayerPrefs.SetString (LOCAL_SESSION_KEY, m_CurrentSessionCountKey);
				}

				IncreaseSessionCount ();
			}

			Debug.Log ("*** promoIdsStr: " + promoIdsStr);

			// With no ids, m_IsInitialized stays false and Check calls keep deferring, though app
			// tagging below still runs.
			if(promoIds.Length > 0) {
				foreach (string id in promoIds) {
					string packageKey = PROMO_PACKAGE_PREFIX + id;
					string packageValue = FirebaseRemoteConfig.GetValue (packageKey).StringValue;
					Debug.Log ("### packageValue: " + packageValue + ", isCurrentApp? " + Application.bundleIdentifier.Contains (packageValue));
					// Contains matches substrings, so an empty package value matches any bundle
					// identifier and that id is skipped. Skipped ids get no URLs, images or
					// events.
					if (Application.bundleIdentifier.Contains (packageValue) || IsAppInstalled (packageValue)) {
						continue;
					}
					Debug.Log ("Next!");
					// Missing URL, image or events values below only log an error; the id keeps
					// whatever entries were found.
					m_PackageNames [id] = packageValue;

					string urlKey = PROMO_URL_PREFIX + id;
					string promoValue = FirebaseRemoteConfig.GetValue (urlKey).StringValue;

					if (!string.IsNullOrEmpty (promoValue)) {
						Debug.Log ("* Added promoValue: " + promoValue + " with Id: " + id);
						m_PromoURLs [id] = promoValue;
					} else {
						Debug.LogError ("CrossPromoManager.UpdateParameters() --> Error: Couldn't find any promo with Id " + id);
					}

					string imageKey = PROMO_IMAGE_PREFIX + id;
					string imageValue = FirebaseRemoteConfig.GetValue (imageKey).StringValue;
					
					if (!string.IsNullOrEmpty (imageValue)) {
						Debug.Log ("* Added imageValue: " + imageValue + " with Id: " + id);
						m_ImageURLs [id] = imageValue;
					} else {
						Debug.LogError ("CrossPromoManager.UpdateParameters() --> Error: Couldn't find any image with Id " + id);
					}

					string eventsKey = PROMO_EVENTS_PREFIX + id;
					string eventsValue = FirebaseRemoteConfig.GetValue (eventsKey).StringValue;

					if (!string.IsNullOrEmpty (eventsValue)) {
						// ExtractEvents appends to the lists; Refresh is what empties them before
						// a new fetch.
						ExtractEvents (eventsValue, id);
					} else {
						Debug.LogError("CrossPromoManager.UpdateParameters() --> Error: Couldn't find any events with Id " + id);
					}
				}
				// Set even if every id was skipped, in which case Check calls return false instead
				// of deferring.
				m_IsInitialized = true;
			}

			TagVelterelApps (tagApps);
		}

		/// <summary>
		/// Expects comma-separated "&lt;session&gt;_&lt;type&gt;" tokens. For example,
		/// "3_abrir,0_purchase" gives an OPEN event for session 3 and a wildcard PURCHASE event.
		/// Tokens that do not split into exactly two parts are ignored.
		/// </summary>
		void ExtractEvents(string eventsStr, string id) {
			Debug.Log ("<<< eventsStr: " + eventsStr);
			string[] events = eventsStr.Split (new char[]{','}, StringSplitOptions.RemoveEmptyEntries);

			foreach (string ev in events) {
				string[] parameters = ev.Split (new char[]{'_'}, StringSplitOptions.RemoveEmptyEntries);

				Debug.Log("* Event extracted: " + ev + ", parameters.Length: " + parameters.Length);

				if(parameters.Length == 2) {
					PromoEvent newEvent;
					newEvent.promoId = id;
					newEvent.sessionCount = 0;
					// Any type text other than "abrir", "cerrar" or "purchase" becomes
					// PARENT_GATE; "2_gate", for example, is a PARENT_GATE event for session 2.
					newEvent.eventType = (parameters[1] == "abrir" ? PromoEventType.OPEN :
					               (parameters[1] == "cerrar" ? PromoEventType.CLOSE :
					               	(parameters[1] == "purchase" ? PromoEventType.PURCHASE : PromoEventType.PARENT_GATE)));
					newEvent.appStatus = ev;
					// TryParse sets its out value to 0 on failure, so a token like "x_abrir"
					// becomes a wildcard event.
					if(!Int32.TryParse(parameters[0], out newEvent.sessionCount)) {
						Debug.Log("Could not parse session count with string " + parameters[0]);
					}

					Debug.Log(newEvent.ToString());

					switch(newEvent.eventType) {
					case PromoEventType.OPEN:
						Debug.Log("En la bolsa!");
						m_OpenPromoEvents.Add(newEvent);
						break;
					case PromoEventType.CLOSE:
						m_ClosePromoEvents.Add(newEvent);
						break;
					case PromoEventType.PURCHASE:
						Debug.Log("Comprador!");
						m_PurchasePromoEvents.Add(newEvent);
						break;
					case PromoEventType.PARENT_GATE:
						m_ParentGatePromoEvents.Add(newEvent);
						break;
					default:
						Debug.LogError("CrossPromoManager.ExtractEvents() --> Error: unknown event type");
						break;
					}
				}
			}
		}

        /// <summary>
        /// For each comma-separated package, sets the Firebase user property
        /// "installed_&lt;package&gt;" to "True" or "False", and sends the same map through
        /// NotificationManager. A package listed twice makes Dictionary.Add throw.
        /// </summary>
        private void TagVelterelApps(string tagApps)
        {
			if (!string.IsNullOrEmpty (tagApps)) {
				m_TagApps = tagApps.Split (new char[]{ ',' }, StringSplitOptions.RemoveEmptyEntries);

				Dictionary<string, string> customTags = new Dictionary<string, string> ();
				foreach (string app in m_TagApps) {
					bool isInstalled = IsAppInstalled (app);
					SetUserProperty ("installed_" + app, "" + isInstalled);
					customTags.Add ("installed_"+app, ""+isInstalled);
					Debug.Log ("App: " + app + ", Installed: " + isInstalled);
				}

				if (customTags.Count > 0) {
					NotificationManager.SendUserTags (customTags);
				}
			}
		}

		/// <summary>
		/// SetAsLastSibling draws the panel above its sibling UI. The fade-in runs only when the
		/// image object is inactive, so a second Show while visible changes nothing.
		/// </summary>
		private void Show() {
			transform.SetAsLastSibling();
			if (!m_RawImg.gameObject.activeSelf) {
				this.SetActivate (true);
				m_CanvasGroup.alpha = 0;
				m_CanvasGroup.DOFade (1.0f, 0.6f);
			}
		}

		/// <summary>
		/// Deactivation and both events wait for the 0.6 second fade to finish, with the quit event
		/// raised before the closed event.
		/// </summary>
		private void Hide() {
			m_CanvasGroup.DOFade (0, 0.6f).OnComplete (() => {
				SetActivate(false);
				if(m_UserWantsToQuit) {
					m_UserWantsToQuit = false;
					if(m_OnUserWantsToQuit != null) {
						m_OnUserWantsToQuit();
					}
				}
				if(m_OnPromoClosed != null) {
					m_OnPromoClosed();
				}
			});
		}

		/// <summary>
		/// On a download error nothing is shown and m_OnPromoClosed is not raised, but a pending
		/// quit request is. On success the texture and URL are stored before the delay; the
		/// parent-gate check passes 1 second.
		/// </summary>
		private IEnumerator DownloadImageAndShow(string imageUrl, string promoUrl, float delay=0) {
			WWW request = new WWW (imageUrl);
			yield return request;

			if (!string.IsNullOrEmpty (request.error)) {
				Debug.LogError ("CrossPromoManager Error: " + request.error);

				if (m_UserWantsToQuit) {
					m_UserWantsToQuit = false;
					if (m_OnUserWantsToQuit != null) {
						m_OnUserWantsToQuit();
					}
				}
				yield break;
			}
		
			m_RawImg.texture = request.texture;
			m_CurrentPromoURL = promoUrl;

			yield return new WaitForSeconds (delay);
			SendImpressionEvent (m_CurrentEvent.promoId, m_CurrentEvent.appStatus);
			Show();
		}

		/// <summary>
		/// Image and background are toggled together; the CanvasGroup alpha is handled separately
		/// by Show and Hide.
		/// </summary>
		private void SetActivate( bool isActive ) {
			m_RawImg.gameObject.SetActive( isActive );
			m_Background.SetActive( isActive );
		}

		/// <summary>
		/// Impressions and clicks share one event name and differ by the "action" prefix; the label
		/// carries the raw event token.
		/// </summary>
		void SendImpressionEvent(string promoId, string appStatus) {
			FirebaseAnalytics.LogEvent ("Popup_CrossPromo", new Parameter[] {new Parameter("action", "Impression-" + promoId), new Parameter("label", appStatus)});
		}
		void SendClickEvent(string promoId, string appStatus) {
			FirebaseAnalytics.LogEvent ("Popup_CrossPromo", new Parameter[] {new Parameter("action", "Click-" + promoId), new Parameter("label", appStatus)});
		}

		void Update() {
			System.Threading.Tasks.Task fetched = m_FetchedTask;
			if (fetched != null) {
				m_FetchedTask = null;
				OnParametersFetched(fetched);
			}

			// Only one deferred kind is handled per frame, in the order open, close, purchase,
			// gate. Each is retried once if within 5 seconds of deferral; a deferral at 10.0 is
			// retried up to 15.0. Its flag is cleared either way.
			if (m_IsInitialized) {
				if (m_HasDelayedOpen) {
					if (Time.unscaledTime <= m_DelayedTime + 5) { // a reasonable enough time to accept
						CheckOpenCondition ();
					}

					m_HasDelayedOpen = false;
				} else if (m_HasDelayedClose) {
					if (Time.unscaledTime <= m_DelayedTime + 5) { // a reasonable enough time to accept
						CheckCloseCondition ();
					}

					m_HasDelayedClose = false;
				} else if (m_HasDelayedPurchase) {
					if (Time.unscaledTime <= m_DelayedTime + 5) { // a reasonable enough time to accept
						CheckPurchaseCondition ();
					}
					
					m_HasDelayedPurchase = false;
				} else if (m_HasDelayedGate) {
					if (Time.unscaledTime <= m_DelayedTime + 5) { // a reasonable enough time to accept
						CheckParentGateCondition ();
					}
					
					m_HasDelayedGate = false;
				}
			}
		}

		/// <summary>
		/// Uses the Android PackageManager through JNI. getPackageInfo throws when the package is
		/// absent, and any exception is read as not installed.
		/// </summary>
		public static bool IsAppInstalled(string bundleID) {
			Debug.Log("Checking if " + bundleID + " is installed");

			AndroidJavaClass  up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
	
			try {
				packageManager.Call<AndroidJavaObject> ("getPackageInfo", bundleID, 0);
				Debug.Log("App found!");
	
				return true;
			} catch (Exception e) {
				Debug.Log(e.Message);
				Debug.Log("App NOT found!");
	
				return false;
			}
		}

		/// <summary>
		/// With no session key, the count stays 0, so only wildcard events can match.
		/// </summary>
		void IncreaseSessionCount() {
			if (!string.IsNullOrEmpty (m_CurrentSessionCountKey)) {
				RestoreSession ();
				m_CurrentSessionCount++;
				SaveSession ();
			}
		}

		public void OnCloseClick() {
			this.Hide();
		}

		/// <summary>
		/// A PARENT_GATE event opens its URL right away; any other type hands control to
		/// m_OnParentalGateMustOpen subscribers without opening the URL here.
		/// </summary>
		public void OnDownloadClick() {
			SendClickEvent (m_CurrentEvent.promoId, m_CurrentEvent.appStatus);

			this.Hide();

			if (m_CurrentEvent.eventType != PromoEventType.PARENT_GATE) {
				if(m_OnParentalGateMustOpen != null) {
					m_OnParentalGateMustOpen();
				}
			} else {
				OpenPromoURL();
			}
		}
		
		/// <summary>
		/// m_CurrentPromoURL is set by the last successful image download, so calling this before
		/// any promo was shown passes null.
		/// </summary>
		public void OpenPromoURL() {
			Application.OpenURL( m_CurrentPromoURL );
		}

		public void SetUserProperty(string key, string value) {
			Debug.Log("CrossPromoManager.SetUserPropery() --> key: " + key + ", value: " + value);
			FirebaseAnalytics.SetUserProperty( key, value );
		}


		/// <summary>
		/// Clears parsed data and refetches. m_AlreadyLaunched is not reset, so the session count
		/// is not incremented again.
		/// </summary>
		public void Refresh() {
			m_IsInitialized = false;

			m_PromoURLs.Clear();
			m_ImageURLs.Clear();
            m_PackageNames.Clear();
			m_OpenPromoEvents.Clear();
			m_ClosePromoEvents.Clear();
			m_PurchasePromoEvents.Clear();
			m_ParentGatePromoEvents.Clear();
			InitFirebase();
		}

		/// <summary>
		/// A true result means a promo started loading, not that it is visible yet. The flag is
		/// written before the download, so a failed download does not let that event retry.
		/// </summary>
		public bool CheckOpenCondition() {
			Debug.Log ("CheckOpenCondition()");

			if (!m_IsInitialized) {
				m_HasDelayedOpen = true;
				m_DelayedTime = Time.unscaledTime;
				return false;
			}

			Debug.Log("$$$$ m_OpenPromoEvents.Count: " + m_OpenPromoEvents.Count);
			for (int i = 0; i < m_OpenPromoEvents.Count; i++) {
				PromoEvent ev = m_OpenPromoEvents [i];
				Debug.Log (">>> Checking with current session count: " + m_CurrentSessionCount + " " + ev.ToString ());
				// A wildcard fires at most once per session key, in whatever session first checks
				// it.
				if (ev.sessionCount == 0) { // sessión comodín
					string key = m_CurrentSessionCountKey + "_" + STORED_WILDCARD_NAME + ev.promoId + "_" + ev.appStatus;

					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId]));
							return true;
						}
					}
				} else if (m_CurrentSessionCount == ev.sessionCount) { // Esta sesión es para este evento
					// For session key "s1", id "7" and token "3_abrir", the key is
					// "s1_CrossP_EventUsed_7_3_abrir".
					string key = m_CurrentSessionCountKey + "_" + STORED_EVENT_NAME + ev.promoId + "_" + ev.appStatus;

					// A matching session event without an image or URL ends the whole check with
					// false, so later events in the list are not tried.
					if (!m_ImageURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckOpenCondition() --> Error: There is no image for id " + ev.promoId);
						return false;
					}

					if (!m_PromoURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckOpenCondition() --> Error: There is no url for id " + ev.promoId);
						return false;
					}

					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId]));
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Works like CheckOpenCondition, but it also sets m_UserWantsToQuit, so
		/// m_OnUserWantsToQuit follows once the promo hides.
		/// </summary>
		public bool CheckCloseCondition() {
			Debug.Log ("CheckCloseCondition()");
			
			if (!m_IsInitialized) {
				m_HasDelayedClose = true;
				m_DelayedTime = Time.unscaledTime;
				return false;
			}

			for (int i = 0; i < m_ClosePromoEvents.Count; i++) {
				PromoEvent ev = m_ClosePromoEvents [i];
				if (ev.sessionCount == 0) { // sessión comodín
					string key = m_CurrentSessionCountKey + "_" + STORED_WILDCARD_NAME + ev.promoId + "_" + ev.appStatus;
					
					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId]));
							// If the image download fails, Hide never runs, so the quit request
							// is raised by DownloadImageAndShow instead.
							m_UserWantsToQuit = true;
							return true;
						}
					}
				} else if (m_CurrentSessionCount == ev.sessionCount) { // Esta sesión es para este evento
					string key = m_CurrentSessionCountKey + "_" + STORED_EVENT_NAME + ev.promoId + "_" + ev.appStatus;
					
					if (!m_ImageURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckCloseCondition() --> Error: There is no image for id " + ev.promoId);
						return false;
					}
					
					if (!m_PromoURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckCloseCondition() --> Error: There is no url for id " + ev.promoId);
						return false;
					}
					
					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId]));
							m_UserWantsToQuit = true;
							return true;
						}
					}
				}
			}

			return false;
		}
		
		
		/// <summary>
		/// Same selection and flagging as CheckOpenCondition, applied to PURCHASE events.
		/// </summary>
		public bool CheckPurchaseCondition() {
			Debug.Log ("CheckPurchaseCondition()");
			
			if (!m_IsInitialized) {
				m_HasDelayedPurchase = true;
				m_DelayedTime = Time.unscaledTime;
				return false;
			}
			for (int i = 0; i < m_PurchasePromoEvents.Count; i++) {
				PromoEvent ev = m_PurchasePromoEvents [i];
				Debug.Log (">>> Checking with current session count: " + m_CurrentSessionCount + " " + ev.ToString ());
				if (ev.sessionCount == 0) { // sessión comodín
					string key = m_CurrentSessionCountKey + "_" + STORED_WILDCARD_NAME + ev.promoId + "_" + ev.appStatus;
					
					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId]));
							return true;
						}
					}
				} else if (m_CurrentSessionCount == ev.sessionCount) { // Esta sesión es para este evento
					string key = m_CurrentSessionCountKey + "_" + STORED_EVENT_NAME + ev.promoId + "_" + ev.appStatus;
					
					if (!m_ImageURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckPurchaseCondition() --> Error: There is no image for id " + ev.promoId);
						return false;
					}
					
					if (!m_PromoURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckPurchaseCondition() --> Error: There is no url for id " + ev.promoId);
						return false;
					}
					
					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId]));
							return true;
						}
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Same as CheckOpenCondition for PARENT_GATE events, but the impression and Show wait 1
		/// second after the image loads.
		/// </summary>
		public bool CheckParentGateCondition() {
			Debug.Log ("CheckParentGateCondition()");
			
			if (!m_IsInitialized) {
				m_HasDelayedGate = true;
				m_DelayedTime = Time.unscaledTime;
				return false;
			}

			for (int i = 0; i < m_ParentGatePromoEvents.Count; i++) {
				PromoEvent ev = m_ParentGatePromoEvents [i];
				if (ev.sessionCount == 0) { // sessión comodín
					string key = m_CurrentSessionCountKey + "_" + STORED_WILDCARD_NAME + ev.promoId + "_" + ev.appStatus;
					
					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId], 1f));
							return true;
						}
					}
				} else if (m_CurrentSessionCount == ev.sessionCount) { // Esta sesión es para este evento
					string key = m_CurrentSessionCountKey + "_" + STORED_EVENT_NAME + ev.promoId + "_" + ev.appStatus;
					
					if (!m_ImageURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckParentGateCondition() --> Error: There is no image for id " + ev.promoId);
						return false;
					}
					
					if (!m_PromoURLs.ContainsKey (ev.promoId)) {
						Debug.LogError ("CrossPromoManager.CheckParentGateCondition() --> Error: There is no url for id " + ev.promoId);
						return false;
					}
					
					if (PlayerPrefs.GetInt (key, 0) == 0) {
						if (!IsAppInstalled (m_PackageNames [ev.promoId])) {
							PlayerPrefs.SetInt (key, 1);
							m_CurrentEvent = ev;
							StartCoroutine (DownloadImageAndShow (m_ImageURLs [ev.promoId], m_PromoURLs [ev.promoId], 1f));
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
