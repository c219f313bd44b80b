/*
 * Checks three helpers of ClassUsersActions without the web service: how many SMS parts a text
 * takes, whether a text counts as English, and the format of the send time.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SmsEngine.Tests
{
    public class RuleTests
    {
        private readonly ClassUsersActions actions = new ClassUsersActions();

        /// <summary>
        /// The rows sit on each side of a limit. Persian fits 70, 126 and 189 characters in one,
        /// two and three parts. English fits 158, 306 and 459.
        /// </summary>
        [Theory]
        [InlineData(70, false, 1)]
        [InlineData(71, false, 2)]
        [InlineData(126, false, 2)]
        [InlineData(127, false, 3)]
        [InlineData(189, false, 3)]
        [InlineData(190, false, 4)]
        [InlineData(158, true, 1)]
        [InlineData(159, true, 2)]
        [InlineData(306, true, 2)]
        [InlineData(307, true, 3)]
        [InlineData(459, true, 3)]
        [InlineData(460, true, 4)]
        public void YekiChandtaMisheh_counts_parts_at_the_limits(int length, bool isEnglish, int parts)
        {
            // One letter repeated, 'a' or a Persian letter, so only the length and the script
            // vary.
            Assert.Equal(parts, actions.YekiChandtaMisheh(new string(isEnglish ? 'a' : 'س', length), isEnglish));
        }

        [Theory]
        [InlineData("سلام دوست من", false)]
        [InlineData("Hello, world 123", true)]
        [InlineData(null, true)]
        public void IsEnglish_tells_Persian_from_Latin_text(string sms, bool expected)
        {
            // A null text is expected to count as English.
            Assert.Equal(expected, actions.IsEnglish(sms));
        }

        [Fact]
        public void TimeErsal_gives_the_Persian_date_then_the_time_on_a_new_line()
        {
            // The pattern is year/month/day, then a newline and hour:minute:second, with no
            // leading zeros. A year between 1400 and 1500 shows a Persian calendar year.
            Match match = Regex.Match(actions.TimeErsal(), @"^(\d{4})/([1-9]\d?)/([1-9]\d?)\n([1-9]?\d):([1-9]?\d):([1-9]?\d)$");
            Assert.True(match.Success);
            Assert.InRange(int.Parse(match.Groups[1].Value), 1400, 1500);
        }
    }
}
