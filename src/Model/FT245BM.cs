/*
 * Talks to one FTDI device through the D2XX driver to download lap records into a DataRecords
 * object. readData starts readThread on a separate thread and waits on an auto-reset event for it.
 * readThread resets the device, writes a fixed command and reads exactly 1025 bytes into the
 * shared bytesReaded buffer, reporting back through flags, an exception field and the event.
 * readData then decodes that buffer into per-lap rows, printToFile writes it as a text dump, and
 * readDataFromFileStream refills it from a file with one byte value per line.
 */
using System;
using System.IO;
using FTD2XX_NET;

namespace PELVONIX.Model
{

    class FT245BM : Device
    {
        private const string readCommand = "GSV,,,PP,RMC,,P";
        private byte[] readCommandBytes;
        private int numBytesToWrite = readCommand.Length;
        private uint numBytesWritten = 0;

        /// <summary>
        /// The reply must be exactly 1025 bytes. readThread requires its last byte, index 1024, to
        /// be 'F', and the lap count is read from index 1016.
        /// </summary>
        private const int numByteToRead = 1024 + 1;
        private uint numByteReaded = 0;
        private byte[] bytesReaded = new byte[numByteToRead];

        private const int timeout = 2000;
        /// <summary>
        /// readThread sets these and readData reads them only after the event fires; readThread
        /// clears them at the start of each read.
        /// </summary>
        private bool readingErrorFlag, readingSuccessFlag;
        private DateTime readingStartTime;
        private PELVONIXDeviceException readingException;

        private System.Threading.EventWaitHandle waitHandle;

        public FT245BM(string serialNumber)
            : base(serialNumber)
        {
            // Each command character is stored as the low byte of its UTF-16 code.
            readCommandBytes = new byte[readCommand.Length];
            for (int i = 0; i < readCommand.Length; i++)
                readCommandBytes[i] = System.BitConverter.GetBytes(readCommand[i])[0];
        }


        /// <summary>
        /// Returns true on success and reports every failure by throwing. The background thread
        /// gets 2000 ms. A timeout aborts the thread. A stored device exception is rethrown. An
        /// error flag, or a missing success flag, becomes a PELVONIXTimeoutException. The buffer is
        /// decoded only after all of these checks pass.
        /// </summary>
        public override bool readData(ref DataRecords dr)
        {

            // readThread signals this handle.
            waitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
            System.Threading.ThreadStart starter = new System.Threading.ThreadStart(readThread);
            
            System.Threading.Thread readingControl = new System.Threading.Thread(starter);
            readingControl.Priority = System.Threading.ThreadPriority.Highest;
            try
            {
                readingControl.Start();
                if (!waitHandle.WaitOne(timeout))
                {
                    readingControl.Abort();
                    throw new PELVONIXTimeoutException("Data reading error: timeout elapsed. The device must be connected and turned on.");
                }
                else if (readingException != null)
                {
                    throw readingException;
                }
                else if (readingErrorFlag || !readingSuccessFlag)
                {
                    throw new PELVONIXTimeoutException("Data reading error: data don't available. The device must be connected and turned on.");
                }

            }
            catch (PELVONIXTimeoutException t)
            {
                readingControl.Abort();
                throw t;
            }
            catch (PELVONIXDeviceException e)
            {
                throw e;
            }
            
            System.Collections.Generic.List<System.Collections.Generic.List<object>> data = new System.Collections.Generic.List<System.Collections.Generic.List<object>>();
            // The lap count is one byte, so at most 255 records are decoded. With 3 laps the
            // records fill bytes 50..61.
            int lapCount = bytesReaded[numByteToRead - 9];
            int lapTime = 0;
            byte[] conv = new byte[2];
            int session = 0;
            int maxSpeed = 0;
            // Records are 4 bytes each from offset 50: a 2-byte lap time, then session, then
            // max speed. Record 2 spans bytes 58..61.
            for (int j = 0; j < lapCount; j++)
            {
                session = bytesReaded[50 + j * 4 + 2];
                conv[0] = bytesReaded[50 + j * 4];
                conv[1] = bytesReaded[50 + j * 4 + 1];
                // The lap time is signed 16-bit, so values above 32767 come out negative.
                lapTime = System.BitConverter.ToInt16(conv,0);
                maxSpeed = bytesReaded[50 + j * 4 + 3];
                System.Collections.Generic.List<object> lap = new System.Collections.Generic.List<object>();
                string circuit = "";
                for (int k = 0; k < 8; k++)
                {
                    // Byte 800+session holds the start offset of an 8-char label. If byte 805
                    // holds 100, session 5 reads bytes 100..107.
                    circuit += (char)bytesReaded[bytesReaded[800 + session] + k];
                }
                lap.Add(circuit);
                lap.Add(session);
                lap.Add(lapTime);
                lap.Add(maxSpeed);
                data.Add(lap);
            }
            // Each inner list holds circuit label, session, lap time and max speed, in that order.
            dr.setData(data);
            return true;
        }

