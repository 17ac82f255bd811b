using Renledex.Core.Members;
using Xunit;

namespace CallaDor.Tests
{
    public class DevelopmentLengthTests
    {
        [Fact]
        public void RebarCompressionTakesLargerOfTheTwoExpressionsAndAtLeastEightInches()
        {
            // ACI 318-14 25.4.9.2: fy / (50 sqrt(fc)) db = 60000 / (50 * 63.246) * 1.0 = 18.97 in > 0.0003 fy db = 18 in.
            Assert.Equal(18.974, ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Compression(4000, 60000, 1.0), 3);
            // A #3 bar: 7.12 in and 6.75 in both fall under the 8 in floor.
            Assert.Equal(8.0, ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Compression(4000, 60000, 0.375), 6);
        }

        [Fact]
        public void RebarTensionIsInInchesWithTheConfinementTermCappedAtTwoAndAHalf()
        {
            // ACI 318-14 25.4.2.3: a #5 bar (db = 0.625 in, 0.31 in^2, psi_s = 0.8), cover 2 in, spacing 12 in:
            // cb = min(2, 6) = 2, cb/db = 3.2 is capped at 2.5, so
            // ld = 3/40 * 60000 / 63.246 * 0.8 / 2.5 * 0.625 = 14.230 in (above the 12 in floor).
            Assert.Equal(14.230, ACI318_14_DevelopmentLength.DevelopmentLength_Rebar_Tension(4000, 60000, 0.625, 2, 12, false, 0.31), 3);
        }
    }
}
