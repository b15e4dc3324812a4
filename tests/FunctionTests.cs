using System.Linq;
using System.Text.RegularExpressions;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using Xunit;

namespace ATV32Personalisation.Tests
{
    public class FunctionTests
    {
        /// <summary>
        /// Setting the attribute at this address to 0 is how the tests make the drive
        /// unsynchronised; the model data starts it synchronised, as the first assertion at 862
        /// shows.
        /// </summary>
        private const string m_strSynchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Gives the file number of each downloaded record, in order, so a file sent as two records
        /// appears twice.
        /// </summary>
        private static string[] DownloadedFiles(string strOutput)
        {
            return Regex.Matches(strOutput, @"file (\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void ConfirmedOnSynchronisedDriveDownloadsFiles18_19And23()
        {
            Drive drive = new Drive();
            string strOutput = Drive.AnswerScreen(true, () => new ATV32PersonalisationService.ATV32Personalisation(drive.m_Device).Execute());
            // Each of the files 18, 19 and 23 goes down as two records.
            Assert.Equal(new[] { "18", "18", "19", "19", "23", "23" }, DownloadedFiles(strOutput));
            // The (.|\n)* spans the line breaks. The dialog must open before the last record of
            // file 23, which carries value 1, and close after it.
            Assert.Matches("Wait dialog: opened(.|\n)*file 23, value 1(.|\n)*Wait dialog: closed", strOutput);
        }

        [Fact]
        public void CancelledOrUnsynchronisedDownloadsNothing()
        {
            Drive drive = new Drive();
            // With Cancel nothing is sent. Afterwards, OK on an unsynchronised drive sends nothing
            // either.
            Assert.Empty(DownloadedFiles(Drive.AnswerScreen(false, () => new ATV32PersonalisationService.ATV32Personalisation(drive.m_Device).Execute())));
            DeviceTool.GetExtraDataParameterManager(drive.Kernel).GetAttribute(m_strSynchronized).ChangeFrom(this, 0);
            Assert.Empty(DownloadedFiles(Drive.AnswerScreen(true, () => new ATV32PersonalisationService.ATV32Personalisation(drive.m_Device).Execute())));
        }

        [Fact]
        public void ManagerDownloadConfigurationSendsTheSameRecords()
        {
            Drive drive = new Drive();
            string strOutput = Drive.AnswerScreen(false, () => PersonalisationHMIDataManager.DownloadConfiguration(drive.Kernel));
            // Every record begins with the address bytes 0 0. For each file, the values run 0 and
            // then 1.
            Assert.Equal(6, Regex.Matches(strOutput, "address 0 0").Count);
            Assert.Equal(new[] { "18", "18", "19", "19", "23", "23" }, DownloadedFiles(strOutput));
            Assert.Equal(new[] { "0", "1", "0", "1", "0", "1" }, Regex.Matches(strOutput, @"value (\d+)").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void DeviceToolReadsProtocolAndSynchronisation()
        {
            Drive drive = new Drive();
            Assert.False(DeviceTool.IsOnline(drive.Kernel));
            // The drive reads as online only once the protocol manager reports this working
            // protocol id; with none set, IsOnline gives false.
            drive.m_Device.ProtocolManager.WorkingPhysicalProtocol = "59629a40-285f-11db-a98b-0800200c9a66";
            Assert.True(DeviceTool.IsOnline(drive.Kernel));
            Assert.False(DeviceTool.IsOnline(new Kernel()));    // no device brick

            Assert.True(DeviceTool.IsSynchronised(drive.Kernel));
            DeviceTool.GetExtraDataParameterManager(drive.Kernel).GetAttribute(m_strSynchronized).ChangeFrom(this, 0);
            Assert.False(DeviceTool.IsSynchronised(drive.Kernel));
            // no attribute, then no brick
            drive.Kernel.ElementsProvider.Register("ATV32#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel", new ParametersManagerBrick());
            Assert.False(DeviceTool.IsSynchronised(drive.Kernel));
            Assert.False(DeviceTool.IsSynchronised(new Kernel()));
        }
    }
}
