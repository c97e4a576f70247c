/*
 * Checks the email and password rules in Helper and the IsOpen rule of WOD with fixed inputs. No
 * app or server is started.
 */
using System;
using RALVONO.Mobile.Helpers;
using RALVONO.Mobile.Models.DbModels;
using Xunit;

namespace RALVONO.Tests
{
    public class CheckTests
    {
        /// <summary>
        /// A valid email needs a name, an @ and a domain with a dot, and no space anywhere. An
        /// empty string fails.
        /// </summary>
        [Theory]
        [InlineData("jane@box.co.za", true)]
        [InlineData("jane@box", false)]
        [InlineData("jane box@box.co.za", false)]
        [InlineData("", false)]
        public void ValidateEmail_NeedsNameAtDomainWithDot(string email, bool valid)
        {
            Assert.Equal(valid, Helper.ValidateEmail(email));
        }

        /// <summary>
        /// One case per rule: "Ab123" is too short, and each of the other failures lacks an
        /// upper-case letter, a lower-case letter or a digit.
        /// </summary>
        [Theory]
        [InlineData("Abc123", true)]
        [InlineData("Ab123", false)]
        [InlineData("abc123", false)]
        [InlineData("ABC123", false)]
        [InlineData("Abcdef", false)]
        public void ValidatePassword_NeedsSixCharactersWithDigitUpperAndLower(string password, bool valid)
        {
            Assert.Equal(valid, Helper.ValidatePassword(password));
        }

        [Fact]
        public void WodIsOpen_OnlyInsideItsDatesWithDateLimitAndNotClosed()
        {
            // The end is half a day in the past and the WOD still counts as open, while the last
            // case, ended a day and a half ago, does not.
            var open = new WOD { DateLimit = true, StartDate = DateTime.Now.AddDays(-1), EndDate = DateTime.Now.AddDays(-0.5), ScoringRules = ScoringRules.SelfScore };
            Assert.True(open.IsOpen);
            Assert.False(open.InverseIsOpen);

            Assert.False(new WOD { DateLimit = true, StartDate = open.StartDate, EndDate = open.EndDate, ScoringRules = ScoringRules.Closed }.IsOpen);
            Assert.False(new WOD { DateLimit = false, StartDate = open.StartDate, EndDate = open.EndDate }.IsOpen);
            // With no EndDate set, the WOD is not open, even with DateLimit on.
            Assert.False(new WOD { DateLimit = true, StartDate = open.StartDate }.IsOpen);
            Assert.False(new WOD { DateLimit = true, StartDate = DateTime.Now.AddDays(1), EndDate = DateTime.Now.AddDays(2) }.IsOpen);
            Assert.False(new WOD { DateLimit = true, StartDate = DateTime.Now.AddDays(-3), EndDate = DateTime.Now.AddDays(-1.5) }.IsOpen);
        }
    }
}
