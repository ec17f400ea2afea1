/*
 * Runs HTTP calls one at a time and can cache their replies on disk. Callers build a GrWwwRequest
 * and queue it on the GrWww component. Update starts the Request coroutine only when no call is in
 * flight. The coroutine packs the query, posts it and passes the reply to SetResponse, which may
 * save it under the URL's MD5 name and send the callback message. ResetRequest runs after each
 * call, finished or timed out, and clears the in-flight flag so the next one can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MsgPack;
using System;
using System.Security.Cryptography;
using System.Text;

public class GrWwwRequest{
	public enum QUERY_TYPE{
		NONE, NORMAL, MSGPACK,
	};

	private const string PATH_BASE = "www/";
	
	public Transform transform;
	public string url;
	public string md5str;
	private QUERY_TYPE queryType;
	private object _query;
	private Dictionary<string, string> _headers;
	public float cacheTime;
	
	public string responseCallback;
	
	private Dictionary<string, string> urlMd5s = new Dictionary<string, string>();
	
	public bool encrypt = true;
	
	public GrWwwRequest(Transform transform, string url, object query, string responseCallback){
		this.transform			= transform;
		this.url				= url;
		Query					= query;
		this.responseCallback	= responseCallback;
		
		// The hex MD5 of the URL's UTF-16 bytes names the cache file: the 16 hash bytes become 32
		// lowercase hex characters, two per byte via "x2".
		if (!urlMd5s.TryGetValue(url, out md5str)){
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider()) {
				byte[] hash = md5.ComputeHash(Encoding.Unicode.GetBytes(url));

				// Create a new Stringbuilder to collect the bytes
				// and create a string.
				StringBuilder sBuilder = new StringBuilder(hash.Length*2);
				// Loop through each byte of the hashed data 
				// and format each one as a hexadecimal string.
				for (int i = 0; i < hash.Length; i++) {
					sBuilder.Append(hash[i].ToString("x2"));
				}
				// Keep the hexadecimal string.
				md5str = sBuilder.ToString();
				md5.Clear();
			}
		}
		GrSerializer.CheckPath(PATH_BASE);
	}
	
	
	public object Query{
		get; set;
	}
	
	public Dictionary<string, string> Headers{
		get; set;
	}

	public void SetHeaders(Dictionary<string, string> headers){
		Headers = headers;
	}
	
	/// <summary>
	/// Stores ctime as cacheTime, which also decides whether SetResponse later saves the reply. A
	/// cached reply counts only while its age (now minus the file's last-write timestamp) is below
	/// ctime; e.g. a file written 100 earlier with ctime 300 is loaded and true is returned.
	/// </summary>
	public bool checkCache(float ctime){
		cacheTime = ctime;
		if (!GrSerializer.ExistsFile(md5str, PATH_BASE)){
			return false;//no cach
		}
		if (GrUtil.NowTimestamp() - GrUtil.ConvertToUnixTimestamp(GrSerializer.GetLastWriteTimeUtc(md5str, PATH_BASE)) < cacheTime){
			response = GrSerializer.Load<GrWwwResponse>(md5str, PATH_BASE, encrypt);
			return true;//valid cache
		}
		return false;//time out
	}

	private GrWwwResponse response;

	public GrWwwResponse GetResponse(){
		return response;
	}

	/*
	 * Set response if error == null
	 * save and execute callback if valid cacheTime and transform and SendMessage have.
	 */
	public void SetResponse(byte[] responseBody, Dictionary<string, string> headers, string error){
		// On an error, including the "timeout" from GrWww.Update, nothing is stored and no
		// callback is sent. On success, headers must be non-null because they are copied. The
		// reply is saved only when checkCache set a positive cacheTime.
		if (error == null){
			//save cache
			response = new GrWwwResponse();
			response.body = responseBody;
			foreach (var pair in headers){
				response.headers.Add(pair.Key, pair.Value);
			}
			if (cacheTime > 0){
				GrSerializer.Save(md5str, PATH_BASE, response, encrypt);
			}

			//call responseCallback
			if (responseCallback != null && transform != null){
				transform.SendMessage(responseCallback, response);
			}
		}
	}
}

[Serializable]
public class GrWwwResponse{
	public byte[] body;
	public Hashtable headers = new Hashtable();
}

	
public class GrWww : MonoBehaviour {
	private const string WWW_CACHE = "/www/";
	private const string MIME_MSGPACK = "application/x-msgpack";
	private const string URL_BASE = "http://api.example/lostknight/";
	
	private Queue<GrWwwRequest> q;
	private WWW www;
	private float startTime;
	private GrWwwRequest r;
	
	private bool requesting;
	private float timeout = 5f;
	
	private static GrWww instance = null;

	void Awake(){
		if (instance == null){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}else{
			// Destroy(this) removes only this extra component, so a single queue survives scene
			// loads.
			Destroy(this);
		}
	}

	void Start () {
		if (q == null){
			q = new Queue<GrWwwRequest>();
		}
	}
	
	void CallRequest(GrWwwRequest r) {
		if (q == null){
			q = new Queue<GrWwwRequest>();
		}
		if (r != null){
			q.Enqueue(r);
		}
	}
	
	IEnumerator Request() {
		r = q.Dequeue();
		// Requests without a transform are dropped without being sent.
		if (r != null && r.transform != null) {
			Dictionary<string, string> headers = new Dictionary<string, string>();

			// The GAME_URL_BASE environment variable, when set, replaces the built-in base; r.url
			// is appended as is.
			string path = (Environment.GetEnvironmentVariable("GAME_URL_BASE") ?? URL_BASE) + r.url;
			object query = r.Query;
			byte[] body = null;
			if (query != null) {
				ObjectPacker op = new ObjectPacker();
				body = GrSerializer.EncryptPublic(op.Pack(query));
			}
			
			//setup other headers.
			Dictionary<string, string> addHeaders = r.Headers;
			if (addHeaders != null){
				foreach(var pair in addHeaders){
					headers.Add(pair.Key, pair.Value);
				}
			}
			// Added after the caller's headers, so a caller header named Content-Type makes
			// Dictionary.Add throw.
			headers.Add("Content-Type", MIME_MSGPACK);
			
			startTime = Time.realtimeSinceStartup;
			
			if (body != null && body.Length > 0) {
				www = new WWW(path, body, headers);
			} else {
				www = new WWW(path, body, headers);
			}

			yield return www;
			ViewHeaders(www.responseHeaders);

			if (www.error != null) {
				r.SetResponse(null, www.responseHeaders, www.error);
			} else {
				r.SetResponse(www.bytes, www.responseHeaders, null);
			}
		}
		ResetRequest();
	}
	
	private void ViewHeaders(Dictionary<string, string> headers){
	}
	
	private void ResetRequest(){
		if (www != null){
			www.Dispose();
		}
		www = null;
		startTime = 0;
		requesting = false;
	}
	
	void Update () {
		if (!requesting){
			if (q.Count > 0){
				requesting = true;
				// Started by name so that Update can stop it with StopCoroutine("Request") on
				// timeout.
				StartCoroutine("Request");
			}
		}else{
			// startTime is nonzero only while a request is in flight; after 5 seconds of real
			// time, an unfinished call is cancelled and reported as "timeout".
			if (startTime != 0){
				if (Time.realtimeSinceStartup - startTime > timeout){
					if (!www.isDone){
						StopCoroutine("Request");
						r.SetResponse(null, null, "timeout");
						ResetRequest();
					}
				}
			}
		}
	}
}
