/*
 * Unit tests of the request bodies and query strings built by HttpContentHelper; they call it
 * directly without starting the app.
 */
using Norrilin.Core.Utilities;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;

namespace Norrilin.Tests
{
    public class HttpContentHelperTests
    {
        [Fact]
        public void PostBodiesAreGzippedOnlyWhenAskedAndLongEnough()
        {
            // A JSON body is gzipped only when gzip is requested and the body is long enough; a
            // name of MinGzipLength characters makes the JSON longer than that threshold, and
            // decompressing it must give back the exact compact JSON.
            var shortBody = HttpContentHelper.CreatePostJsonParam(new { Name = "a" }, gzip: true);
            var longText = new string('x', HttpContentHelper.MinGzipLength);
            var longBody = HttpContentHelper.CreatePostJsonParam(new { Name = longText }, gzip: true);
            var plainLong = HttpContentHelper.CreatePostJsonParam(new { Name = longText });

            Assert.IsType<StringContent>(shortBody);
            Assert.Empty(shortBody.Headers.ContentEncoding);
            Assert.Empty(plainLong.Headers.ContentEncoding);
            Assert.Equal("gzip", longBody.Headers.ContentEncoding.Single());
            using (var gzip = new GZipStream(new MemoryStream(longBody.ReadAsByteArrayAsync().Result), CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
                Assert.Equal("{\"Name\":\"" + longText + "\"}", reader.ReadToEnd());
            // A null object gives no content at all rather than an empty body.
            Assert.Null(HttpContentHelper.CreatePostJsonParam(null));
        }

        [Fact]
        public void GetParametersDropNullsAndAreEncoded()
        {
            // Null properties are dropped, the rest keep their declared order and a space is
            // encoded as '+'; a null object gives an empty string, while an object whose only
            // property is null still gives "?".
            Assert.Equal("?q=a+b&page=2", HttpContentHelper.CreateGetParam(new { q = "a b", page = 2, tag = (string)null }));
            Assert.Equal("", HttpContentHelper.CreateGetParam(null));
            Assert.Equal("?", HttpContentHelper.CreateGetParam(new { tag = (string)null }));
        }
    }
}
