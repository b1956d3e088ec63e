/*
 * Exposes PKI operations as HTTP actions: certificate lookup, CMS signature inspection, signing,
 * verification, certificate checks, encryption, decryption and block conversion, plus version,
 * test and receipt-printing actions. Each crypto action follows one pattern. It builds a fresh
 * CryptoLib, makes a single call, and puts the string outcome in ResultData. It then sets Result
 * to Success or Error, keeps any exception, and logs the action name, the request parameters and
 * the result. No state is shared between requests. LDAP passwords and plaintext input are
 * overwritten with "***" after the crypto call has used them and before the log call.
 */
using System;
using System.Web.Http;
using QuavoTec.SelfHost.Helpers;
using System.Deployment.Application;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace QuavoTec.SelfHost.Controllers
{
    /// <summary>
    /// The string in each ActionName attribute, not the C# method name, is the action name Web API
    /// matches. So renaming a method leaves its action name alone, and names such as GetCMSIssuer
    /// keep their own casing.
    /// </summary>
    public class PkiController : ApiController
    {
        /// <summary>
        /// Packs the deployment version into one integer, or returns 0 when the process is not
        /// network deployed.
        /// </summary>
        [ActionName("Version")]
        [HttpGet]
        public int GetVersion()
        {
            int zversion = 0;

            if (ApplicationDeployment.IsNetworkDeployed)
            {
                zversion =
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Major * 1000 +
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Minor * 100 +
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Build * 10 +
                    ApplicationDeployment.CurrentDeployment.CurrentVersion.Revision;
            }
            else
            {
                zversion = 0;
            }

            // The console gets only the current time; the computed version goes to the log on the
            // next line.
            Console.WriteLine("Version: " + DateTime.Now.ToString());
            LogHelper.LogInfo(new { Version = zversion.ToString() });

            return zversion;
        }

        [ActionName("Test")]
        [HttpGet]
        public string GetTestValue()
        {
            // Returns a fixed status string without touching CryptoLib or any device, so a reply
            // only shows that the host answers HTTP.
            return "Servis işlək vəziyyətdədir.";
        }

        /// <summary>
        /// Fetches a certificate by issuer and serial through the overload that also takes the LDAP
        /// connection fields, and returns its string form.
        /// </summary>
        [ActionName("GetCertificateEx")]
        [HttpPost]
        public ResultModelWithStringResultData GetCertificateEx([FromBody]GetCertificateParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                // A new CryptoLib is created on every request in every action here, so nothing is
                // carried between calls.
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.GetCertificate(dp.LdapServer, dp.LdapPort, dp.LdapCertSearchDN,
                    dp.LdapUser, dp.LdapPassword, dp.CerIssuer, dp.CerSerial);
                zresult.Result = ResultCodes.Success;
                // Masking must come after GetCertificate has read the password, because it
                // overwrites the field on the request object itself. Any later use of dp in this
                // method sees "***".
                HideLdapPassword(dp);
                LogHelper.LogInfo(new { Action = "GetCertificateEx", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                // The error path masks too, so both log calls in this method receive the masked
                // value.
                HideLdapPassword(dp);
                LogHelper.LogError(new { Action = "GetCertificateEx", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Uses the single-argument GetCertificate overload with only dp.CerDirectory; the other
        /// fields of the same parameter type play no part in the call.
        /// </summary>
        [ActionName("GetCertificateByDirectory")]
        [HttpPost]
        public ResultModelWithStringResultData GetCertificateByDirectory([FromBody]GetCertificateParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.GetCertificate(dp.CerDirectory);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "GetCertificateByDirectory", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "GetCertificateByDirectory", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// This action and the three after it share one shape: they pass CmsParam.CmsSignature to a
        /// single CryptoLib getter and return its string unchanged.
        /// </summary>
        [ActionName("GetCMSIssuer")]
        [HttpPost]
        public ResultModelWithStringResultData GetCmsIssuer([FromBody]CmsParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.GetCmsIssuer(dp.CmsSignature);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "GetCMSIssuer", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "GetCMSIssuer", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Same shape as GetCmsIssuer, returning CryptoLib's algorithm-name string for the
        /// signature.
        /// </summary>
        [ActionName("GetCMSAlgorithmName")]
        [HttpPost]
        public ResultModelWithStringResultData GetCmsAlgorithmName([FromBody]CmsParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.GetCmsAlgorithmName(dp.CmsSignature);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "GetCMSAlgorithmName", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "GetCMSAlgorithmName", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Same shape as GetCmsIssuer, returning CryptoLib's algorithm OID string for the
        /// signature.
        /// </summary>
        [ActionName("GetCMSAlgorithmOID")]
        [HttpPost]
        public ResultModelWithStringResultData GetCmsAlgorithmOid([FromBody]CmsParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.GetCmsAlgorithmOid(dp.CmsSignature);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "GetCMSAlgorithmOID", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "GetCMSAlgorithmOID", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Same shape as GetCmsIssuer, returning CryptoLib's serial-number string for the
        /// signature.
        /// </summary>
        [ActionName("GetCMSSerNum")]
        [HttpPost]
        public ResultModelWithStringResultData GetCmsSerNum([FromBody]CmsParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.GetCmsSerNum(dp.CmsSignature);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "GetCMSSerNum", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "GetCMSSerNum", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// VerifyData returns nothing that is used here. Success means the call finished without
        /// throwing, and any exception turns into "not verified" with the exception attached.
        /// </summary>
        [ActionName("VerifyDataBySignerCer")]
        [HttpPost]
        public ResultModelWithStringResultData GetVerifyDataBySignerCer([FromBody]VerifyDataParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zCrypto.VerifyData(dp.InputDataArray, dp.CmsSignature, dp.SignerCer);

                // The literal is the whole positive answer; callers compare against "verified" and
                // "not verified".
                zresult.ResultData = "verified";
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "VerifyDataBySignerCer", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.ResultData = "not verified";
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "VerifyDataBySignerCer", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Same verification outcome as VerifyDataBySignerCer, but the overload receives the LDAP
        /// connection fields instead of a signer certificate.
        /// </summary>
        [ActionName("VerifyDataEx")]
        [HttpPost]
        public ResultModelWithStringResultData GetVerifyData([FromBody]VerifyDataParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zCrypto.VerifyData(dp.InputDataArray, dp.CmsSignature, dp.LdapServer, dp.LdapPort, dp.LdapCertSearchDN,
                    dp.LdapUser, dp.LdapPassword);

                zresult.ResultData = "verified";
                zresult.Result = ResultCodes.Success;
                // Masked only after VerifyData has used the password, on both the success and the
                // error path.
                HideLdapPassword(dp);
                LogHelper.LogInfo(new { Action = "VerifyDataEx", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.ResultData = "not verified";
                zresult.Exception = ex;
                HideLdapPassword(dp);
                LogHelper.LogError(new { Action = "VerifyDataEx", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Passes the input bytes, certificate selection fields, hash OID and detached flag
        /// straight to SignData and returns its string as ResultData.
        /// </summary>
        [ActionName("SignDataEx")]
        [HttpPost]
        public ResultModelWithStringResultData GetSignDataEx([FromBody]SignDataParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.SignData(dp.InputDataArray, dp.CerIssuer, dp.CerSerial,
                    dp.CerSelect, dp.CerInclude, dp.HashOid, dp.Detached);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "SignDataEx", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "SignDataEx", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// ResultData is the ToString of CheckCerValidity's return value for dp.Certificate at
        /// dp.ValDate.
        /// </summary>
        [ActionName("CheckCerValidity")]
        [HttpPost]
        public ResultModelWithStringResultData GetCheckCerValidity([FromBody]CertificateParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.CheckCerValidity(dp.Certificate, dp.ValDate).ToString();
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "CheckCerValidity", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                // On any exception ResultData is set to "False", so the field always carries a
                // value even when the check itself failed.
                zresult.ResultData = false.ToString();
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "CheckCerValidity", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Checks dp.EndCer against dp.AuthCer. Unlike CheckCerValidity, the error path does not
        /// assign ResultData.
        /// </summary>
        [ActionName("CheckCerAuthority")]
        [HttpPost]
        public ResultModelWithStringResultData GetCheckCerAuthority([FromBody]CertificateParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.CheckCerAuthority(dp.EndCer, dp.AuthCer).ToString();
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "CheckCerAuthority", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "CheckCerAuthority", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Returns the ToString of VerifyCertificate's result for dp.Certificate.
        /// </summary>
        [ActionName("VerifyCertificate")]
        [HttpPost]
        public ResultModelWithStringResultData GetVerifyCertificate([FromBody]CertificateParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.VerifyCertificate(dp.Certificate).ToString();
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "VerifyCertificate", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "VerifyCertificate", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Encrypts dp.InputData for dp.RecipientCert and returns CryptoLib's string output.
        /// </summary>
        [ActionName("EncryptData")]
        [HttpPost]
        public ResultModelWithStringResultData GetEncryptData([FromBody]EncryptDataParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.EncryptData(dp.InputData, dp.RecipientCert);
                zresult.Result = ResultCodes.Success;
                // Overwrites the plaintext on dp after encryption so the log entry carries "***"
                // instead of the input text.
                HideInputData(dp);
                LogHelper.LogInfo(new { Action = "EncryptData", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                HideInputData(dp);
                LogHelper.LogError(new { Action = "EncryptData", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Decrypts dp.EncodedCms and returns the decrypted string as ResultData.
        /// </summary>
        [ActionName("DecryptData")]
        [HttpPost]
        public ResultModelWithStringResultData GetDecryptData([FromBody]DecryptDataParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.DecryptData(dp.EncodedCms);
                zresult.Result = ResultCodes.Success;
                // The success log gets only the result code, so the decrypted text in
                // zresult.ResultData is not passed to LogInfo.
                LogHelper.LogInfo(new { Action = "DecryptData", Parameter = dp, Result = zresult.Result });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                // When DecryptData throws, the ResultData assignment never runs, so no decrypted
                // text from this call is in the logged zresult.
                LogHelper.LogError(new { Action = "DecryptData", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Passes dp.Block4 to CryptoLib.ConvBlock4 and returns its string unchanged.
        /// </summary>
        [ActionName("ConvBlock4")]
        [HttpPost]
        public ResultModelWithStringResultData GetConvBlock4([FromBody]ConvBlockParam dp)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                CryptoLib zCrypto = new CryptoLib();
                zresult.ResultData = zCrypto.ConvBlock4(dp.Block4);
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "ConvBlock4", Parameter = dp, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "ConvBlock4", Parameter = dp, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Builds a GppPrinterClass around the posted receipt and returns Print's string; identical
        /// to PrinterController.PrintReceipt.
        /// </summary>
        [ActionName("PrintReceipt")]
        [HttpPost]
        public ResultModelWithStringResultData PrintReceipt([FromBody]GppPrinter.GppReceipt receipt)
        {
            ResultModelWithStringResultData zresult = new ResultModelWithStringResultData();

            try
            {
                GppPrinter.GppPrinterClass zdevice = new GppPrinter.GppPrinterClass(receipt);
                zresult.ResultData = zdevice.Print();
                zresult.Result = ResultCodes.Success;
                LogHelper.LogInfo(new { Action = "PrintReceipt", Parameter = receipt, Result = zresult });
            }
            catch (Exception ex)
            {
                zresult.Result = ResultCodes.Error;
                zresult.Exception = ex;
                LogHelper.LogError(new { Action = "PrintReceipt", Parameter = receipt, Result = zresult });
            }

            return zresult;
        }

        /// <summary>
        /// Replaces a non-empty InputData with "***". A null dp and a null or empty InputData are
        /// left as they are.
        /// </summary>
        private static void HideInputData(EncryptDataParam dp)
        {
            if (dp != null && !String.IsNullOrEmpty(dp.InputData))
            {
                dp.InputData = "***";
            }
        }

        /// <summary>
        /// Same masking rule for LdapPassword on GetCertificateParam.
        /// </summary>
        private static void HideLdapPassword(GetCertificateParam dp)
        {
            if (dp != null && !String.IsNullOrEmpty(dp.LdapPassword))
            {
                dp.LdapPassword = "***";
            }
        }

        /// <summary>
        /// Overload with the same masking rule for VerifyDataParam, used by VerifyDataEx.
        /// </summary>
        private static void HideLdapPassword(VerifyDataParam dp)
        {
            if (dp != null && !String.IsNullOrEmpty(dp.LdapPassword))
            {
                dp.LdapPassword = "***";
            }
        }
    }
}
