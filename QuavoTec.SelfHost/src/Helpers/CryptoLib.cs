/*
 * X.509 and CMS helpers: certificate lookup over LDAP or HTTP, reading signer details from a
 * signature, signing with a store certificate, verifying signatures, checking certificate dates,
 * issuer and chain, and enveloping or opening encrypted data. Certificates arrive as base64 text,
 * and PEM header and footer lines are stripped before decoding. CMS messages go in and out as
 * base64. The LDAP overload of VerifyData reads issuer and serial from the signature and passes
 * them to the LDAP GetCertificate. No state is kept between calls.
 */
using System;
using System.Linq;
using System.DirectoryServices;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Timers;
using System.Xml.Serialization;

namespace QuavoTec.SelfHost.Helpers
{
	public class CryptoLib
	{
		public string GetCertificate(string ldapServer, string ldapPort, string ldapCertSearchDn, string ldapUser, string ldapPassword, string cerIssuer, string cerSerial)
		{
			string result = "";
			string path = "LDAP://" + ldapServer + ":" + ldapPort + "/" + ldapCertSearchDn;
			// The literal string "null" in either user or password, not a null reference, selects
			// a bind without credentials.
			var ldap = ldapUser == "null" || ldapPassword == "null" ? new DirectoryEntry(path) : new DirectoryEntry(path, ldapUser, ldapPassword);
			ldap.AuthenticationType = AuthenticationTypes.None;
			DirectorySearcher searcher = new DirectorySearcher(ldap);
			searcher.PropertiesToLoad.Add("userCertificate");
			// Matches user entries whose certificate attribute holds both the issuer and the
			// lowercased serial. Both values are escaped so '*' or ')' are matched literally
			// rather than read as filter syntax. A null cerSerial throws at ToLower.
			searcher.Filter = "(&(objectClass=user)(attributeCertificateAttribute=Issuer=" + EscapeLdapFilterValue(cerIssuer) + ")(attributeCertificateAttribute=serialNumber=" + EscapeLdapFilterValue(cerSerial.ToLower()) + "))";
			searcher.PageSize = 30000;
			SearchResultCollection searchResults = searcher.FindAll();
			// Every match overwrites result, so with several matches the last one's first
			// certificate wins; with none, "" is returned.
			foreach (SearchResult searchResult in searchResults)
			{
				if (searchResult.Properties.Contains("userCertificate"))
				{
					var certificateBytes = (byte[])searchResult.Properties["userCertificate"][0];
					if (certificateBytes != null)
					{
						result = Convert.ToBase64String(certificateBytes);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// For example, "a*(b)" becomes "a\2a\28b\29"; null or empty is returned as is.
		/// </summary>
		private static string EscapeLdapFilterValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return value;

			var escaped = new StringBuilder();
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': escaped.Append("\\5c"); break;
					case '*': escaped.Append("\\2a"); break;
					case '(': escaped.Append("\\28"); break;
					case ')': escaped.Append("\\29"); break;
					case '\0': escaped.Append("\\00"); break;
					default: escaped.Append(c); break;
				}
			}
			return escaped.ToString();
		}

		public string GetCertificate(string cerDirectory)
		{
			Uri cerDirectoryUri;
			if (!Uri.TryCreate(cerDirectory, UriKind.Absolute, out cerDirectoryUri) ||
			    (cerDirectoryUri.Scheme != Uri.UriSchemeHttp && cerDirectoryUri.Scheme != Uri.UriSchemeHttps))
			{
				throw new ArgumentException("Certificate directory must be an absolute http or https address.", "cerDirectory");
			}

			var client = new WebClient();
			return client.DownloadString(cerDirectoryUri);
		}

		/// <summary>
		/// Each GetCms helper decodes the signature afresh and reads only the first signer. They
		/// throw when there is no signer, and the cast throws when that signer is identified by key
		/// identifier instead of issuer and serial.
		/// </summary>
		public string GetCmsIssuer(string cmsSignature)
		{
			SignedCms signedCms = new SignedCms();
			byte[] contentArray = Convert.FromBase64String(cmsSignature);
			signedCms.Decode(contentArray);
			SignerInfoCollection signerInfos = signedCms.SignerInfos;
			string cerIssuer = ((X509IssuerSerial)signerInfos[0].SignerIdentifier.Value).IssuerName;
			return cerIssuer;
		}

		public string GetCmsAlgorithmName(string cmsSignature)
		{
			SignedCms signedCms = new SignedCms();
			byte[] contentArray = Convert.FromBase64String(cmsSignature);
			signedCms.Decode(contentArray);
			SignerInfoCollection signerInfos = signedCms.SignerInfos;
			return signerInfos[0].DigestAlgorithm.FriendlyName;
		}

		public string GetCmsAlgorithmOid(string cmsSignature)
		{
			SignedCms signedCms = new SignedCms();
			byte[] contentArray = Convert.FromBase64String(cmsSignature);
			signedCms.Decode(contentArray);
			SignerInfoCollection signerInfos = signedCms.SignerInfos;
			return signerInfos[0].DigestAlgorithm.Value;
		}

		public string GetCmsSerNum(string cmsSignature)
		{
			SignedCms signedCms = new SignedCms();
			byte[] contentArray = Convert.FromBase64String(cmsSignature);
			signedCms.Decode(contentArray);
			SignerInfoCollection signerInfos = signedCms.SignerInfos;
			return ((X509IssuerSerial)signerInfos[0].SignerIdentifier.Value).SerialNumber;
		}
		
		public void VerifyData(byte[] inputData, string cmsSignature, string signerCer)
		{
			// Non-empty input is checked as detached content; an empty array means the content
			// must be inside the signature itself.
			bool detached = inputData.Length != 0;
			ContentInfo contentInfo = new ContentInfo(inputData);
			SignedCms signedCms = new SignedCms(contentInfo, detached);
			byte[] contentArray = Convert.FromBase64String(cmsSignature);
			signedCms.Decode(contentArray);
			string signerCerChanged = signerCer;
			signerCerChanged = signerCerChanged.Replace("-----BEGIN CERTIFICATE-----", "");
			signerCerChanged = signerCerChanged.Replace("-----END CERTIFICATE-----", "");
			// After the armor is stripped, the base64 text itself is handed over as ASCII bytes
			// rather than decoded here.
			var signerCertificate = new X509Certificate2(Encoding.ASCII.GetBytes(signerCerChanged));
			X509Certificate2Collection certificateCollection = new X509Certificate2Collection(signerCertificate);
			// The true argument checks only the signature against this certificate, without
			// validating its chain. A mismatch throws, so a normal return means success.
			signedCms.CheckSignature(certificateCollection, true);
		}
		
		public void VerifyData(byte[] inputData, string cmsSignature, string ldapServer, string ldapPort, string ldapCertSearchDn, string ldapUser, string ldapPassword)
		{
			bool detached = inputData.Length != 0;
			ContentInfo contentInfo = new ContentInfo(inputData);
			SignedCms signedCms = new SignedCms(contentInfo, detached);
			byte[] contentArray = Convert.FromBase64String(cmsSignature);
			signedCms.Decode(contentArray);
			SignerInfoCollection signerInfos = signedCms.SignerInfos;
			string cerIssuer = ((X509IssuerSerial)signerInfos[0].SignerIdentifier.Value).IssuerName;
			string cerSerial = ((X509IssuerSerial)signerInfos[0].SignerIdentifier.Value).SerialNumber.ToLower();
			string signerCer = GetCertificate(ldapServer, ldapPort, ldapCertSearchDn, ldapUser, ldapPassword, cerIssuer, cerSerial);
			// GetCertificate yields base64 text, passed as ASCII bytes; its "" result for no match
			// leaves nothing to load.
			var signerCertificate = new X509Certificate2(Encoding.ASCII.GetBytes(signerCer));
			X509Certificate2Collection certificateCollection = new X509Certificate2Collection(signerCertificate);
			signedCms.CheckSignature(certificateCollection, true);
		}
		
		public string SignData(byte[] inputData, string cerIssuer, string cerSerial, int cerSelect, int cerInclude, string hashOid, int detached)
		{
			// Any hashOid other than the three listed keeps "sha1"; for example
			// "1.2.840.113549.1.1.11" yields "sha256".
			string algorithmName = "sha1";
			if (hashOid == "1.2.840.113549.1.1.5")
			{
				algorithmName = "sha1";
			}
			else if (hashOid == "1.2.840.113549.1.1.11")
			{
				algorithmName = "sha256";
			}
			else if (hashOid == "1.2.840.113549.1.1.13")
			{
				algorithmName = "sha512";
			}

			// Only 1 gives a detached signature; 0, 2 or any other value embeds the content.
			bool detachedBool = detached == 1;
			
			ContentInfo contentInfo = new ContentInfo(inputData);
			SignedCms signedCms = new SignedCms(contentInfo, detachedBool);
			X509Certificate2 cert = null;
			
			CmsSigner cmsSigner;
			try
			{
				// Issuer must match exactly while serial ignores case; if several certificates
				// match, the last one in the store wins.
				if (cerSelect == 1)
				{
					var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
					store.Open(OpenFlags.ReadOnly);
					foreach (X509Certificate2 current in store.Certificates)
					{
						if (current.Issuer == cerIssuer && string.Equals(current.SerialNumber, cerSerial, StringComparison.CurrentCultureIgnoreCase))
						{
							cert = current;
						}
					}
					store.Close();

					// No match throws into the catch below, which replaces this and any other
					// failure in the block, such as a store error, with one exception carrying a
					// fixed message.
					if (cert == null)
						throw new Exception();
					cmsSigner = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, cert);
				}
				else
				{
					// No certificate is set here, and ComputeSignature is called with silent
					// false, which lets it ask the user to choose one.
					cmsSigner = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber);
				}
			}
			catch
			{
				throw new Exception("Sertifikat tapılmadı");
			}
			
