using System;
using System.Collections.Generic;

namespace PELVONIX.Model
{
    /// <summary>
    /// Holds one download of laps. The integer rows in data, the display rows in dataS and the
    /// circuit names in lap_circuit share the same row index.
    /// </summary>
    class PELVONIX1DataRecords : DataRecords
    {
        private List<string> fieldNames;
        /// <summary>
        /// After setData each row holds: lap number, session, time, gap to previous lap, max speed,
        /// gap to session best. Times are in hundredths of a second, as hundredths2min reads them.
        /// </summary>
        private List<List<int>> data;
        private List<List<String>> dataS;
        private List<string> lap_circuit;
        public string motorcycle;
        public string driver;
        public string notes;
        public void setTextualData(List<string> stringList)
        {
            motorcycle = stringList[0];
            driver = stringList[1];
            notes = stringList[2];
        }
        public List<string> getTextualData()
        {
            List<string> dataS = new List<string>();
            dataS.Add(motorcycle);
            dataS.Add(driver);
            dataS.Add(notes.Replace("###NewLine###","\r\n"));
            return dataS;
        }
        public string getFileStringData()
        {
            String fileS = "";

            // File layout: two header lines, motorcycle, driver, notes, then one line per lap with
            // circuit, session, time and max speed. Columns 0, 3 and 5 are derived, so they are
            // not written.
            fileS = "Type: PELVONIX1\n";
            fileS += "Version: 0.2\n";
            fileS += motorcycle+"\n";
            fileS += driver+"\n";
            // Line breaks become ###NewLine### so the notes take a single file line.
            // getTextualData turns them back.
            fileS += notes.Replace("\r\n","###NewLine###")+"\n";

            //add lap row
            for (int i = 0; i < this.data.Count; i++)
                fileS += lap_circuit[i] +","+data[i][1] + "," + data[i][2] + "," + data[i][4] + "\n";

            return fileS;
        }

        public PELVONIX1DataRecords()
        {
            lap_circuit = new List<string>();
            dataS = new List<List<string>>();
            fieldNames = new List<string>();
            fieldNames.Add("Lap");
            fieldNames.Add("Session");
            fieldNames.Add("Time");
            fieldNames.Add("Last Lap");
            fieldNames.Add("Best Lap");
            fieldNames.Add("Max Speed Km/h");
            fieldNames.Add("Max Speed MpH");
            fieldNames.Add("Circuit");
            data = new List<List<int>>();
        }

        /// <summary>
        /// Each dataI row must be a circuit string followed by ints, with max speed last. Other
        /// code reads columns by fixed index, so rows need exactly circuit, session, time and
        /// speed. Laps are appended, so a second call adds to the laps already held.
        /// </summary>
        public int setData(List<string> stringList, List<List<Object>> dataI)
        {
            
            motorcycle = stringList[0];
            driver = stringList[1];
            notes = stringList[2];


            if (dataI.Count == 0)
            {
                throw new PELVONIXDataException("No Laps in memory.");
            }
            int lapNumber = dataI.Count;
            int fieldNum = dataI[0].Count - 1; //the last data is lapMaxSpeed
            //for each lap
            for (int i = 0; i < lapNumber; i++)
            {
                List<int> dataTemp = new List<int>();
                lap_circuit.Add((String)dataI[i][0]);
                dataTemp.Add(data.Count + 1);
                for (int j = 1; j < fieldNum; j++)
                {
                    dataTemp.Add((int)dataI[i][j]);
                }
                //lastLapTime
                if (i != 0 && (int)dataI[i][1] == (int)dataI[i - 1][1])
                {
                    dataTemp.Add(((int)dataI[i][2] - (int)dataI[i - 1][2]));
                }
                else
                {
                    dataTemp.Add(0);
                }
                dataTemp.Add((int)dataI[i][fieldNum]);
                
                data.Add(dataTemp);
            }
            // Must run before syncronizeStringInteger, which reads the best-lap gap at index 5.
            insertBestLapColumn();
            syncronizeStringInteger();
            return lapNumber;
        }
        public int setData(List<List<Object>> dataI)
        {
            List<string> stringList = new List<string>();
            stringList.Add("Motorcycle");
            stringList.Add("Driver");
            stringList.Add("Notes");
            return setData(stringList, dataI);
        }
        /// <summary>
        /// Session ids act as list indexes. Each new session appends one entry after the
        /// placeholder at 0, so ids must run 1, 2, 3... with each session's laps contiguous.
        /// </summary>
        private void insertBestLapColumn()
        {
            //extract the best lap for each session
            //sessionBestNum contain the number of the best lap
            //the index is the session number because the session id is a unique identifier
            List<int> sessionBestNum = new List<int>();
            sessionBestNum.Add(0);

            int sessionId = 0;
            for (int i = 0; i < data.Count; i++)
            {
                //if we are in a new session
                if (data[i][1] != sessionId || i == 0)
                {
                    sessionId = data[i][1];
                    //add the curent lap as best for the current lap (sessionId)
                    sessionBestNum.Add(i);
                }
                //if the lap is better than the best lap
                if (data[sessionBestNum[sessionId]][2] > data[i][2])
                {
                    // set the curent lap as best for the current lap (sessionId)
                    sessionBestNum[sessionId] = i;
                }
            }
            //at this point we have best lap only for each session

            for (int i = 0; i < data.Count; i++)
            {
                // Laps held from an earlier call get their gap again, over all laps.
                if (data[i].Count > 5) data[i].RemoveAt(5);
                sessionId = data[i][1];
                //if the lap is the best lap then put a 0
                if (i == sessionBestNum[sessionId])
                {
                    data[i].Add(0);
                }
                else
                {
                    // The result is never negative, e.g. 7525 - 7410 = 115 (1.15 s). A lap tying
                    // the best also gets 0 and shows as BEST LAP.
                    int diff = (data[i][2] - data[sessionBestNum[sessionId]][2]);
                    data[i].Add(diff);
                }
            }
        }

