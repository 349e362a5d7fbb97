using System;
using System.Globalization;
using System.Text;
using BestHTTP;
using BestHTTP.Forms;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using scene;
using scene.ui;
using UnityEngine;
using UnityEngine.Advertisements;
using UTNotifications;
using RuntimePlatform = UnityEngine.RuntimePlatform;
using SystemLanguage = UnityEngine.SystemLanguage;

namespace mercApp {
	public class App : MonoBehaviour {

		public static App instance;
		public static core.TimerController.Timer refreshTimer;
		
		public delegate void StartRequestDelegate();
		public static event StartRequestDelegate OnStartRequest;
		
		public delegate void EndRequestDelegate();
		public static event EndRequestDelegate OnEndRequest;
		
		private static readonly string BASE_URL = Environment.GetEnvironmentVariable("MERC_SERVER_URL") ?? "https://game-server.example/";
		private static readonly Uri REQUEST_URL        = new Uri(BASE_URL + "request/unity.rq.php");
		private static readonly TimeSpan REQUEST_TIMEOUT      = TimeSpan.FromSeconds(30);
		private static readonly TimeSpan CONNECT_TIMEOUT      = TimeSpan.FromSeconds(10);
		
		public static readonly string UNITYAD_ID_ANDROID      = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
		public static readonly string UNITYAD_ID_IOS          = "YOUR_UNITY_ADS_IOS_GAME_ID";
		
		public static readonly int     REQUEST_API_VERSION          = 1;
		public static readonly TimeSpan REQUEST_AUTO_REFRESH_MINUTES = TimeSpan.FromMinutes(5);

		public static TimeSpan serverTimeDelta = new TimeSpan(0);
		public static DateTime ServerNow {
			get { return (DateTime.UtcNow).Add(serverTimeDelta); }
		}
		
		public static CultureInfo Locale {
			get {
				switch (Application.systemLanguage) {
					case SystemLanguage.German:
						return CultureInfo.CreateSpecificCulture("de-DE");

					case SystemLanguage.French:
						return CultureInfo.CreateSpecificCulture("fr-FR");

					case SystemLanguage.Spanish:
						return CultureInfo.CreateSpecificCulture("es-ES");

					default:
						return CultureInfo.CreateSpecificCulture("en-US");
				}
			}
		}
		

		private Token _token;

		public void Awake() {
			if (SystemInfo.systemMemorySize < 768) {
				QualitySettings.SetQualityLevel(0);
			}
			instance = this;
			DontDestroyOnLoad(this);
			
			core.FacebookHelper.Init();
			
			InitUnityAds();

			if (Models.con != null || Models.user != null) {
				throw new InvalidOperationException("App::Awake() called more than once");
			}
			
			Models.InitManager();

			// Try to load constants from file.
			ChangeEventSource<Constants>    .SetData(Constants    .TryReadFromFile());
			ChangeEventSource<Localization> .SetData(Localization .TryReadFromFile());

			// On change handlers.
			ChangeEventSource<Constants>    .Changed += OnConstantsChanged;
			ChangeEventSource<Localization> .Changed += OnLocalizationChanged;

			_token = new Token();

			new InitApp().Run((data) => {
				this.HandlePush();
			});
		}

		private void HandlePush() {
			Manager.Instance.Initialize(false);
			Manager.Instance.OnSendRegistrationId += (string providerName, string registrationId) => {
				new SetDevicePush(providerName, registrationId).Run();
			};

			Manager.Instance.SetNotificationsEnabled(false);
		}
			
		
			

		private void OnApplicationPause(bool pauseStatus) {
			Manager.Instance.SetNotificationsEnabled(pauseStatus);

			if (!pauseStatus) {
				FacebookHelper.OnResume();
			}
		}

		private void OnConstantsChanged(object sender, ChangedArgs<Constants> e) {
			if (e.Old == null || e.Old.version < e.Now.version) {
				Debug.Log("writing con - updated " + e.Old?.version + " to " + e.Now.version);
				e.Now.SaveToFile();
			}
		}
		