			Pkcs9SigningTime signingTime = new Pkcs9SigningTime(DateTime.Now);
			cmsSigner.SignedAttributes.Add(signingTime);
			cmsSigner.DigestAlgorithm = new Oid(algorithmName);

			// Values outside 0 to 3 leave the signer's default include option.
			switch (cerInclude)
			{
				case 0:
					cmsSigner.IncludeOption = X509IncludeOption.None;
					break;
				case 1:
					cmsSigner.IncludeOption = X509IncludeOption.ExcludeRoot;
					break;
				case 2:
					cmsSigner.IncludeOption = X509IncludeOption.EndCertOnly;
					break;
				case 3:
					cmsSigner.IncludeOption = X509IncludeOption.WholeChain;
					break;
			}

			signedCms.ComputeSignature(cmsSigner, false);
			byte[] encodedMessage = signedCms.Encode();

			return Convert.ToBase64String(encodedMessage);
		}
		
		public bool CheckCerValidity(string certificate, DateTime valDate)
		{
			string certificateChanged = certificate;
			certificateChanged = certificateChanged.Replace("-----BEGIN CERTIFICATE-----", "");
			certificateChanged = certificateChanged.Replace("-----END CERTIFICATE-----", "");
			X509Certificate cert = new X509Certificate(Convert.FromBase64String(certificateChanged));
			// Both dates pass through local-time strings under the current culture; a valDate
			// equal to either bound still counts as valid.
			DateTime expDate = Convert.ToDateTime(cert.GetExpirationDateString());
			DateTime effDate = Convert.ToDateTime(cert.GetEffectiveDateString());
			if (valDate >= effDate && valDate <= expDate)
			{
				return true;
			}

			return false;
		}
		
