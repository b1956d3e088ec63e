/*
 * Gives the smart-card code the controllers' success and failure codes under local names, and a
 * byte-array extension writing hex, e.g. {0x0A, 0xFF} gives "0AFF".
 */
using System;
using QuavoTec.SelfHost.Controllers;

namespace QuavoTec.SelfHost.SmartCards
{
    public static class MicroserviceUtils
    {
        public const int SUCCESS_RESULT = ResultCodes.Success;
        public const int FAILURE_RESULT = ResultCodes.Error;

        /// <summary>The bytes as upper-case hex, two digits each.</summary>
        public static string ToHexString(this byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", "");
        }
    }
}
