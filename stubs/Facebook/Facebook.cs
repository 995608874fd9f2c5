// Stand-in for the Prime31 Facebook plug-in: a sign-in stand-in for the user that FacebookStandIn.User names; dialogs and posts are logged.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Prime31 {
	public static class FacebookStandIn {
		// "id;First;Last;email" of the user whose login succeeds; null or empty: every login fails.
		public static string User;

		internal static string[] Fields { get { return (User + ";;;").Split(';'); } }
	}

	public enum HTTPVerb { GET, POST }

	public enum FacebookSessionDefaultAudience { Friends }

	public class P31Error {
		public string message;
		public P31Error(string message) { this.message = message; }
	}

	public static class FacebookManager {
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<P31Error> reauthorizationFailedEvent;
		public static event Action<string> dialogCompletedWithUrlEvent;

		internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
		internal static void LoginFailed(P31Error error) { if (loginFailedEvent != null) loginFailedEvent(error); }
		internal static void ReauthorizationSucceeded() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
		internal static void ReauthorizationFailed(P31Error error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
		internal static void DialogCompleted(string url) { if (dialogCompletedWithUrlEvent != null) dialogCompletedWithUrlEvent(url); }
	}

	// Answers at once, inside the call, instead of after a round trip to the service.
	public static class FacebookCombo {
		static bool session;
		static List<object> permissions = new List<object>();

		public static void init() {}

		public static bool isSessionValid() { return session; }

		public static string getAccessToken() { return session ? "standin;" + FacebookStandIn.User : ""; }

		public static List<object> getSessionPermissions() { return session ? new List<object>(permissions) : null; }

		public static void loginWithReadPermissions(string[] perms) {
			if (string.IsNullOrEmpty(FacebookStandIn.User)) {
				Debug.Log("Facebook stand-in: login failed, no user set");
				FacebookManager.LoginFailed(new P31Error("no user set"));
				return;
			}
			session = true;
			permissions.AddRange(perms);
			Debug.Log("Facebook stand-in: logged in as " + FacebookStandIn.User);
			FacebookManager.SessionOpened();
		}

		public static void reauthorizeWithPublishPermissions(string[] perms, FacebookSessionDefaultAudience audience) {
			if (!session) { FacebookManager.ReauthorizationFailed(new P31Error("no session")); return; }
			permissions.AddRange(perms);
			FacebookManager.ReauthorizationSucceeded();
		}

		public static void logout() {
			session = false;
			permissions.Clear();
		}

		public static void showDialog(string method, Dictionary<string, string> parameters) {
			Debug.Log("Facebook stand-in: dialog " + method + " " + JsonMapper.ToJson(parameters));
			FacebookManager.DialogCompleted("fbconnect://success");
		}
	}

	public class Facebook {
		public static Facebook instance = new Facebook();

		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler) {
			graphRequest(path, verb, null, completionHandler);
		}

		// GET me... answers the user's fields; anything else (a feed post) is logged and answers an id.
		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler) {
			Debug.Log("Facebook stand-in: graph " + verb + " " + path + (parameters != null ? " " + JsonMapper.ToJson(parameters) : ""));
			string error = null;
			object result;
			string[] user = FacebookStandIn.Fields;
			if (!FacebookCombo.isSessionValid()) { error = "no session"; result = null; }
			else if (verb == HTTPVerb.GET && path.TrimStart('/').StartsWith("me"))
				result = new Dictionary<string, object> { { "id", user[0] }, { "first_name", user[1] }, { "last_name", user[2] }, { "email", user[3] }, { "name", user[1] + " " + user[2] } };
			else result = new Dictionary<string, object> { { "id", user[0] + "_post" } };
			if (completionHandler != null) completionHandler(error, result);
		}
	}

	public static class Utils {
		public static void logObject(object obj) { Debug.Log(ObjectDumper.Dump(obj)); }
	}

	public static class JsonExtensions {
		public static string toJson(Dictionary<string, object> obj) { return JsonMapper.ToJson(obj); }
	}
}