        public List<string> getFieldsNames()
        {
            return fieldNames;
        }
        public List<List<int>> getData()
        {
            return data;
        }
        public List<List<string>> getSData()
        {
            return dataS;
        }
        public void printData()
        {
            for (int i = 0; i < fieldNames.Count; i++)
            {
                System.Console.Write(fieldNames[i]);
                System.Console.Write("\t");
            }
            System.Console.Write("\n");
            for (int i = 0; i < data.Count; i++)
            {
                for (int j = 0; j < data[0].Count; j++)
                {
                    System.Console.Write(data[i][j]);
                    System.Console.Write("\t");
                }
                System.Console.Write("\n");
            }
        }
        /// <summary>
        /// Builds one string row per data row, in the same order as fieldNames.
        /// </summary>
        private void syncronizeStringInteger()
        {
            int currSession = 0;
            dataS.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                List<string> row = new List<string>();
                row.Add(data[i][0].ToString());
                row.Add(data[i][1].ToString());
                row.Add(hundredths2min(data[i][2]));
                string operand="";
                // Because currSession starts at 0, the first lap of every session gets no sign.
                if(currSession!=data[i][1])
                {
                    operand="";
                    currSession=data[i][1];
                }
                else if(data[i][3]<0)
                {
                    operand="-";
                }
                else
                {
                    operand="+";
                }
                
                    
                row.Add(operand+hundredths2min(Math.Abs(data[i][3])));
                if (data[i][5] == 0)//is the best lap
                {
                    row.Add("BEST LAP");
                }
                else
                {
                    row.Add(hundredths2min(Math.Abs(data[i][5])));
                }
                // The casts truncate: a raw speed of 100 gives 185 km/h and 115 mph.
                row.Add(((int)(data[i][4]*1.85)).ToString());
                row.Add(((int)(data[i][4] * 1.15)).ToString());
                row.Add(lap_circuit[i]);

                dataS.Add(row);
            }
        }
        /// <summary>
        /// Takes hundredths of a second, e.g. 7525 -&gt; "01 ' 15 \" 25". Zero means no value.
        /// </summary>
        private string hundredths2min(int hundredths)
        {
            //manage zero value
            if (hundredths == 0)
            {
                return "-- -- --";
            }

            int minute = hundredths / 100 / 60;
            int second = (hundredths - minute * 60 * 100) / 100;
            int hundredth = hundredths - minute * 60 * 100 - second * 100;
            string minuteS = minute.ToString();
            string secondS = second.ToString();
            string hundredthS = hundredth.ToString();

            //manage cipher number
            //when number is formatted it is showed nicely
            if (minuteS.Length < 2)
            {
                minuteS = "0" + minuteS;
            }
            if (secondS.Length < 2)
            {
                secondS = "0" + secondS;
            }
            if (hundredthS.Length < 2)
            {
                hundredthS = "0" + hundredthS;
            }

            return minuteS+" ' "+secondS+" \" "+hundredthS;
        }

    }
}
