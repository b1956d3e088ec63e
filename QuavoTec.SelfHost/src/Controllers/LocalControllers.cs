/*
 * Request and response models for the service's endpoints, each serialized by Json.NET in ToString
 * so that logged objects show as JSON. The parameter classes carry values to the crypto and card
 * helpers. The result classes carry a status code and error text back, and MsException pairs an
 * error code with its message.
 */
using System;
using System.Text;
using System.Web.Http;
using log4net;
using Newtonsoft.Json;
using QuavoTec.SelfHost;
using QuavoTec.SelfHost.Helpers;
using QuavoTec.SelfHost.SmartCards;

namespace QuavoTec.SelfHost.Controllers
{
	public class MethodParam
	{
		public string Session { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}

		/// <summary>
		/// Takes the parameter by ref so a null from an empty request is replaced in the caller's
		/// variable; afterwards Session is at least "".
		/// </summary>
		public static void InitializeDefaultProperties(ref MethodParam param)
		{
			if (param == null)
				param = new MethodParam();

			if (param.Session == null)
				param.Session = "";
		}
	}

	public class CertificateParam
	{
		public string Certificate { get; set; }
		public string EndCer { get; set; }
		public string AuthCer { get; set; }
		/// <summary>
		/// Not nullable, so a request that omits it binds default(DateTime) rather than null.
		/// </summary>
		public DateTime ValDate { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class CmsParam
	{
		public string CmsSignature { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class ConvBlockParam
	{
		public string Block4 { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class DecryptDataParam
	{
		public string EncodedCms { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class EncryptDataParam
	{
		public string InputData { get; set; }
		public string RecipientCert { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class GetCertificateParam
	{
		public string CerIssuer { get; set; }
		public string CerSerial { get; set; }
		public string LdapServer { get; set; }
		public string LdapPort { get; set; }
		public string LdapCertSearchDN { get; set; }
		public string LdapPassword { get; set; }
		public string LdapUser { get; set; }
		public string CerDirectory { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class SignDataParam
	{
		public string InputData { get; set; }

		/// <summary>
		/// Recomputed as UTF-8 bytes on every read, null when InputData is null; Json.NET also
		/// serializes this getter, so ToString shows the bytes as base64.
		/// </summary>
		public byte[] InputDataArray
		{
			get { return InputData == null ? null : System.Text.Encoding.UTF8.GetBytes(InputData); }
		}

		public string CerIssuer { get; set; }
		public string CerSerial { get; set; }
		public string CerID { get; set; }
		/// <summary>
		/// Codes read by CryptoLib.SignData: CerSelect 1 takes a certificate from the user's store,
		/// CerInclude 0 to 3 picks which chain certificates are embedded, Detached 1 leaves the
		/// content out; omitted values bind 0.
		/// </summary>
		public int CerSelect { get; set; }
		public int CerInclude { get; set; }
		public string HashOid { get; set; }
		public int Detached { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class VerifyDataParam
	{
		public string InputData { get; set; }

		public byte[] InputDataArray
		{
			get { return InputData == null ? null : System.Text.Encoding.UTF8.GetBytes(InputData); }
		}

		public string CmsSignature { get; set; }
		public string LdapServer { get; set; }
		public string LdapPort { get; set; }
		public string LdapCertSearchDN { get; set; }
		public string LdapUser { get; set; }
		public string LdapPassword { get; set; }
		public string SignerCer { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class MicroserviceResultModel
	{
		public int Result { get; set; }
		public string ExceptionCode { get; set; }
		public string ExceptionMessage { get; set; }

		/// <summary>
		/// Empty strings rather than null, so a serialized result always carries both text fields.
		/// </summary>
		public MicroserviceResultModel()
		{
			ExceptionCode = "";
			ExceptionMessage = "";
		}

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class ResultModelWithStringResultData
	{
		public int Result { get; set; }
		public string ResultData { get; set; }
		/// <summary>
		/// An exception with message "x" gives "x"; no exception gives "".
		/// </summary>
		public string ExceptionMessage => Exception != null ? Exception.Message : "";

		/// <summary>
		/// The private getter keeps Json.NET from serializing the exception object, so only
		/// ExceptionMessage reaches ToString.
		/// </summary>
		public Exception Exception { private get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class MsException : Exception
	{
		public string Code { get; }

		public MsException(string code, string message) : base(message)
		{
			Code = code;
		}
	}
}