		private void OnLocalizationChanged(object sender, ChangedArgs<Localization> e) {
			if (e.Old == null || e.Old.version < e.Now.version) {
				Debug.Log("writing i18n - updated " + e.Old?.version + " to " + e.Now.version);
				e.Now.SaveToFile();
			}
		}

		
		private void InitUnityAds() {
			try {
				if (Advertisement.isSupported) {
					string gameId = (Application.platform == RuntimePlatform.Android) ? UNITYAD_ID_ANDROID : UNITYAD_ID_IOS;
					Advertisement.Initialize(gameId, Debug.isDebugBuild);
				}
			} catch (Exception e) {
				Debug.Log(e.Message);
			}
		}

		public void SendRequest<T>(RequestAction<T> action) where T : Result {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				ShowNetworkNotReachable();
				return;
			}

			if (OnStartRequest != null) {
				OnStartRequest();
			}
			
			var request = new HTTPRequest(REQUEST_URL, HTTPMethods.Post, delegate(HTTPRequest req, HTTPResponse response) {
				if (OnEndRequest != null) {
					OnEndRequest();
				}
				handleHttpState(req.State);

				if (response == null || !response.IsSuccess) {
					action.OnHttpError(response);
				}
				else {
					Debug.Log("response " + response.DataAsText);
					
					StringBuilder errors = new StringBuilder();
					Response<T> result = null;
					try {
						result = JsonConvert.DeserializeObject<Response<T>>(response.DataAsText, new JsonSerializerSettings {
							Binder = action.GetBinder(),
							TypeNameHandling = TypeNameHandling.Auto,
							Error = (sender, args) => {
								ErrorContext ctx = args.ErrorContext;
								errors.Append(" - ").Append(ctx.OriginalObject).Append(": ").Append(ctx.Error.Message).AppendLine();
								ctx.Handled = true;
							}
						});
						if (result == null || result.result == null) {
							throw new JsonReaderException("response has no result");
						}
					} catch (JsonReaderException e) {
						result = null;
						action.OnJsonError(e);
					}
					
					if (errors.Length > 0) {
						Debug.Log("Json has errors:\n" + errors);
						#if UNITY_EDITOR
						Dialog.Show("DEBUG", "Json has errors:\n" + errors);
						#endif
					}
					
					if (result != null) {
						if (result.result.error) {
							action.OnError(result);
						}
						else {
							action.OnSuccess(result);
						}
					}
				}
				action.OnComplete();
			});
			request.ConnectTimeout = CONNECT_TIMEOUT;
			request.Timeout        = REQUEST_TIMEOUT;
			
			HTTPFormBase form = action.GetForm();
			form.AddField("token", _token.ToString());
			
			StringBuilder sb = new StringBuilder("request parameters = ");
			form.Fields.ForEach(delegate(HTTPFieldData f) {
				sb.Append(f.Name).Append("=").Append(f.Name == "token" ? "***" : f.Text).Append(" ");
			});
			Debug.Log(sb.ToString());
			
			request.SetForm(form);
			request.Send();
		}
		
		private void handleHttpState(HTTPRequestStates state) {
			switch (state) {
				case HTTPRequestStates.ConnectionTimedOut:
				case HTTPRequestStates.TimedOut:
				case HTTPRequestStates.Error:
					ShowNetworkNotReachable();
					break;

				default:
					// ignore
					break;
			}
		}

		private void ShowNetworkNotReachable() {
			if (Application.loadedLevelName != "Game") {
				var e = GameObject.FindGameObjectWithTag("errorController");
				if (e != null) {
					e.GetComponent<ErrorController>().ShowNetworkNotReachable();
				}
			}
			else if (Models.i18n == null) {
				Dialog.Show("Error", "Network is not reachable.");
			}
			else {
				Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errNetworkNotReachable"));
			}
		}
	}
}
