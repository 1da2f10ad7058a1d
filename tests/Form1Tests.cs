using PELVONIX.GUI;
using Xunit;

namespace PELVONIX.Tests
{
    // The main window started as main.cs starts it, with a lap file as its argument.
    public class Form1Tests
    {
        [Fact]
        public void OpensShowingTheSelectedFile()
        {
            string file = LapFileTests.write(LapFileTests.Laps);
            using (Form1 form = new Form1())
            {
                form.SelectedFile = file;
                form.Show();
                Assert.Contains(file, form.Text);
                form.Close();
            }
        }
    }
}
