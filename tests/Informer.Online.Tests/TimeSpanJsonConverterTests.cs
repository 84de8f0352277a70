using System;
using System.Text.Json;
using Informer.Online.Classes;
using Xunit;

namespace Informer.Online.Tests
{
    public class TimeSpanJsonConverterTests
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Converters = { new TimeSpanJsonConverter() } };

        [Fact]
        public void UnderAMinuteIsMillisecondsLongerIsClockTextAndBothReadBack()
        {
            // Under a minute is written as a number of milliseconds (1500); 90 s is written as the
            // text 00:01:30. Both forms read back.
            var underAMinute = TimeSpan.FromMilliseconds(1500);
            var overAMinute = TimeSpan.FromSeconds(90);

            Assert.Equal("1500", JsonSerializer.Serialize(underAMinute, Options));
            Assert.Equal("\"00:01:30\"", JsonSerializer.Serialize(overAMinute, Options));
            Assert.Equal(underAMinute, JsonSerializer.Deserialize<TimeSpan>("1500", Options));
            Assert.Equal(overAMinute, JsonSerializer.Deserialize<TimeSpan>("\"00:01:30\"", Options));
        }
    }
}
