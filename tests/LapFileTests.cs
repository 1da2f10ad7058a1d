/*
 * Tests opening, editing and saving .pelvonix lap files through the Model, using the same type and
 * version strings as Form1. A file starts with two header lines and three text lines (motorcycle,
 * driver, notes), followed by one lap per line. The tests check the derived row columns, that a
 * second setData appends laps, that malformed files are refused, and that an edit makes the data
 * unsaved until it is saved and reopened intact.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELVONIX.Model;
using Xunit;

namespace PELVONIX.Tests
{
    // Lap files opened, edited and saved through the Model, as Form1 calls it.
    public class LapFileTests
    {
        internal const string Header = "Type: PELVONIX1\nVersion: 0.2\n";
        /// <summary>
        /// Each lap line holds: name, session, time in hundredths, max speed. The ###NewLine###
        /// marker in the notes comes back as \r\n, as the assertion on getTextualData shows.
        /// </summary>
        internal const string Laps = Header + "Ducati 916\nMario Rossi\nDry###NewLine###new tyres\n"
            + "Mugello1,1,7525,100\nMugello1,1,7410,102\nMugello1,1,7600,99\nMisano22,2,9000,90\nMisano22,2,8800,95\n";

        /// <summary>
        /// Returns a temp file holding text. DeviceTests and Form1Tests use it as well.
        /// </summary>
        internal static string write(string text)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }

        private static Model.Model open(string file)
        {
            Model.Model model = new Model.Model();
            model.getDataFromPersistenceSource(file, "PELVONIX1", "0.2");
            return model;
        }

        [Fact]
        public void OpensLapsWithDerivedColumns()
        {
            Model.Model model = open(write(Laps));

            List<List<string>> rows = model.getDataRecords().getSData();
            // Five laps give five rows; only the first four are checked.
            Assert.Equal(5, rows.Count);
            Assert.Equal(new[] { "1", "1", "01 ' 15 \" 25", "-- -- --", "00 ' 01 \" 15", "185", "114", "Mugello1" }, rows[0]);
            Assert.Equal(new[] { "2", "1", "01 ' 14 \" 10", "-00 ' 01 \" 15", "BEST LAP", "188", "117", "Mugello1" }, rows[1]);
            // Lap 3 (7600) is 1.90 s slower than lap 2 (7410) and also 1.90 s behind the session
            // best, which is lap 2.
            Assert.Equal(new[] { "3", "1", "01 ' 16 \" 00", "+00 ' 01 \" 90", "00 ' 01 \" 90", "183", "113", "Mugello1" }, rows[2]);
            Assert.Equal(new[] { "4", "2", "01 ' 30 \" 00", "-- -- --", "00 ' 02 \" 00", "166", "103", "Misano22" }, rows[3]);
            Assert.Equal(new[] { "Ducati 916", "Mario Rossi", "Dry\r\nnew tyres" }, model.getDataRecords().getTextualData());
            Assert.True(model.isDataSaved());
        }

        [Fact]
        public void LapsSetAgainAreAppended()
        {
            PELVONIX1DataRecords records = new PELVONIX1DataRecords();
            List<List<object>> laps = new List<List<object>> { new List<object> { "Mugello1", 1, 7525, 100 } };
            records.setData(laps);
            records.setData(laps);
            // Numbering continues across both calls (1, then 2) instead of starting again. getData
            // rows hold six entries although each input lap had four.
            Assert.Equal(new[] { "1", "2" }, records.getSData().Select(row => row[0]));
            Assert.All(records.getData(), row => Assert.Equal(6, row.Count));
        }

        [Fact]
        public void RefusesOtherFormats()
        {
            Assert.Throws<PELVONIXDataException>(() => open(write("Type: CSV\nVersion: 0.2\na\nb\nc\nX,1,7525,100\n")));
            // The first file has the wrong type line; the second has a lap line with only three
            // fields.
            Assert.Throws<PELVONIXDataException>(() => open(write(Header + "a\nb\nc\nX,1,7525,100\nX,1,7410\n")));
        }

        [Fact]
        public void EditedLapsAreUnsavedUntilSavedAndOpenAgain()
        {
            Model.Model model = open(write(Laps));
            model.modifyDataRecords(new List<string> { "Honda RC30", "Luca Bianchi", "Wet\r\nsoft tyres" });
            Assert.False(model.isDataSaved());

            string saved = Path.GetTempFileName();
            model.saveDataToFile(saved, "PELVONIX1", "0.2");
            Assert.True(model.isDataSaved());

            Model.Model reopened = open(saved);
            // Rows and texts survive the save and reopen, with the notes' \r\n kept.
            Assert.Equal(model.getDataRecords().getSData(), reopened.getDataRecords().getSData());
            Assert.Equal(new[] { "Honda RC30", "Luca Bianchi", "Wet\r\nsoft tyres" }, reopened.getDataRecords().getTextualData());
        }
    }
}
