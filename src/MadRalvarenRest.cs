/*
 * Posts encrypted form data to one server and reports each reply through the OnRalvarenResponse
 * event, tagged with the caller's integer id. Instance finds or creates the component. Whenever it
 * had to look the instance up, it also installs a certificate check that accepts only connections
 * with no SSL policy errors. post runs HttpsPost on the calling thread. The JSON is encrypted with
 * MadCrypt and sent with the service name, the function name and the plain length; the whole
 * response body is then read, decrypted and handed to subscribers. Failures reach the same event
 * as strings starting with "request error", so handlers must test for that prefix.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MadUtil;


public class MadRalvarenRest : MonoBehaviour {

	/// <summary>
	/// Read again on every access; the RALVAREN_URL environment variable overrides the built-in
	/// default.
	/// </summary>
	private static string url => Environment.GetEnvironmentVariable("RALVAREN_URL") ?? "https://pf.platform.example";

	private const int ivSize = 32;
    public const string serviceName = "YOUR_SERVICE_NAME";

    public const string ralvarenKey = "YOUR_AES_KEY";

	public void post(int _id, string _funcName, string _jsonStr) {
		HttpsPost (_id, _funcName, _jsonStr);
	}

	private static MadRalvarenRest _instance = null;
	
	private static GameObject container;
	
	public static MadRalvarenRest Instance {
		get {
			bool createServicePoint = false;
			
			if (_instance == null) {
				// A component already in the scene is reused. Only if none exists is a new
				// GameObject created, kept across scene loads by DontDestroyOnLoad.
				_instance = FindObjectOfType(typeof(MadRalvarenRest)) as MadRalvarenRest;
				createServicePoint = true;
			}
			
			if (_instance == null) {
				container = new GameObject();
				container.name = "MadRalvarenRest";
				DontDestroyOnLoad(container);
				_instance = container.AddComponent(typeof(MadRalvarenRest)) as MadRalvarenRest;				
				createServicePoint = true;
			}
			
			if (createServicePoint) {

				ServicePointManager.ServerCertificateValidationCallback = new 				                 
					RemoteCertificateValidationCallback(
						delegate(System.Object sender, X509Certificate certificate,
					    X509Chain chain, SslPolicyErrors sslPolicyErrors) 
						{ 
							return sslPolicyErrors == SslPolicyErrors.None; 
						}
					);

			}
			
			return _instance;
		}
	}
	
	private HttpWebRequest getRequest () {
		
		HttpWebRequest req = null;
		req = (HttpWebRequest)WebRequest.Create(MadRalvarenRest.url);
		req.Method = "POST"; 
		req.ContentType = "application/x-www-form-urlencoded";
		
		return req;
	}
	
	public delegate void MadRalvarenRestDelegate ( int id, string resJson ) ;
	public event MadRalvarenRestDelegate OnRalvarenResponse ;

	private void HttpsPost(int id, string funcName, string jsonStr) {
		try {
			string encryptJson = MadCrypt.AESEncrypt256(jsonStr, MadRalvarenRest.ralvarenKey, MadRalvarenRest.ivSize);
			
			string serviceName = "serviceName=" + MadRalvarenRest.serviceName;
			string function    = "&function=" + funcName;
			string data        = "&data=" + encryptJson;
			// The length sent is the character count of the unencrypted JSON, not of the encrypted
			// data.
			string length      = "&length=" + jsonStr.Length;
			string postData = serviceName + function + data + length;

			byte[] postDataByte = Encoding.UTF8.GetBytes(postData);
			HttpWebRequest http = getRequest();

			// ContentLength must equal the UTF-8 byte count written next, not postData.Length,
			// because non-ASCII characters take more than one byte.
			http.ContentLength = postDataByte.Length;
			using (Stream stream = http.GetRequestStream())
			{
				stream.Write(postDataByte, 0, postDataByte.Length);
			}	
			
			WebResponse webResponse = http.GetResponse();
			if( webResponse != null) { // 응답이 옴 
				string responseData ;
				using( MemoryStream ms = new MemoryStream() ) {
					using (Stream stream = webResponse.GetResponseStream()) {
						byte[] buffer = new byte[4096];
						int bytesRead = 0;
						while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0) {
							ms.Write(buffer, 0, bytesRead);
						}
					}
					
					// Delegate for Request 
					if ( OnRalvarenResponse == null )
						return;
					
					// Reached only when a handler is subscribed. An empty body is reported as an
					// error instead of being decrypted.
					if( ms.Length > 0 ) {
						responseData = Encoding.UTF8.GetString( ms.ToArray() );
					}
                    else {
						// 실패처리 
						OnRalvarenResponse( id, "request error : response length <= 0" ); // fail
						return;
					}
					
					string decryptJson = MadCrypt.AESDecrypt256( responseData, MadRalvarenRest.ralvarenKey, 
					                                                 MadRalvarenRest.ivSize); 
					
					OnRalvarenResponse( id, decryptJson ); // body 
				}// using (MemoryStream ms = new MemoryStream())
			}
			else {

				//실패처리 
				OnRalvarenResponse( id, "request error : response == null" ); // fail 
			}
		}
		catch(Exception ex) {
			// Any exception, such as a network or decryption failure, hides the loading overlay.
			// If a handler is subscribed, it also gets the message with the error prefix.
			Loading.Instance.SetShow(false, LoadingType.Circle);
            Debug.Log("서버나 인터넷에 문제가 있습니다.");
			if ( OnRalvarenResponse != null )
				OnRalvarenResponse( id, "request error : " + ex.Message ); // fail
		}
	}
 	
}
