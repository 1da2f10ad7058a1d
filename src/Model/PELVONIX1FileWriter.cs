/*
 * Writes DataRecords to disk as PELVONIX1 by writing the records' own file string in one call.
 */
using System.IO;

namespace PELVONIX.Model
{
    class PELVONIX1FileWriter: PersistenceWriter
    {
        public PELVONIX1FileWriter():base(1)
        {
            this.sourceType = "PELVONIX1";
            this.sourceVersion = "0.2";
        }

        public override string getFileType()
        {
            return this.sourceType;
        }

        public override string getFileVersion()
        {
            return this.sourceVersion;
        }


        public override void writeData(string fileName, DataRecords dr)
        {
            // StreamWriter creates the file or overwrites an existing one, and Close flushes the
            // text to disk.
            TextWriter text = new StreamWriter(fileName);
            text.Write(dr.getFileStringData());
            text.Close();
        }
    }
}
