/*
 * Turns request parameters into HTTP payloads: POST bodies become JSON, gzip-compressed when
 * requested and long enough, and GET parameters become a query string built from an object's
 * non-null properties.
 */
using Norrilin.Core.Services;
using Norrilin.Core.Utilities;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;

namespace Norrilin.Core.Utilities
{
    public class HttpContentHelper
    {
        public HttpContentHelper()
        {
        }

        /// <summary>
        /// The limit is compared against the JSON character count, not the byte count, so a
        /// 999-character body is always sent uncompressed, even with gzip requested.
        /// </summary>
        public const int MinGzipLength = 1000;

        public static HttpContent CreatePostJsonParam(Object param, bool gzip = false)
        {
            if (param == null)
            {
                return null;
            }

            // A string argument is sent as it stands, as if it were already JSON; any other object
            // is serialized.
            var json = param as string ?? JsonConvert.SerializeObject(param);
            if (gzip && json.Length >= MinGzipLength)
            {
                var bytes = Encoding.UTF8.GetBytes(json);
                var ms = new MemoryStream();
                // leaveOpen is true so that disposing the gzip stream, which writes its final
                // block, leaves ms readable for ToArray.
                using (var gzipStream = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    gzipStream.Write(bytes, 0, bytes.Length);
                }
                ms.Position = 0;
                return new ByteArrayContent(ms.ToArray())
                {
                    Headers = {
                        ContentType = new MediaTypeHeaderValue("application/json"),
                        ContentEncoding = { "gzip" }
                    }
                };
            }
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Example: new { q = "a b", page = 2, tag = (string)null } gives "?q=a+b&amp;page=2",
        /// because null values are dropped and UrlEncode turns spaces into "+". A null param gives
        /// "", and an object with no non-null values gives "?".
        /// </summary>
        public static String CreateGetParam(Object param)
        {
            if (param == null)
            {
                return "";
            }

            var queryParams = from p in param.GetType().GetRuntimeProperties()
                              where p.GetValue(param, null) != null
                              select p.Name + "=" + WebUtility.UrlEncode(p.GetValue(param, null).ToString());

            return "?" + String.Join("&", queryParams.ToArray());
        }
    }
}
