/*
 * Checks the small helpers, each test on its own input: file name cleaning, culture-specific
 * number text, case-insensitive comparisons, zero detection, results parsing, retries,
 * length-prefixed stream strings, named pipes and hashing. The pipe test makes a fresh pipe name
 * for each run so runs cannot collide.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xunit;

namespace Pegasus.Common.Utilities.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void RemoveIllegalCharFromFileNameReplacesPathCharsAndDropsEmoji()
        {
            // ':', '/' and NUL each become '_', while the U+1F600 emoji, a surrogate pair, is
            // dropped outright.
            Assert.Equal("run_1_2_x.csv", FilePathSanitizer.RemoveIllegalCharFromFileName("run:1/2\0x\U0001F600.csv"));
            Assert.Equal("ab", FilePathSanitizer.CheckForEmoji("a\U0001F600b"));
            Assert.Null(FilePathSanitizer.RemoveIllegalCharFromFileName(null));
        }

        [Fact]
        public void MakeInvariantFloatStringCultureSpecificSwapsSeparatorsOnlyWhereTheCultureDiffers()
        {
            // A cloned invariant culture with swapped separators keeps the result independent of
            // installed cultures.
            var culture = (CultureInfo) CultureInfo.InvariantCulture.Clone();
            culture.NumberFormat.NumberDecimalSeparator = ",";
            culture.NumberFormat.NumberGroupSeparator = ".";

            // Group and decimal separators trade places, so "1,234.5" becomes "1.234,5"; with the
            // invariant culture nothing changes.
            Assert.Equal("1.234,5", "1,234.5".MakeInvariantFloatStringCultureSpecific(culture));
            Assert.Equal("1,234.5", "1,234.5".MakeInvariantFloatStringCultureSpecific(CultureInfo.InvariantCulture));
        }

        [Fact]
        public void UpperInvariantComparisonsIgnoreCaseAndRefuseNull()
        {
            Assert.True("Cuvette".EqualsWithUpperInvariant("CUVETTE"));
            Assert.True("10mm Cuvette".ContainsWithUpperInvariant("cuvette"));
            Assert.False("Cuvette".EqualsWithUpperInvariant("Pedestal"));
            // A null receiver gives false instead of throwing.
            Assert.False(((string) null).ContainsWithUpperInvariant("a"));
        }

        [Fact]
        public void IsZeroResultAcceptsOnlyZerosAndTheDecimalPoint()
        {
            Assert.True("0.000".IsZeroResult());
            Assert.False("0.001".IsZeroResult());
            // A comma does not count as a decimal point here.
            Assert.False("0,0".IsZeroResult());
        }

        [Fact]
        public void DeSerializeSpectrumResultsLoadsTheParamElement()
        {
            var results = "<RESULTS><PARAM><A260 Type=\"System.Double\">1.25</A260></PARAM></RESULTS>".DeSerializeSpectrumResults();
            Assert.Equal(1.25, results.GetByName("A260"));
            // Text without a PARAM element still yields an object, only an empty one.
            Assert.Null("no results".DeSerializeSpectrumResults().GetByName("A260"));
        }

        [Fact]
        public void RetryActorRetriesUntilSuccessOrGivesEveryFailure()
        {
            var calls = 0;
            // Calls 1 and 2 throw and call 3 returns 3, within the 5 allowed attempts.
            // TimeSpan.Zero removes the wait between tries.
            Assert.Equal(3, RetryActor.Do(() => ++calls < 3 ? throw new IOException() : calls, TimeSpan.Zero, 5));

            calls = 0;
            // When all 3 attempts fail, every exception is kept in order inside one
            // AggregateException.
            var error = Assert.Throws<AggregateException>(() =>
                RetryActor.Do(() => throw new IOException("attempt " + ++calls), TimeSpan.Zero, 3));
            Assert.Equal(new[] { "attempt 1", "attempt 2", "attempt 3" }, error.InnerExceptions.Select(e => e.Message));
        }

        [Fact]
        public void StreamStringReadsBackWhatItWrote()
        {
            var stream = new MemoryStream();
            var written = new StreamString(stream).WriteString("Absorbance ä");
            stream.Position = 0;

            // A 2-byte length prefix plus 2 bytes per UTF-16 char: the 12 chars give 26.
            Assert.Equal(2 + 2 * "Absorbance ä".Length, written);
            // A second StreamString on the rewound stream reads the prefix, then that many bytes.
            Assert.Equal("Absorbance ä", new StreamString(stream).ReadString());
        }

        [Fact]
        public async Task PipeClientReachesThePipeServerHandlerUntilStop()
        {
            var name = "pegasus-" + Guid.NewGuid().ToString("N");
            var received = new ConcurrentQueue<string>();
            var first = new TaskCompletionSource();
            var server = new PipeServer(name, 1);
            server.Run(request =>
            {
                received.Enqueue(request);
                // TrySetResult tolerates being called again if the handler runs more than once.
                first.TrySetResult();
            });

            var client = new PipeClient();
            client.Connect(name);
            client.Send("start measurement");
            await first.Task.WaitAsync(TimeSpan.FromSeconds(5));
            // After Stop, a later client's message must not reach the handler. The 500 ms delay
            // gives it time to arrive if it were going to.
            server.Stop();

            var late = new PipeClient();
            late.Connect(name);
            late.Send("too late");
            await Task.Delay(500);
            Assert.Equal(new[] { "start measurement" }, received);
        }

        [Fact]
        public void ComputeHashIsTheSha256OfTheSerializedData()
        {
            var bytes = new byte[] { 1, 2, 3 };
            // A byte array is hashed as it stands, while a string is hashed after
            // SerializeToBytes.
            Assert.Equal(SHA256.HashData(bytes), SignatureHelper.ComputeHash(bytes));
            Assert.Equal(SHA256.HashData("sample".SerializeToBytes()), SignatureHelper.ComputeHash("sample"));
        }
    }
}
