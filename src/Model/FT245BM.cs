using System;
using System.IO;
using FTD2XX_NET;

namespace PELVONIX.Model
{

    /// <summary>
    /// Talks to the timing unit. It sends a fixed text command and expects one 1025-byte frame
    /// whose last byte is 'F'.
    /// </summary>
    class FT245BM : Device
    {
        private const string readCommand = "GSV,,,PP,RMC,,P";
        private byte[] readCommandBytes;
        /// <summary>
        /// Each command character is written as one byte, so the byte count equals the string
        /// length.
        /// </summary>
        private int numBytesToWrite = readCommand.Length;
        private uint numBytesWritten = 0;

        private const int numByteToRead = 1024 + 1;
        private uint numByteReaded = 0;
        private byte[] bytesReaded = new byte[1024 + 1];

        private const int timeout = 2000;
        private bool readingErrorFlag, readingSuccessFlag;
        private DateTime readingStartTime;
        private PELVONIXDeviceException readingException;

        private System.Threading.EventWaitHandle waitHandle;

        public FT245BM(string serialNumber)
            : base(serialNumber)
        {
            readCommandBytes = new byte[readCommand.Length];
            for (int i = 0; i < readCommand.Length; i++)
                readCommandBytes[i] = System.BitConverter.GetBytes(readCommand[i])[0];
        }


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
                // The worker has 2000 ms to report. If it does not, it is aborted and a timeout is
                // thrown.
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
            // The record count sits at index 1016 (1025 - 9).
            int coupleCount = bytesReaded[1024 + 1 - 9];
            int word = 0;
            byte[] conv = new byte[2];
            int position = 0;
            int quality = 0;
            // Records are 4 bytes each from offset 50: a 2-byte time word, then position, then
            // quality. Record 2 spans bytes 58..61.
            for (int j = 0; j < coupleCount; j++)
            {
                position = bytesReaded[50 + j * 4 + 2];
                conv[0] = bytesReaded[50 + j * 4];
                conv[1] = bytesReaded[50 + j * 4 + 1];
                // The word is signed 16-bit, so values above 32767 come out negative.
                word = System.BitConverter.ToInt16(conv,0);
                quality = bytesReaded[50 + j * 4 + 3];
                System.Collections.Generic.List<object> couple = new System.Collections.Generic.List<object>();
                string prefix = "";
                for (int k = 0; k < 8; k++)
                {
                    // Byte 800+position holds the start offset of an 8-char label. If byte 805
                    // holds 100, position 5 reads bytes 100..107.
                    prefix += (char)bytesReaded[bytesReaded[800 + position] + k];
                }
                couple.Add(prefix);
                couple.Add(position);
                couple.Add(word);
                couple.Add(quality);
                data.Add(couple);
            }
            // Each inner list holds label, position, time word and quality, in that order.
            dr.setData(data);
            return true;
        }

        private void timeoutControl()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(100);
                if (readingSuccessFlag)
                {
                    // Cleared so the next read starts unset.
                    readingSuccessFlag = false;
                    break;
                }
                DateTime now = DateTime.Now;
                if (Int64.Parse(now.ToString("yyyyMMddHHmmssffff")) - Int64.Parse(readingStartTime.ToString("yyyyMMddHHmmssffff")) >= timeout)
                    break;            
            }
            return;
        }


        /// <summary>
        /// Writes every received byte as a decimal number, one per line. Then it writes one
        /// tab-separated line per record.
        /// </summary>
        private void printToFile(string filename)
        {
            int coupleCount = bytesReaded[1024 + 1 - 9];
            Int32[] word = new Int32[coupleCount];
            byte[] conv = new byte[2];
            Int32[] position = new Int32[coupleCount];
            Int32[] quality = new Int32[coupleCount];
            int j;
            for (j = 0; j < coupleCount; j++)
            {
                conv[0] = bytesReaded[50 + j * 4];
                conv[1] = bytesReaded[50 + j * 4 + 1];
                word[j] = System.BitConverter.ToInt16(conv,0);
                position[j] = bytesReaded[50 + j * 4 + 2];
                quality[j] = bytesReaded[50 + j * 4 + 3];
            }
            Int32[] hund = new Int32[coupleCount];
            Int32[] minut = new Int32[coupleCount];
            Int32[] grad = new Int32[coupleCount];

            for (j = 0; j < coupleCount; j++)
            {
                // The word splits by 6000 and by 100. For example, 12345 gives 2, 3 and 45,
                // written as "2' 3'' 45c". A negative word gives negative parts.
                grad[j] = (word[j]) / 100 / 60;
                minut[j] = (word[j] - grad[j] * 60 * 100) / 100;
                hund[j] = word[j] - grad[j] * 60 * 100 - (minut[j] * 100);
            }
            TextWriter tr = new StreamWriter(filename);
            for (int i = 0; i < numByteReaded; i++)
            {
                tr.Write(bytesReaded[i] + "\n");
            }
            for (int i = 0; i < coupleCount; i++)
            {
                tr.Write((i + 1) + "\t");
                tr.Write(position[i] + "\t");

                tr.Write(grad[i] + "\' " + minut[i] + "\'\' " + hund[i] + "c\t");
                tr.Write((quality[i] * 1.85) + "\t" + (quality[i] * 1.15) + "\t");
                for (int n = 0; n < 8; n++)
                {
                    tr.Write((char)bytesReaded[bytesReaded[800 + position[i]] + n]);
                }
                tr.WriteLine();
            }
            tr.Close();
            return;
        }

        /// <summary>
        /// Sets 8 data bits, 1 stop bit, no parity, RTS/CTS flow and a 5000 ms read timeout. It
        /// stops at the first failing step, so later settings are not applied.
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

            ftStatus = myFtdiDevice.SetFlowControl(FTDI.FT_FLOW_CONTROL.FT_FLOW_RTS_CTS, 0x11, 0x13);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                Console.WriteLine("Failed to set flow control (error " + ftStatus.ToString() + ")");
                Console.ReadKey(); // Wait for a key press
                return;
            }

            ftStatus = myFtdiDevice.SetTimeouts(5000, 0);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                Console.WriteLine("Failed to set timeouts (error " + ftStatus.ToString() + ")");
                Console.ReadKey(); // Wait for a key press
                return;
            }
            return;
        }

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

            // Polls every 300 ms until two polls see the same count. The first poll compares
            // against 0, so if nothing arrived within 300 ms the loop ends at 0 and the read
            // fails.
            do
            {
                System.Threading.Thread.Sleep(300);
                prevBytesAvailable = currBytesAvailable;
                myFtdiDevice.GetRxBytesAvailable(ref currBytesAvailable);
            } while (currBytesAvailable != prevBytesAvailable);
            
            
            // Any byte count other than 1025 is rejected without reading.
            if (currBytesAvailable == numByteToRead)
            {
                ftStatus = myFtdiDevice.Read(bytesReaded, Convert.ToUInt32(numByteToRead), ref numByteReaded);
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
        /// Expects one decimal byte value per line, as printToFile writes first. int.Parse throws
        /// on other text, and the byte cast wraps values above 255.
        /// </summary>
        public bool readDataFromFileStream(string file) {
            string[] lineFromFile = FileReaderUtil.SplitFileByLine(file);
            bytesReaded = new byte[lineFromFile.Length];
            for(int i=0; i< lineFromFile.Length; i++){
                for (int j = 0; j < lineFromFile[i].Length; j++){
                    // Drops everything from the newline onward.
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
