using System;
using System.Dynamic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace galrarix.Library.JintExtend
{
	/// <summary>
	/// Exposes Web Get and Post to the JavaScript Engine
	/// </summary>
	public class UrlContent
	{
		#region "Private Variables"
		
		private Sys_Context context;

		#endregion

		#region "Constructor"

		/// <summary>
		/// Business Class Constructor
		/// </summary>
		/// <param name="context"></param>
		public UrlContent(Sys_Context context)
		{
			this.context = context;
		}

		#endregion

		/// <summary>
		/// HTML content retrieve from a website `GET`
		/// </summary>
		/// <param name="url">Target URL Address</param>
		/// <returns>HTML Response as string</returns>
		public System.String Get(System.String url)
		{
			return Get(url, "", "", 0);
		}

		/// <summary>
		/// HTML content retrieve from a website `GET`
		/// </summary>
		/// <param name="url">Target URL Address</param>
		/// <param name="authorization">Authorization Data Entries for Header</param>
		/// <returns>HTML Header and Data</returns>
		public System.String Get(System.String url, System.Object authorization)
		{
			return Get(url, authorization, "", 0);
		}

		/// <summary>
		/// HTML content retrieve from a website `GET`
		/// </summary>
		/// <param name="url">Target URL Address</param>
		/// <param name="authorization">Authorization Data Entries for Header</param>
		/// <param name="headerJs">Javascript Object for other header entries</param>
		/// <returns>HTML Header and Data</returns>
		public System.String Get(System.String url, System.Object authorization, Jint.Native.JsValue headerJs)
		{
			return Get(url, authorization, headerJs, 0);
		}

		/// <summary>
		/// HTML content retrieve from a website `GET`
		/// </summary>
		/// <param name="url">Target URL Address</param>
		/// <param name="authorization">Authorization Data Entries for Header</param>
		/// <param name="header">Javascript Object for other header entries</param>
		/// <returns>HTML Header and Data</returns>
		public System.String Get(System.String url, System.Object authorization, string header)
		{
			return Get(url, authorization, header, 0);
		}

		/// <summary>
		/// HTML content retrieve from a website `GET`
		/// </summary>
		/// <param name="url">Target URL Address</param>
		/// <param name="authorization">Authorization Data Entries for Header</param>
		/// <param name="headerJs">Javascript Object for other header entries</param>
		/// <param name="timeoutMilSec">Timeout Limit in Milliseconds, 0 or negative number forces no timeout</param>
		/// <returns>HTML Header and Data</returns>
		public System.String Get(System.String url, System.Object authorization, Jint.Native.JsValue headerJs, int timeoutMilSec)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}

			return Get(url, authorization, header, timeoutMilSec);
		}

		/// <summary>
		/// Create Authentication Type Object for Webpage GET and POST Calls
		/// </summary>
		/// <returns>AuthenticationTypes object</returns>
		public AuthenticationTypes AuthenticationTypesCreate()
		{
			return new AuthenticationTypes();
		}

		/// <summary>
		/// HTML content retrieve from a website `GET`
		/// </summary>
		/// <param name="url">Target URL Address</param>
		/// <param name="authorization">Authorization Data Entries for Header</param>
		/// <param name="header">Javascript Object for other header entries</param>
		/// <param name="timeoutMilSec">Timeout Limit in Milliseconds, 0 or negative number forces no timeout</param>
		/// <returns>HTML Header and Data</returns>
		public System.String Get(System.String url, System.Object authorization, string header, int timeoutMilSec)
		{
			int timeOutSeconds = 0;
			if (timeoutMilSec > 0)
			{
				if (timeoutMilSec <= 1000)
				{
					timeOutSeconds = 1;
				}
				else
				{
					// ReSharper disable once PossibleLossOfFraction
					timeOutSeconds = Data.ValInt(timeoutMilSec / 1000);
				}
			}

			AuthenticationTypes authTypes = null;
			string authValueText = "";

			if (authorization != null)
			{
				if (authorization is AuthenticationTypes)
				{
					authTypes = authorization as AuthenticationTypes;
					authorization = "";
				}
				else
				{
					authValueText = authorization.ToString();
				}
			}

			//string url, string authorization, string header, string contentType, X509Certificate2 certificate, int timeOut, bool verifyServerSSLCertificate, bool allowAutoRedirect, AuthenticationTypes authenticationSchemes
			return galrarix.Library.Misc.WebPageGet(url, authValueText, header, "", null, timeOutSeconds, true, true, authTypes);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer)
		{
			return Post(url, buffer, "", "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType)
		{
			return Post(url, buffer, contentType, "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization)
		{
			return Post(url, buffer, contentType, authorization, "", "", 0);
		}
		
		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs)
		{
			return Post(url, buffer, contentType, authorization, headerJs, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header)
		{
			return Post(url, buffer, contentType, authorization, header, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, string options)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Post(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options, System.Int32 timeOut)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Post(url, buffer, contentType, authorization, header, options, timeOut);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options)
		{
			return Post(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `POST`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Post(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options, System.Int32 timeOut)
		{
			return CallMethod(url, buffer, contentType, authorization, header, options, timeOut, "POST");
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer)
		{
			return Delete(url, buffer, "", "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType)
		{
			return Delete(url, buffer, contentType, "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization)
		{
			return Delete(url, buffer, contentType, authorization, "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs)
		{
			return Delete(url, buffer, contentType, authorization, headerJs, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header)
		{
			return Delete(url, buffer, contentType, authorization, header, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Delete(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options, System.Int32 timeOut)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Delete(url, buffer, contentType, authorization, header, options, timeOut);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options)
		{
			return Delete(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `DELETE`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Delete(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options, System.Int32 timeOut)
		{
			return CallMethod(url, buffer, contentType, authorization, header, options, timeOut, "DELETE");
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer)
		{
			return Patch(url, buffer, "", "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType)
		{
			return Patch(url, buffer, contentType, "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization)
		{
			return Patch(url, buffer, contentType, authorization, "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs)
		{
			return Patch(url, buffer, contentType, authorization, headerJs, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header)
		{
			return Patch(url, buffer, contentType, authorization, header, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Patch(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options, System.Int32 timeOut)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Patch(url, buffer, contentType, authorization, header, options, timeOut);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options)
		{
			return Patch(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PATCH`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Patch(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options, System.Int32 timeOut)
		{
			return CallMethod(url, buffer, contentType, authorization, header, options, timeOut, "PATCH");
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer)
		{
			return Put(url, buffer, "", "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType)
		{
			return Put(url, buffer, contentType, "", "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization)
		{
			return Put(url, buffer, contentType, authorization, "", "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs)
		{
			return Put(url, buffer, contentType, authorization, headerJs, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header)
		{
			return Put(url, buffer, contentType, authorization, header, "", 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Put(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="headerJs">Javascript object of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization, Jint.Native.JsValue headerJs, System.String options, System.Int32 timeOut)
		{
			string header = "";
			if (headerJs != null && headerJs != Jint.Native.JsValue.Undefined)
			{
				header = Newtonsoft.Json.JsonConvert.SerializeObject(headerJs.ToObject());
			}
			return Put(url, buffer, contentType, authorization, header, options, timeOut);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options)
		{
			return Put(url, buffer, contentType, authorization, header, options, 0);
		}

		/// <summary>
		/// Send and Return Response Data from a website `PUT`
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <returns>HTML Web Page Response Data</returns>
		public System.String Put(System.String url, System.String buffer, System.String contentType, System.Object authorization, string header, System.String options, System.Int32 timeOut)
		{
			return CallMethod(url, buffer, contentType, authorization, header, options, timeOut, "PUT");
		}

		/// <summary>
		/// Call a Web Server via a HTTP Method with full option parameters and return response raw data
		/// </summary>
		/// <param name="url">Target web address</param>
		/// <param name="buffer">POST buffer data</param>
		/// <param name="contentType">Header Content Type</param>
		/// <param name="authorization">Authorisation entries to be added into the Web Page Request Header</param>
		/// <param name="header">parsed string of additional header items to be added into the Web Page Request Header</param>
		/// <param name="options">additional options</param>
		/// <param name="timeOut">timeout in seconds</param>
		/// <param name="method">HTTP Method</param>
		/// <returns>HTML Web Page Response Data</returns>
		public string CallMethod(string url, string buffer, string contentType, object authorization, string header, string options, int timeOut, string method = "POST")
		{
			byte[] buf;
			string optionsUpperNoDashes = "";

			if (url.StartsWith("undefined"))
			{
				return "";
			}

			if (header == null || header.Equals("\"\""))
			{
				header = "";
			}

			if (header.StartsWith("\"") && header.EndsWith("\""))
			{
				header = Strings.ReplaceFirst(header, "\"", "");
				header = Strings.ReplaceLast(header, "\"", "");
			}

			if (header.Contains("\\t"))
			{
				header = header.Replace("\\t", "\t");
			}

			//safeguard: see if content type is in header
			//this helps avoid exceptions
			if (header.StartsWith("application/"))
			{
				if (contentType.Length == 0)
				{
					contentType = header;
				}

				//if specifying content type, then the parameters will be switched
				//so unswitch it
				else if (contentType.Length > 0)
				{
					string temp = header;
					header = contentType;
					contentType = temp;
				}
			}

			if (options != null && options.Length > 0 && !optionsUpperNoDashes.StartsWith("<"))
			{
				optionsUpperNoDashes = options.Trim().Replace("-", "").ToUpper();
			}

			//default encoding to UTF8 if encoding not provided
			if (String.IsNullOrEmpty(optionsUpperNoDashes))
			{
				optionsUpperNoDashes = "UTF8";
			}

			buf = Strings.EncodingGet(optionsUpperNoDashes).GetBytes(buffer);

			AuthenticationTypes authTypes = null;

			string authorizationText = "";

			if (authorization != null)
			{
				if (authorization is AuthenticationTypes)
				{
					authTypes = authorization as AuthenticationTypes;
					authorization = "";
				}
				else if (authorization is ExpandoObject)
				{
					try
					{
						var exp = (authorization as ExpandoObject).ToList();
						for (int i = 0; i < exp.Count; i++)
						{
							string svalue = Strings.FormatObject(exp[i].Value);
							if (exp[i].Value != null)
							{
								if (authorizationText.Length > 0)
								{
									authorizationText += "\t";
								}
								if (exp[i].Key.Equals("Authorization", StringComparison.OrdinalIgnoreCase))
								{
									authorizationText = svalue;
								}
								else
								{
									if (header.Length > 0)
									{
										header += "\t";
									}
									header += exp[i].Key + ": " + svalue;
								}
							}
						}
					}
					catch
					{
					}
				}
				else
				{
					authorizationText = authorization.ToString();
				}
				
			}

			if (authorizationText.Equals("System.Dynamic.ExpandoObject"))
			{
				authorizationText = "";
			}

			return galrarix.Library.Misc.WebPageMethod(url, authorizationText, contentType, header, options, buf, true, null, authTypes, method, timeOut);
		}
	}
}