		public bool CheckCerAuthority(string endCertificate, string authCertificate)
		{
			string endCertificateChanged = endCertificate;
			endCertificateChanged = endCertificateChanged.Replace("-----BEGIN CERTIFICATE-----", "");
			endCertificateChanged = endCertificateChanged.Replace("-----END CERTIFICATE-----", "");

			string authCertificateChanged = authCertificate;
			authCertificateChanged = authCertificateChanged.Replace("-----BEGIN CERTIFICATE-----", "");
			authCertificateChanged = authCertificateChanged.Replace("-----END CERTIFICATE-----", "");

			X509Certificate2 endCertificate2 = new X509Certificate2(Convert.FromBase64String(endCertificateChanged));
			X509Certificate2 authCertificate2 = new X509Certificate2(Convert.FromBase64String(authCertificateChanged));

			// The authority (the certificate itself for a root) must also have signed it: the chain built over it checks the signature.
			X509Chain chain = new X509Chain { ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck, VerificationFlags = X509VerificationFlags.AllFlags } };
			chain.ChainPolicy.ExtraStore.Add(authCertificate2);
			// Build's return value is ignored, so an untrusted root or an expired certificate does
			// not fail this check; only the conditions below decide.
			chain.Build(endCertificate2);
			// Names are compared as plain strings. The authority must be the element next to the
			// end certificate, and the signature flag is read from the end certificate's own
			// element status.
			return endCertificate2.Issuer.Equals(authCertificate2.Subject) && chain.ChainElements[chain.ChainElements.Count > 1 ? 1 : 0].Certificate.Equals(authCertificate2)
				&& !chain.ChainElements[0].ChainElementStatus.Any(status => status.Status == X509ChainStatusFlags.NotSignatureValid);
		}
		
		public bool VerifyCertificate(string certificate)
		{
			string certificateChanged = certificate;
			certificateChanged = certificateChanged.Replace("-----BEGIN CERTIFICATE-----", "");
			certificateChanged = certificateChanged.Replace("-----END CERTIFICATE-----", "");
			X509Certificate2 certificate2 = new X509Certificate2(Convert.FromBase64String(certificateChanged));
			// True only if a chain to a trusted root builds. The end certificate's revocation is
			// checked online with a 30-second retrieval timeout, and certificates outside their
			// validity dates are tolerated.
			X509Chain x509Chain = new X509Chain
			{
				ChainPolicy =
				{
					RevocationFlag = X509RevocationFlag.EndCertificateOnly,
					UrlRetrievalTimeout = TimeSpan.FromSeconds(30.0),
					VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid
				}
			};
			x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
			return x509Chain.Build(certificate2);
		}
		
		public string EncryptData(string inputData, string recipientCert)
		{
			string recipientCertChanged = recipientCert;
			recipientCertChanged = recipientCertChanged.Replace("-----BEGIN CERTIFICATE-----", "");
			recipientCertChanged = recipientCertChanged.Replace("-----END CERTIFICATE-----", "");
			X509Certificate2 certificate = new X509Certificate2(Convert.FromBase64String(recipientCertChanged));
			byte[] contentArray = Encoding.UTF8.GetBytes(inputData);

			ContentInfo contentInfo = new ContentInfo(contentArray);
			EnvelopedCms envelopedCms = new EnvelopedCms(contentInfo);
			// The recipient is named by issuer and serial, so whoever holds that certificate's
			// private key can open the result with DecryptData.
			CmsRecipient recipient = new CmsRecipient(SubjectIdentifierType.IssuerAndSerialNumber, certificate);
			envelopedCms.Encrypt(recipient);
			byte[] encodedEnvelopedCms = envelopedCms.Encode();
			return Convert.ToBase64String(encodedEnvelopedCms);
		}
		
		public string DecryptData(string encodedCms)
		{
			byte[] contentArray = Convert.FromBase64String(encodedCms);
			EnvelopedCms envelopedCms = new EnvelopedCms();
			envelopedCms.Decode(contentArray);
			// Only the first recipient is tried, and its private key must be in a reachable
			// certificate store; the plaintext is read back as UTF-8, matching EncryptData.
			envelopedCms.Decrypt(envelopedCms.RecipientInfos[0]);
			return Encoding.UTF8.GetString(envelopedCms.ContentInfo.Content);
		}
		
		public string ConvBlock4(string block4)
		{
			// Line breaks become "\n"; the text is then encoded as UTF-16 and those bytes are read
			// in the system default code page. "A\r\nB" gives bytes 41 00 0A 00 42 00, hence
			// "A\0\n\0B\0", with each ASCII character followed by a NUL.
			string replacedText = block4.Replace("\r\n", "\n");
			byte[] block4Bytes = Encoding.Unicode.GetBytes(replacedText);
			return Encoding.Default.GetString(block4Bytes);
		}

	}
}
