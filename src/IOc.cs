/*
 * Sends requests to one server endpoint. Each request is a JSON string that gets a text prefix and
 * a random mirrored key, is encrypted and hex-encoded, and goes in a single form field "c". Queued
 * sends go into the shared wwwcalls list under wwwcallLock. Update starts a waiting coroutine for
 * the head call only while the static state is idle or ok, so replies are handled one at a time in
 * queue order. When onWWWerror is set, a failed head call stays queued, and the host must call
 * resendLastErrorousWWWcall or clearLastErrorousWWWcall to move on. Error reports take a separate
 * path that skips the queue.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
public class IOc : MonoBehaviour
{

	/// <summary>
	/// Set in Awake; the static send methods use it to start coroutines.
	/// </summary>
	public static IOc me;
	public enum State { idle, connect, ok, error }
	/// <summary>
	/// connect means a coroutine owns the head call; Update starts a new one only from idle or ok.
	/// </summary>
	static State state = State.idle;

	/// <summary>
	/// When set, a failed call stays at the head of the queue with state left at connect until it
	/// is resent or cleared; when null, the failed call is dropped.
	/// </summary>
	public static System.Action onWWWerror;

	/// <summary>
	/// Replaced in Awake by four random capital letters and put in front of every error tag.
	/// </summary>
	static string session = "abcd";

	public static string ioURL = "game-server.example/connect/io.php";
	static string trackImagePath = "game-server.example/connect/tracks/";
	static string storagePath = "game-server.example/connect/admin/";

	public static string langJSONPath = "game-server.example/connect/admin/_storage/game/";

	/// <summary>
	/// Pending calls in send order; index 0 is the one being waited on. Every access is guarded by
	/// wwwcallLock.
	/// </summary>
	public static List<WWWcall>  wwwcalls = new List<WWWcall>();
	public static object wwwcallLock = new object();

	/// <summary>
	/// Set from the request's error value each time WaitForIORequest finishes a call.
	/// </summary>
	public static string errorString = string.Empty;

	public static IOc.State getState() { return state; }

	public static string GetImagePath()
	{
		return getProtocollForIO() + trackImagePath;
	}

	public static string GetStoragePath()
	{
		return getProtocollForIO() + storagePath;
	}

	public static string  GetIOPath() {

		return getProtocollForIO() + ioURL;
	}

	public static string GetLangJSONPath()
	{
		return getProtocollForIO() + langJSONPath;

	}

	static string getProtocollForIO()
	{
		return "http://";
	}

	void Awake() {

		me = this;
		// Random.Range with ints excludes the upper bound, so 'Z' + 1 lets 'Z' be drawn; each of
		// the four letters is 'A' to 'Z', giving a session such as "KQAZ".
		session = char.ConvertFromUtf32(Random.Range('A', 'Z' + 1)) + char.ConvertFromUtf32(Random.Range('A', 'Z' + 1)) + char.ConvertFromUtf32(Random.Range('A', 'Z' + 1)) + char.ConvertFromUtf32(Random.Range('A', 'Z' + 1));
		log("IOc.session = "+session);
	}



	public static void saveError(string tag, string message)
	{
		if (!me)
			me = new IOc();

		// With session "KQAZ", the tag "Memory Warning" becomes "(KQAZ) Memory Warning"; tag and
		// message are JSON-escaped, so quotes in them cannot break the command.
		tag = "(" + session + ") " + tag;
		me.internsaveError("{\"cmd\":\"saveError\",\"tag\":\"" + SimpleJSON.JSONNode.Escape(tag) + "\",\"message\":\"" + SimpleJSON.JSONNode.Escape(message) + "\" }");
	}

	void internsaveError(string s) {

		// Build low-level WWWForm
		// which will be posted as multipart/form-data
		WWWForm form = new WWWForm();
		form.AddField("c", doStuff(s));
		// This request is not added to wwwcalls, so it neither waits for nor blocks the queue, and
		// its reply is only logged.
		WWW www = new WWW(GetIOPath(), form);


		log("IOc.internsaveError: starting Coroutine...");
		StartCoroutine(WaitForIOerrorRequest(www));
	}

	IEnumerator WaitForIOerrorRequest(WWW www)
	{
		yield return www;
		if (www.error == null) {
			log("IOc.WaitForIORequest.OK:");

		}
		else {
			log("IOc.WaitForIORequest.ERROR." + www.error);
		}


	}

	public static void SendEncryptedDict( Dictionary<string,string> d, System.Action<string> callback)
	{
		if (!me)
			me = new IOc();
		// Builds the JSON by hand; keys and values are put inside quotes as they are, with no
		// escaping.
		string sj = "{";
		using(var enumerator = d.GetEnumerator())
		{
			while (enumerator.MoveNext()) 
			{
				// sj is "{" before the first pair and at least six characters after it, so this
				// test adds a comma before every pair but the first: {cmd: x, id: 5} gives
				// {"cmd":"x","id":"5"}, and an empty dictionary gives "{}".
				if(sj.Length > 3)
					sj += ",";
				var current = enumerator.Current;
				sj += "\""+current.Key+"\":\"" + current.Value + "\"";
			}
		}
		sj += "}";

		log("IOc.SendEncryptedDict: " + sj);
		me.internSendEncrypted(sj, callback);
	}

	public static void SendEncrypted(string s, System.Action<string> callback)
	{
		log("IOc.SendEncrypted: "+ s);
		if (!me)
			me = new IOc();
		me.internSendEncrypted(s, callback);
	}

	void internSendEncrypted(string s, System.Action<string> callback) {
		// Build low-level WWWForm
		// which will be posted as multipart/form-data
		WWWForm form = new WWWForm();
		form.AddField("c", doStuff(s));
		// Creating the WWW sends the request at once; the queue only decides when its reply is
		// handled and its callback run.
		WWW www = new WWW(GetIOPath(), form);

		// The form is kept so resendLastErrorousWWWcall can build a new WWW with the same body.
		WWWcall call = new WWWcall(www, form, callback);
		lock(wwwcallLock){
			IOc.wwwcalls.Add(call);
		}

		log("IOc.internSendEncrypted: state="+state+" wwwcalls.Count="+wwwcalls.Count);

	}

	void Update()
	{
		lock(wwwcallLock){
			// Setting connect here keeps later frames from starting a second coroutine for the
			// same head call.
			if((state == State.idle || state == State.ok)){
				if(wwwcalls.Count > 0){
					log("IOc.internSendEncrypted: starting Coroutine... ("+GetIOPath()+")");
					state = State.connect;

					// The call stays in the list while its coroutine runs; WaitForIORequest
					// removes it.
					StartCoroutine(WaitForIORequest(wwwcalls.ElementAt(0)));
				}
			}
		}
	}


	public static void resendLastErrorousWWWcall(){
		log("IOc.resendLastErrorousWWWcall: resending last errorous call ("+GetIOPath()+")");
		lock(wwwcallLock){
			if(wwwcalls.Count > 0){
				WWWcall call = wwwcalls.ElementAt(0);
				// Only a head call whose request failed is resent. A fresh WWW replaces the failed
				// one, and its coroutine is started directly because Update will not start one
				// while state is connect.
				if(call.www.error != null){
					call.www = new WWW(GetIOPath(), call.wwwForm);
					state = State.connect;
					me.startResend(wwwcalls.ElementAt(0));
				}else{
					log("IOc.resendLastErrorousWWWcall: last call had no error!!!");
				}
			}else{
				log("IOc.resendLastErrorousWWWcall: no pending call: error!!!");
			}
		}
	}

	void startResend(WWWcall resendCall){
		StartCoroutine(WaitForIORequest(resendCall));
	}

	public static void clearLastErrorousWWWcall(){
		lock(wwwcallLock){
			if(wwwcalls.Count > 0){
				// Removes the head only if it failed. Either way, state is then set from what
				// remains (idle when empty, ok otherwise), which lets Update start the next call.
				if(wwwcalls.ElementAt(0).www.error != null){
					wwwcalls.RemoveAt(0);
				}else{
					log("IOc.clearLastErrorousWWWcall: couldn't find errorous call!!!");
				}
			}else{
				log("IOc.clearLastErrorousWWWcall: no pending errorous calls!!!");
			}
			if(wwwcalls.Count == 0){
				state = State.idle;
			}else{
				state = State.ok;
			}
		}
	}

	public static float GetUploadProgress(){
		WWW www = null;
		lock(wwwcallLock){
			if(wwwcalls.Count > 0){
				www = wwwcalls.First().www;
			}
		}
		// With no pending call, both progress getters report 0; a finished request reports 1.
		if(www == null)
			return 0.0f;
		if(www.isDone)
			return 1.0f;

		return www.uploadProgress;
	}

	public static float GetProgress(){
		WWW www = null;
		lock(wwwcallLock){
			if(wwwcalls.Count > 0){
				www = wwwcalls.First().www;
			}
		}
		if(www == null)
			return 0.0f;
		if(www.isDone)
			return 1.0f;
		
		return www.progress;
		
	}


	/// <summary>
	/// Waits for one call's reply; this is where queued calls leave the list once they complete.
	/// </summary>
	IEnumerator WaitForIORequest(WWWcall wwwCall) {
		yield return wwwCall.www;
		if(wwwCall.www.error == null)
		{
			log("IOc.WaitForIORequest.OK: " + wwwCall.www.text);
			CEngineHUD.Log("WaitForIORequest", "OK");
			errorString = wwwCall.www.error;
			// The call is removed and state is reset before the callback runs, so a callback that
			// sends again enqueues behind the rest and Update can pick it up.
			lock(wwwcallLock){
				if(wwwcalls.Contains(wwwCall)){
					wwwcalls.Remove(wwwCall);
				}
				if(wwwcalls.Count == 0){
					state = State.idle;
				}else{
					state = State.ok;
				}
			}
			if(wwwCall.callback != null){
				// A null body is passed on as an empty string, so the callback never receives
				// null.
				if(wwwCall.www.data == null)
					wwwCall.callback(string.Empty);
				else
					wwwCall.callback(wwwCall.www.data);
			}else{
				log ("IOc.OnDataLoaded == null!!!");
			}
		} else {
			errorString = wwwCall.www.error;

			log("IOc.WaitForIORequest.ERROR." + wwwCall.www.error);
			// The handler takes no arguments; it can read errorString and then choose between
			// resending and clearing the head call.
			if(onWWWerror != null){
				onWWWerror();
			}else{
				log ("IOc.OnDataLoaded error, no onWWWerror set, dropping wwwcall!!!");

				// Without a handler, the failed call is dropped and its callback never runs.
				lock(wwwcallLock){
					if(wwwcalls.Contains(wwwCall)){
						wwwcalls.Remove(wwwCall);
					}
					if(wwwcalls.Count == 0){
						state = State.idle;
					}else{
						state = State.ok;
					}
				}
			}
			 
		}
	}

	/// <summary>
	/// Parses two characters per byte, high nibble first. A character above 'Z' is read as a
	/// lowercase letter, and others above '9' as uppercase: "1F" gives 0x10 | 0xF = 31, and "a0"
	/// gives 160. Empty or odd-length input gives an empty array; other characters are not checked.
	/// </summary>
	static public byte[] HexStringToByteArray(string str)
	{

		if ((str.Length == 0) || (str.Length % 2) != 0)
			return new byte[0];

		byte[] buffer = new byte[str.Length / 2];
		char c;
		int i = 0;
		int j = 0;
		while (i < buffer.Length)
		{
			// Do the high byte
			c = str[j];
			buffer[i] = (byte)(((c > '9') ? ((c > 'Z') ? (c - 'a' + 10) : (c - 'A' + 10)) : (c - '0')) << 4);

			// And the low byte
			c = str[++j];
			buffer[i] |= (byte)((c > '9') ? ((c > 'Z') ? (c - 'a' + 10) : (c - 'A' + 10)) : (c - '0'));
			i++;
			j++;
		}

		return buffer;
	}
	static public string NibbleToString(byte ni){
		switch (ni)
		{
		case (0x0):	return "0";
		case (0x1):	return "1";
		case (0x2):	return "2";
		case (0x3):	return "3";
		case (0x4):	return "4";
		case (0x5):	return "5";
		case (0x6):	return "6";
		case (0x7):	return "7";
		case (0x8):	return "8";
		case (0x9):	return "9";
		case (0xa):	return "A";
		case (0xb):	return "B";
		case (0xc):	return "C";
		case (0xd):	return "D";
		case (0xe):	return "E";
		case (0xf):	return "F";
		}
		
		// Reached only for values above 15.
		return "X";
	}
	
	/// <summary>
	/// Writes each byte as two uppercase hex digits, high nibble first, so {0x1F, 0xA0} gives
	/// "1FA0"; the nibbles passed to NibbleToString here are always 0 to 15.
	/// </summary>
	static public string ByteArrayToString(byte[] ba)
	{
		string s = string.Empty;
		for (int i = 0; i < ba.Length; i++)
		{
			byte hi = (byte)((ba[i] & 0xf0) / 0x10);
			byte lo = (byte)(ba[i] & 0x0f);
			s += (NibbleToString(hi) + NibbleToString(lo));
		}
		return s;
	}

	/// <summary>
	/// Builds the value of form field "c". The text "andro2" goes in front of the data, then a
	/// six-letter key of three random capitals mirrored, such as "QBMMBQ", goes in front of that.
	/// The UTF-8 bytes are passed to DecryptEncrypt.crypt, and the result is hex-encoded with
	/// ByteArrayToString.
	/// </summary>
	public static string doStuff(string data){
		string p = "debug2";
		p = "andro2";
		data = p + data;
		
		// Random.value is in 0 to 1, so truncation gives 65 to 90, 'A' to 'Z', with 'Z' only when
		// the value is exactly 1.
		char a = (char)(Random.value*25 + 65);
		char b = (char)(Random.value*25 + 65);
		char c = (char)(Random.value*25 + 65);
		
		
		
		string key =  string.Empty + a + b + c + c + b + a;
		
		data = key + data;
		
		string resultString = ByteArrayToString(DecryptEncrypt.crypt(System.Text.Encoding.UTF8.GetBytes(data), "ENCRYPTION_KEY_PLACEHOLDER"));
		
		return resultString;
	}

	public static void log(string msg){
		// Prefixes each message with seconds since startup, right-aligned in ten characters with
		// three decimals, as in "    12.345 - msg".
		Debug.Log ( string.Format(" {0,10:N3} - {1}", Time.realtimeSinceStartup, msg ));
	}

}

/// <summary>
/// Holds one queued request: the live WWW, the form needed to resend it, and the callback that gets
/// the reply text.
/// </summary>
public class WWWcall{

	public WWW www = null;
	public WWWForm wwwForm = null;
	public System.Action<string> callback = null;

	public WWWcall(WWW _www, WWWForm _form, System.Action<string> _callback){
		www = _www; wwwForm = _form; callback = _callback;
	}
}
