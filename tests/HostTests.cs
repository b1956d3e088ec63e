/*
 * Exercises the Service and Pki routes of the one host shared through the Host collection fixture,
 * posting JSON and reading the result, resultData and exceptionMessage fields of each reply. A
 * success reply has result 0, and a failure has result -1 with the exception's message.
 * Certificates, keys and the CA serial file come from /tmp/quavotec-pki. Base64 turns a PEM file
 * there into the bare base64 that most Pki routes take. Some tests need outside programs: openssl
 * to decrypt, a local slapd for the LDAP search, and a one-request HttpListener for the download.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The Service and Pki routes through the real host (Startup.Publish over HTTPS).
    [Collection("Host")]
    public class HostTests
    {
        /// <summary>
        /// If the shared host failed to start, each test fails at once and shows the start
        /// exception, rather than timing out on its requests.
        /// </summary>
        public HostTests(HostServer server)
        {
            Assert.True(server.Host.Running, "host: " + server.Host.Error);
        }

        const string Pki = "/tmp/quavotec-pki/";
        /// <summary>
        /// Drops the BEGIN and END armour lines and joins the rest, giving the certificate's base64
        /// on a single line.
        /// </summary>
        static string Base64(string pemFile)
        {
            return string.Concat(File.ReadAllLines(Pki + pemFile).Where(l => !l.StartsWith("-----")));
        }

        [Fact]
        public void Service_routes_answer_and_EnableLog_turns_the_operation_log_on_and_off()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "QuavoTec.Microservice.log");
            // Counts only log lines naming the GetCardList route, so the test compares counts
            // before and after instead of needing an empty log.
            Func<int> logLines = () => File.Exists(log) ? File.ReadAllLines(log).Count(l => l.Contains("SmartCardGas/GetCardList")) : 0;
            Assert.Equal("\"Servis işlək vəziyyətdədir.\"", Host.Get("Service/Test"));
            Assert.Equal("0", Host.Get("Service/Version"));
            Assert.Equal("1", Host.Get("Service/Update"));
            int before = logLines();
            Host.Get("Service/EnableLog");
            Assert.Contains("\"result\":0", Host.Get("SmartCardGas/GetCardList"));
            // Flushing makes log4net write the line before it is counted. With the log on, exactly
            // one line must have been added.
            log4net.LogManager.Flush(1000);
            Assert.Equal(before + 1, logLines());
            // After DisableLog, a further call must leave the count where it was.
            Host.Get("Service/DisableLog");
            Host.Get("SmartCardGas/GetCardList");
            Assert.Equal(before + 1, logLines());
        }

        [Fact]
        public void Cors_preflight_is_answered_and_replies_carry_the_allowed_origin()
        {
            using (var client = Host.Client())
            {
                // An OPTIONS preflight for SignDataEx must get 200, with the request's own origin
                // echoed back and POST allowed.
                var preflight = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Options, "https://localhost:" + Host.TestPort + "/api/Pki/SignDataEx");
                preflight.Headers.Add("Origin", "https://page.example");
                preflight.Headers.Add("Access-Control-Request-Method", "POST");
                var reply = Task.Run(() => client.SendAsync(preflight)).Result;
                Assert.Equal(HttpStatusCode.OK, reply.StatusCode);
                Assert.Equal("https://page.example", reply.Headers.GetValues("Access-Control-Allow-Origin").Single());
                Assert.Equal("POST", reply.Headers.GetValues("Access-Control-Allow-Methods").Single());
                // A GET from a different origin gets that origin back as well, so the allowed
                // origin follows each request.
                var get = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, "https://localhost:" + Host.TestPort + "/api/Pki/Test");
                get.Headers.Add("Origin", "https://other.example");
                Assert.Equal("https://other.example", Task.Run(() => client.SendAsync(get)).Result.Headers.GetValues("Access-Control-Allow-Origin").Single());
            }
        }

        [Fact]
        public void Pki_signs_with_the_store_certificate_and_reads_and_verifies_the_signature()
        {
            // This serial must match what GetCMSSerNum reads from the signature, so it is the
            // signer certificate's serial; that check ignores case.
            string serial = File.ReadAllText(Pki + "ca.srl").Trim();
            Assert.Equal("0", Host.Get("Pki/Version"));
            // signAs always asks for the test CA as issuer, CerSelect 1 and the
            // sha256WithRSAEncryption OID. Only the data, CerInclude and Detached vary.
            Func<string, int, int, JObject> signAs = (data, include, detached) => Host.Post("Pki/SignDataEx", new { InputData = data, CerIssuer = "CN=QuavoTec Test CA",
                CerSerial = serial, CerSelect = 1, CerInclude = include, HashOid = "1.2.840.113549.1.1.11", Detached = detached });
            Func<string, int, JObject> sign = (data, include) => signAs(data, include, 0);
            JObject signed = sign("hello world", 2);
            Assert.Equal(0, (int)signed["result"]);
            string cms = (string)signed["resultData"];
            // Different data must give a different signature, which shows the data went into the
            // CMS.
            Assert.NotEqual(cms, (string)sign("other data", 2)["resultData"]);
            // The CMS is read back for its issuer, its digest by name and by OID, and its serial.
            Assert.Equal("CN=QuavoTec Test CA", (string)Host.Post("Pki/GetCMSIssuer", new { CmsSignature = cms })["resultData"]);
            Assert.Equal("sha256", (string)Host.Post("Pki/GetCMSAlgorithmName", new { CmsSignature = cms })["resultData"]);
            Assert.Equal("2.16.840.1.101.3.4.2.1", (string)Host.Post("Pki/GetCMSAlgorithmOID", new { CmsSignature = cms })["resultData"]);
            Assert.Equal(serial, (string)Host.Post("Pki/GetCMSSerNum", new { CmsSignature = cms })["resultData"], ignoreCase: true);

            // Mono reads a certificate from PEM text, not from bare base64: the X509 header keeps it whole.
            Func<string, string> pem = file => "-----BEGIN X509 CERTIFICATE-----\n" + Base64(file) + "\n-----END X509 CERTIFICATE-----";
            // The signature made with CerInclude 2 checks out against the signer's PEM even though
            // InputData is empty.
            Assert.Equal("verified", (string)Host.Post("Pki/VerifyDataBySignerCer", new { InputData = "", CmsSignature = cms, SignerCer = pem("signer.pem") })["resultData"]);
            // A signature made with CerInclude 0, checked against the CA's certificate instead of
            // the signer's, must give not verified and result -1.
            string bare = (string)sign("hello world", 0)["resultData"];
            JObject wrong = Host.Post("Pki/VerifyDataBySignerCer", new { InputData = "", CmsSignature = bare, SignerCer = pem("ca.pem") });
            Assert.Equal("not verified", (string)wrong["resultData"]);
            Assert.Equal(-1, (int)wrong["result"]);
            // Detached = 1: the signature leaves the data out, and is verified with it.
            string detachedCms = (string)signAs("hello world", 2, 1)["resultData"];
            // Decoding the detached signature locally shows that its content is empty.
            var decoded = new System.Security.Cryptography.Pkcs.SignedCms();
            decoded.Decode(Convert.FromBase64String(detachedCms));
            Assert.Empty(decoded.ContentInfo.Content);
            Assert.Equal("verified", (string)Host.Post("Pki/VerifyDataBySignerCer", new { InputData = "hello world", CmsSignature = detachedCms, SignerCer = pem("signer.pem") })["resultData"]);
        }

        [Fact]
        public void Pki_errors_are_caught_and_reported_with_their_message()
        {
            // Bad input comes back as an ordinary reply with result -1 and the exception's
            // message, not as an HTTP error. Only Base-64 is required in the message.
            JObject bad = Host.Post("Pki/GetCMSIssuer", new { CmsSignature = "not base64!" });
            Assert.Equal(-1, (int)bad["result"]);
            Assert.Contains("Base-64", (string)bad["exceptionMessage"]);
            // A file: address must be refused with the http-or-https message.
            JObject notHttp = Host.Post("Pki/GetCertificateByDirectory", new { CerDirectory = "file:///etc/passwd" });
            Assert.Equal(-1, (int)notHttp["result"]);
            Assert.StartsWith("Certificate directory must be an absolute http or https address.", (string)notHttp["exceptionMessage"]);
        }

        [Fact]
        public void Pki_checks_certificates()
        {
            string signer = Base64("signer.pem"), ca = Base64("ca.pem");
            Func<DateTime, string> validAt = date => (string)Host.Post("Pki/CheckCerValidity", new { Certificate = signer, ValDate = date })["resultData"];
            // The signer certificate must be valid a day from now but not two years from now.
            Assert.Equal("True", validAt(DateTime.Now.AddDays(1)));
            Assert.Equal("False", validAt(DateTime.Now.AddYears(2)));
            // The authority check works one way only: the CA is the signer's authority, but the
            // signer is not the CA's.
            Assert.Equal("True", (string)Host.Post("Pki/CheckCerAuthority", new { EndCer = signer, AuthCer = ca })["resultData"]);
            Assert.Equal("False", (string)Host.Post("Pki/CheckCerAuthority", new { EndCer = ca, AuthCer = signer })["resultData"]);
            // A CA of the same name that did not sign the certificate is not its authority.
            Assert.Equal("False", (string)Host.Post("Pki/CheckCerAuthority", new { EndCer = signer, AuthCer = Base64("other-ca.pem") })["resultData"]);
            // The test CA is not trusted, so the chain does not build.
            Assert.Equal("False", (string)Host.Post("Pki/VerifyCertificate", new { Certificate = signer })["resultData"]);
            // A fresh Guid makes the secret unique, so finding it in the log could only come from
            // this call. The non-ASCII letters must survive the UTF-8 round trip through openssl.
            string secret = "şəhər " + Guid.NewGuid();
            JObject encrypted = Host.Post("Pki/EncryptData", new { InputData = secret, RecipientCert = signer });
            Assert.Equal(0, (int)encrypted["result"]);
            var cms = new System.Security.Cryptography.Pkcs.EnvelopedCms();
            cms.Decode(Convert.FromBase64String((string)encrypted["resultData"]));
            // The recipient is named by issuer and serial, and the issuer must be the test CA,
            // which shows the data was encrypted to the signer certificate.
            Assert.Equal("CN=QuavoTec Test CA", ((System.Security.Cryptography.Xml.X509IssuerSerial)cms.RecipientInfos[0].RecipientIdentifier.Value).IssuerName);
            // The recipient's key gets the text back whole (openssl decrypts: Mono's EnvelopedCms cannot), and the log does not hold it.
            string der = Path.GetTempFileName();
            File.WriteAllBytes(der, Convert.FromBase64String((string)encrypted["resultData"]));
            // openssl reads the DER from a temporary file, decrypts it with the signer's
            // certificate and key, and prints the plain text to standard output.
            var openssl = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("openssl", "cms -decrypt -inform der -in " + der + " -recip " + Pki + "signer.pem -inkey " + Pki + "signer.key")
                { RedirectStandardOutput = true, UseShellExecute = false, StandardOutputEncoding = System.Text.Encoding.UTF8 });
            Assert.Contains(secret, openssl.StandardOutput.ReadToEnd());
            openssl.WaitForExit();
            File.Delete(der);
            log4net.LogManager.Flush(1000);
            // The log, flushed first, must not contain the secret.
            Assert.DoesNotContain(secret, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "QuavoTec.Microservice.log")));
            // ConvBlock4 drops the carriage return and follows each remaining character with a
            // zero character: "ab\r\n" gives a, 0, b, 0, newline, 0.
            Assert.Equal("a\u0000b\u0000\n\u0000", (string)Host.Post("Pki/ConvBlock4", new { Block4 = "ab\r\n" })["resultData"]);
        }

        [Fact]
        public void GetCertificateByDirectory_downloads_the_certificate()
        {
            using (var server = new HttpListener())
            {
                // The listener answers exactly one request, sending signer.pem. The route must
                // return that file's text unchanged, armour lines included.
                server.Prefixes.Add("http://127.0.0.1:18081/");
                server.Start();
                server.BeginGetContext(r =>
                {
                    var context = server.EndGetContext(r);
                    byte[] body = File.ReadAllBytes(Pki + "signer.pem");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);
                Assert.Equal(File.ReadAllText(Pki + "signer.pem"), (string)Host.Post("Pki/GetCertificateByDirectory", new { CerDirectory = "http://127.0.0.1:18081/signer.pem" })["resultData"]);
            }
        }

        // slapd of tests/ldap/setup holds the signer under cn=certificates.
        [Fact]
        public void GetCertificateEx_finds_the_certificate_in_LDAP_by_issuer_and_serial()
        {
            // find searches the local LDAP server on port 3890 under cn=certificates for the test
            // CA's issuer; the serial, user and password vary.
            Func<string, string, string, JObject> find = (serial, user, password) => Host.Post("Pki/GetCertificateEx", new { LdapServer = "localhost",
                LdapPort = "3890", LdapCertSearchDN = "cn=certificates", LdapUser = user, LdapPassword = password, CerIssuer = "CN=QuavoTec Test CA", CerSerial = serial });
            string signerSerial = File.ReadAllText(Pki + "ca.srl").Trim();
            // With user and password both given as the text "null", the search still finds the
            // signer and returns its bare base64.
            Assert.Equal(Base64("signer.pem"), (string)find(signerSerial, "null", "null")["resultData"]);
            // A serial of 01, which no entry holds, gives an empty resultData rather than an
            // error.
            Assert.Equal("", (string)find("01", "cn=admin,cn=certificates", "secret")["resultData"]);
            // A wrong password is reported as result -1, with the server's Invalid Credentials
            // text as the message.
            JObject refused = find(signerSerial, "cn=admin,cn=certificates", "wrong");
            Assert.Equal(-1, (int)refused["result"]);
            Assert.Equal("Invalid Credentials", (string)refused["exceptionMessage"]);
        }
    }
}
