/*
 * Parses a PELVONIX1 text file into DataRecords. readData checks the first two lines against fixed
 * type and version strings, keeps the next three lines as captions, and turns each later nonblank
 * line into a row holding a label and then integers. Both lists go to the records in a single
 * setData call after the whole file is read, so a format error leaves the records unchanged.
 */
using System;
using System.Collections.Generic;

using PELVONIX.Model;

namespace PELVONIX.Model
{
    class PELVONIX1FileReader: PersistenceReader
    {
        public PELVONIX1FileReader():base(1)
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

        /// <summary>
        /// Expects "Type: PELVONIX1", then "Version: 0.2", then three caption lines, then rows of a
        /// label and whole numbers separated by commas.
        /// </summary>
        public override void readData(string fileName, ref DataRecords dr)
        {
            List<string> textualData = new List<string>();
            List<List<object>> dataValues = new List<List<object>>();
            string[] lineData = FileReaderUtil.SplitFileByLine(fileName);
            int dimension = 0;

            // String.Compare is case-sensitive, so a header differing in case or spacing is
            // rejected.
            if (String.Compare(lineData[0], "Type: PELVONIX1") != 0)
            {
                throw new PELVONIXDataException("Wrong Data format!!");
            }
            this.sourceType = "PELVONIX1";

            if (String.Compare(lineData[1], "Version: 0.2") != 0)
            {
                throw new PELVONIXDataException("Wrong Data format!!");
            }
            this.sourceVersion = "0.2";
            textualData.Add(lineData[2]);
            textualData.Add(lineData[3]);
            textualData.Add(lineData[4]);

            for (int i = 5; i < lineData.Length; i++)
            {
                string line = lineData[i].Trim();
                // An empty line, such as the one after the file's last newline, holds no lap.
                if (line.Length == 0) continue;
                string[] lineSprt = line.Split(',');
                // A null character in the label ends reading, and the lines after it are ignored.
                if (lineSprt[0].Contains("\0"))
                {
                    break;
                }
                else
                {
                    if (i == 5)
                    {
                        // The first data row fixes the column count: "Lap1,12,15" sets it to 3,
                        // and every later row must also split into 3 parts.
                        dimension = lineSprt.Length;
                    }
                    else
                    {
                        if (lineSprt.Length != dimension)
                        {
                            throw new PELVONIXDataException("Wrong isData format!!");
                        }

                    }
                    List<object> lap = new List<object>();
                    // The label stays a string and each further field goes through int.Parse, so
                    // "Lap1,12,15" becomes ["Lap1", 12, 15], and a non-number throws.
                    lap.Add(lineSprt[0]);
                    for (int j = 1; j < lineSprt.Length; j++)
                    {
                        lap.Add(int.Parse(lineSprt[j]));
                    }
                    dataValues.Add(lap);
                }
            }

            dr.setData(textualData, dataValues);
        }
    }
}