        /// <summary>
        /// Polls every 100 ms. It stops either when readingSuccessFlag is set, which it clears
        /// again, or when the elapsed-time test passes.
        /// </summary>
        private void timeoutControl()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(100);
                if (readingSuccessFlag)
                {
                    readingSuccessFlag = false;
                    break;
                }
                DateTime now = DateTime.Now;
                // Both times are turned into 18-digit integers whose last four digits are
                // ten-thousandths of a second. Within one second, a difference of 2000 therefore
                // means 0.2 s.
                if (Int64.Parse(now.ToString("yyyyMMddHHmmssffff")) - Int64.Parse(readingStartTime.ToString("yyyyMMddHHmmssffff")) >= timeout)
                    break;            
            }
            return;
        }


        /// <summary>
        /// Decodes the lap records the same way readData does. It writes every received byte on its
        /// own line, then one tab-separated line per lap with lap number, session, time, max speed
        /// scaled two ways and the 8-character label.
        /// </summary>
        private void printToFile(string filename)
        {
            int lapCount = bytesReaded[numByteToRead - 9];
            Int32[] lapTime = new Int32[lapCount];
            byte[] conv = new byte[2];
            Int32[] session = new Int32[lapCount];
            Int32[] maxSpeed = new Int32[lapCount];
            int j;
            for (j = 0; j < lapCount; j++)
            {
                conv[0] = bytesReaded[50 + j * 4];
                conv[1] = bytesReaded[50 + j * 4 + 1];
                lapTime[j] = System.BitConverter.ToInt16(conv,0);
                session[j] = bytesReaded[50 + j * 4 + 2];
                maxSpeed[j] = bytesReaded[50 + j * 4 + 3];
            }
            Int32[] hundredths = new Int32[lapCount];
            Int32[] seconds = new Int32[lapCount];
            Int32[] minutes = new Int32[lapCount];

            for (j = 0; j < lapCount; j++)
            {
                // The lap time splits by 6000 and by 100. For example, 12345 gives 2, 3 and 45,
                // written as "2' 3'' 45c". A negative lap time gives negative parts.
                minutes[j] = (lapTime[j]) / 100 / 60;
                seconds[j] = (lapTime[j] - minutes[j] * 60 * 100) / 100;
                hundredths[j] = lapTime[j] - minutes[j] * 60 * 100 - (seconds[j] * 100);
            }
            TextWriter tr = new StreamWriter(filename);
            for (int i = 0; i < numByteReaded; i++)
            {
                tr.Write(bytesReaded[i] + "\n");
            }
            for (int i = 0; i < lapCount; i++)
            {
                tr.Write((i + 1) + "\t");
                tr.Write(session[i] + "\t");

                tr.Write(minutes[i] + "\' " + seconds[i] + "\'\' " + hundredths[i] + "c\t");
                // The max speed byte is written twice, once multiplied by 1.85 and once by 1.15.
                // For example, 100 gives 185 and 115.
                tr.Write((maxSpeed[i] * 1.85) + "\t" + (maxSpeed[i] * 1.15) + "\t");
                for (int n = 0; n < 8; n++)
                {
                    tr.Write((char)bytesReaded[bytesReaded[800 + session[i]] + n]);
                }
                tr.WriteLine();
            }
            tr.Close();
            return;
        }

        /// <summary>
        /// Sets 8 data bits, 1 stop bit and no parity, then flow control, then timeouts, on the
        /// inherited myFtdiDevice. If a step fails, it prints the status, waits for a key press and
        /// returns without trying the remaining steps.
        /// </summary>
        private void configure()
        {
            ftStatus = myFtdiDevice.SetDataCharacteristics(FTDI.FT_DATA_BITS.FT_BITS_8,
                            FTDI.FT_STOP_BITS.FT_STOP_BITS_1,
                            FTDI.FT_PARITY.FT_PARITY_NONE);

            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                Console.WriteLine("Failed to set isData characteristics (error " + ftStatus.ToString() + ")");
                Console.ReadKey(); // Wait for a key press
                return;
            }

            // RTS/CTS hardware flow control; 0x11 and 0x13 are passed as the XON and XOFF
            // characters.
            ftStatus = myFtdiDevice.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_RTS_CTS, 0x11, 0x13);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                Console.WriteLine("Failed to set flow control (error " + ftStatus.ToString() + ")");
                Console.ReadKey(); // Wait for a key press
                return;
            }

            // Read timeout of 5000 ms; a write timeout of 0 is passed to the driver.
            ftStatus = myFtdiDevice.SetTimeouts(5000, 0);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                Console.WriteLine("Failed to set timeouts (error " + ftStatus.ToString() + ")");
                Console.ReadKey(); // Wait for a key press
                return;
            }
            return;
        }

        /// <summary>
        /// Runs on the thread started by readData. Every exit path calls waitHandle.Set exactly
        /// once, so readData wakes as soon as an outcome is recorded. A failed command write stores
        /// a PELVONIXDeviceException; any other failure sets readingErrorFlag.
        /// </summary>
        private void readThread()
        {
            readingSuccessFlag = readingErrorFlag = false;
            readingException = null;
            uint prevBytesAvailable = 0, currBytesAvailable = 0;
            myFtdiDevice.ResetDevice();
            ftStatus = myFtdiDevice.Write(readCommandBytes, readCommand.Length, ref numBytesWritten);
            if (ftStatus != FTDI.FT_STATUS.FT_OK || numBytesWritten != numBytesToWrite)
            {
                readingException = new PELVONIXDeviceException("Communication error of " + serial + ".Error: " + ftStatus);
                waitHandle.Set();
                return;
            }

            // Waits until two polls 300 ms apart report the same receive count. For example,
            // counts of 512, 1025, 1025 stop after the third poll. A first poll of 0 stops at
            // once, and the size check below then fails. The count has to settle within readData's
            // 2000 ms wait.
            do
            {
                System.Threading.Thread.Sleep(300);
                prevBytesAvailable = currBytesAvailable;
                myFtdiDevice.GetRxBytesAvailable(ref currBytesAvailable);
            } while (currBytesAvailable != prevBytesAvailable);
            
            
            // Anything other than exactly 1025 waiting bytes is an error; nothing is read in that
            // case.
            if (currBytesAvailable == numByteToRead)
            {
                ftStatus = myFtdiDevice.Read(bytesReaded, numByteToRead, ref numByteReaded);
                if (ftStatus != FTDI.FT_STATUS.FT_OK || numByteReaded != numByteToRead || bytesReaded[numByteToRead - 1] != 'F')
                {
                    readingErrorFlag = true;
                    waitHandle.Set();
                    return;
                }
                else
                {
                    readingSuccessFlag = true;
                    waitHandle.Set();
                    return;
                }
            }
            else
            {
                readingErrorFlag = true;
                waitHandle.Set();
                return;
            }
        }

        /// <summary>
        /// Replaces bytesReaded with one byte per line of the file, so its length becomes the line
        /// count. Each line must hold a decimal integer; int.Parse throws otherwise. This matches
        /// the byte-per-line section that printToFile writes first.
        /// </summary>
        public bool readDataFromFileStream(string file) {
            string[] lineFromFile = FileReaderUtil.SplitFileByLine(file);
            bytesReaded = new byte[lineFromFile.Length];
            for(int i=0; i< lineFromFile.Length; i++){
                for (int j = 0; j < lineFromFile[i].Length; j++){
                    // Cuts the line at the first newline. The shorter string then ends the inner
                    // loop.
                    if(lineFromFile[i][j] == '\n'){
                        lineFromFile[i] = lineFromFile[i].Remove(j);
                    }
                }
                bytesReaded[i]=(byte)int.Parse(lineFromFile[i]);
                
                
            }
            return true;
        }

    }
}
