// Stand-in for FTDI's D2XX .NET wrapper (FTD2XX_NET.dll) and for the lap timing unit behind it,
// which these machines do not have. It holds only the members that PELVONIX calls.
// Setting: the environment variable PELVONIX_DEVICE_FRAME names a text file with the unit's
// 1025-byte memory frame, one decimal byte value per line. While that file is there, one unit is
// connected; otherwise none is. A write to the open unit is answered with the whole frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS { FT_OK, FT_DEVICE_NOT_FOUND, FT_DEVICE_NOT_OPENED, FT_IO_ERROR }
        public enum FT_DEVICE { FT_DEVICE_BM }
        public enum FT_DATA_BITS { FT_BITS_8 }
        public enum FT_STOP_BITS { FT_STOP_BITS_1 }
        public enum FT_PARITY { FT_PARITY_NONE }
        public enum FT_FLOW_CONTROL { FT_FLOW_RTS_CTS }

        public class FT_DEVICE_INFO_NODE
        {
            public string Description;
            public string SerialNumber;
        }

        private const string unitDescription = "PELVONIX lap timer";
        private const string unitSerialNumber = "PLV00001";

        private bool isOpen;
        private List<byte> rxBytes = new List<byte>();

        private static string frameFile()
        {
            string file = Environment.GetEnvironmentVariable("PELVONIX_DEVICE_FRAME");
            return file != null && File.Exists(file) ? file : null;
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public FT_STATUS GetNumberOfDevices(ref uint devCount)
        {
            devCount = frameFile() == null ? 0u : 1u;
            return FT_STATUS.FT_OK;
        }

        /// <summary>
        /// Fills as many entries as the list holds and units are connected.
        /// </summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            if (devicelist.Length > 0 && frameFile() != null)
            {
                devicelist[0] = new FT_DEVICE_INFO_NODE();
                devicelist[0].Description = unitDescription;
                devicelist[0].SerialNumber = unitSerialNumber;
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            if (frameFile() == null || serialnumber != unitSerialNumber)
                return FT_STATUS.FT_DEVICE_NOT_FOUND;
            isOpen = true;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            if (!isOpen)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            isOpen = false;
            rxBytes.Clear();
            return FT_STATUS.FT_OK;
        }

        private FT_STATUS openStatus()
        {
            return isOpen ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS SetBaudRate(uint baudRate)
        {
            return openStatus();
        }

        public FT_STATUS SetDataCharacteristics(FT_DATA_BITS dataBits, FT_STOP_BITS stopBits, FT_PARITY parity)
        {
            return openStatus();
        }

        public FT_STATUS SetFlowControl(FT_FLOW_CONTROL flowControl, byte xon, byte xoff)
        {
            return openStatus();
        }

        public FT_STATUS SetTimeouts(uint readTimeout, uint writeTimeout)
        {
            return openStatus();
        }

        /// <summary>
        /// Drops the bytes not yet read.
        /// </summary>
        public FT_STATUS ResetDevice()
        {
            lock (rxBytes)
                rxBytes.Clear();
            return openStatus();
        }

        /// <summary>
        /// The unit answers a command with its memory frame, read from the frame file.
        /// </summary>
        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            numBytesWritten = 0;
            string file = frameFile();
            if (!isOpen || file == null)
                return FT_STATUS.FT_IO_ERROR;
            numBytesWritten = (uint)numBytesToWrite;
            lock (rxBytes)
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.Trim().Length > 0)
                        rxBytes.Add(byte.Parse(line.Trim()));
                }
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint rxQueue)
        {
            lock (rxBytes)
                rxQueue = (uint)rxBytes.Count;
            return openStatus();
        }

        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            lock (rxBytes)
            {
                numBytesRead = (uint)Math.Min(Math.Min(numBytesToRead, dataBuffer.Length), rxBytes.Count);
                rxBytes.CopyTo(0, dataBuffer, 0, (int)numBytesRead);
                rxBytes.RemoveRange(0, (int)numBytesRead);
            }
            return openStatus();
        }
    }
}
