using System.Linq;
using System.Text.RegularExpressions;
using ParametersManager.Valorizations.Attributes;
using Xunit;

namespace ATV32Personalisation.Tests
{
    public class FunctionTests
    {
        [Fact]
        public void ConfirmedOnSynchronisedDriveDownloadsFiles18_19And23()
        {
            Drive drive = new Drive();
            string strOutput = Drive.AnswerScreen(true, () => new ATV32PersonalisationService.ATV32Personalisation(drive.m_Device).Execute());
            Assert.Equal(new[] { "18", "18", "19", "19", "23", "23" },
                Regex.Matches(strOutput, @"file (\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("Wait dialog: opened", strOutput);
        }
    }
}
