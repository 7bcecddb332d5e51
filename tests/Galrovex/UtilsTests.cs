/*
 * Checks two galrovex Utils helpers: txt2sql, which quotes text for SQL that is built as a string,
 * and the API time stamp pair GenerateTimeStamp and CheckTimeStamp, whose second argument is a
 * tolerance in seconds.
 */
using System;
using System.Globalization;
using galrovex;
using Xunit;

namespace Tests.Galrovex
{
    public class UtilsTests
    {
        [Fact]
        public void QuotesAValueForTheSqlTextTheDalBuilds()
        {
            Assert.Equal("EXEC dbo.TemplateGetByExtId @ExtId='O''Neil'', 1); --'",
                "EXEC dbo.TemplateGetByExtId @ExtId=" + Utils.txt2sql("O'Neil', 1); --"));
            Assert.Equal(", @Lng=NULL", ", @Lng=" + Utils.txt2sql("", true));
        }

        [Fact]
        public void AcceptsAFreshApiTimeStampAndRefusesAStaleOne()
        {
            Assert.True(Utils.CheckTimeStamp(Utils.GenerateTimeStamp(), 300));

            // Ten minutes is 600 seconds, past the 300 allowed, so only its age makes this
            // well-formed stamp fail.
            string stale = DateTime.UtcNow.AddMinutes(-10).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            Assert.False(Utils.CheckTimeStamp(stale, 300));
            Assert.False(Utils.CheckTimeStamp("not a time", 300));
        }
    }
}
