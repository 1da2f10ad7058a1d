/*
 * Tests downloading laps from the timing unit through the Model. Each test builds a 1025-byte
 * memory frame, writes it to a temp file and points PELVONIX_DEVICE_FRAME at that file, so the
 * unit is present. Dispose clears the variable after every test, so a test that sets nothing sees
 * no unit. A good frame ends in 'F' and a bad one in 'X'. One test also checks that one open
 * connection recovers from a timeout and from a write error.
 */
using System;
using System.IO;
using System.Linq;
using PELVONIX.Model;
using Xunit;

namespace PELVONIX.Tests
{
    // Laps downloaded from the timing unit (the FTD2XX_NET stand-in) through the Model,
    // as Form1 calls it. The tests of this class share the unit's setting, so they run one by one.
    public class DeviceTests : IDisposable
    {
        // Two sessions: time in hundredths, session, max speed.
        private static readonly int[,] laps = { { 7525, 1, 100 }, { 7410, 1, 102 }, { 9000, 2, 90 }, { 8800, 2, 95 } };

        /// <summary>
        /// Frame layout: byte 1024 is the end marker and byte 1016 is the lap count. Laps start at
        /// byte 50, four bytes each: the time as a short in the machine's byte order, then the
        /// session, then the max speed. For example, lap 0 puts 7525 in bytes 50–51, 1 in byte 52
        /// and 100 in byte 53.
        /// </summary>
        private static void connectUnit(char lastByte)
        {
            byte[] frame = new byte[1025];
            frame[1024] = (byte)lastByte;
            frame[1016] = (byte)laps.GetLength(0);
            for (int j = 0; j < laps.GetLength(0); j++)
            {
                BitConverter.GetBytes((short)laps[j, 0]).CopyTo(frame, 50 + j * 4);
                frame[50 + j * 4 + 2] = (byte)laps[j, 1];
                frame[50 + j * 4 + 3] = (byte)laps[j, 2];
            }
            frame[801] = 100;
            frame[802] = 108;
            // Sixteen ASCII bytes from offset 100. The expected rows show the first eight
            // characters on session-1 laps and the last eight on session-2 laps.
            System.Text.Encoding.ASCII.GetBytes("Mugello1Misano22").CopyTo(frame, 100);
            // The file holds one decimal byte value per line, as the unit reads it.
            string file = LapFileTests.write(string.Join("\n", frame.Select(b => b.ToString())) + "\n");
            Environment.SetEnvironmentVariable("PELVONIX_DEVICE_FRAME", file);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PELVONIX_DEVICE_FRAME", null);
        }

        /// <summary>
        /// Follows Form1's order: list, connect by serial number, read, then disconnect in finally.
        /// Assert.Single ensures exactly one unit is listed.
        /// </summary>
        private static Model.Model download()
        {
            Model.Model model = new Model.Model();
            Assert.Single(model.getDevList());
            try
            {
                model.connectToDevice(model.getDevListSN()[0]);
                model.getDataFromDevice();
            }
            finally
            {
                model.disconnectDevice();
            }
            return model;
        }

        [Fact]
        public void DownloadsTheLapsOfTheUnit()
        {
            connectUnit('F');
            Model.Model model = download();

            var rows = model.getDataRecords().getSData();
            Assert.Equal(4, rows.Count);
            Assert.Equal(new[] { "1", "1", "01 ' 15 \" 25", "-- -- --", "00 ' 01 \" 15", "185", "114", "Mugello1" }, rows[0]);
            // Lap 2 (7410) is the session's best, 1.15 s faster than lap 1 (7525). Lap 1's gap to
            // the best lap is therefore 00 ' 01 " 15.
            Assert.Equal(new[] { "2", "1", "01 ' 14 \" 10", "-00 ' 01 \" 15", "BEST LAP", "188", "117", "Mugello1" }, rows[1]);
            Assert.Equal(new[] { "3", "2", "01 ' 30 \" 00", "-- -- --", "00 ' 02 \" 00", "166", "103", "Misano22" }, rows[2]);
            Assert.Equal(new[] { "4", "2", "01 ' 28 \" 00", "-00 ' 02 \" 00", "BEST LAP", "175", "109", "Misano22" }, rows[3]);
            Assert.False(model.isDataSaved());
            // A downloaded set counts as unsaved, and its source name already ends in .pelvonix,
            // so the save dialog can offer it as is.
            Assert.EndsWith(".pelvonix", model.getSourceName());
            Assert.False(model.isConnectedToDevice());
        }

        [Fact]
        public void NoUnitConnectedIsAConnectionError()
        {
            Assert.Throws<PELVONIXConnectionException>(() => new Model.Model().getDevList());
        }

        [Fact]
        public void AFrameNotEndingInFIsRefused()
        {
            connectUnit('X');
            Assert.Throws<PELVONIXTimeoutException>(() => download());
        }

        [Fact]
        public void AFailedReadLeavesTheNextReadWorking()
        {
            connectUnit('X');
            Model.Model model = new Model.Model();
            model.connectToDevice(model.getDevListSN()[0]);
            try
            {
                Assert.Throws<PELVONIXTimeoutException>(() => model.getDataFromDevice());
                // The unit is unplugged: the command can't be written.
                Environment.SetEnvironmentVariable("PELVONIX_DEVICE_FRAME", null);
                // With the variable cleared, writing the command fails and the Model reports a
                // device error rather than a timeout.
                Assert.Throws<PELVONIXDeviceException>(() => model.getDataFromDevice());
                connectUnit('F');
                // The same connection, still open after both failures, reads all four laps once a
                // good frame is back.
                model.getDataFromDevice();
                Assert.Equal(4, model.getDataRecords().getSData().Count);
            }
            finally
            {
                model.disconnectDevice();
            }
        }
    }
}
