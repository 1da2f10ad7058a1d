/*
 * Asks the FTDI D2XX driver which devices are attached. One method returns how many there are; the
 * other uses that count to size an info-node array and fill it. Both turn a non-OK driver status
 * into a PELVONIXConnectionException.
 */
using FTD2XX_NET;

namespace PELVONIX.Model
{
    class DevicesDetector
    {
        public static uint getNumberOfDevicesConnected()
        {
            uint numDevices = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
            FTDI ftdiDevice = new FTDI();
            ftStatus = ftdiDevice.GetNumberOfDevices(ref numDevices);
            if (ftStatus != FTDI.FT_STATUS.FT_OK)
            {
                throw new PELVONIXConnectionException("Error: Check device connection.");
            }
            return numDevices;
        }

        public static FTDI.FT_DEVICE_INFO_NODE[] getDevicesList()
        {
            uint numDevices = 0;
            FTDI.FT_STATUS ftStatus = FTDI.FT_STATUS.FT_OK;
            FTDI ftdiDevice = new FTDI();

            numDevices = getNumberOfDevicesConnected();
            FTDI.FT_DEVICE_INFO_NODE[] infoDev = new FTDI.FT_DEVICE_INFO_NODE[numDevices];
            ftStatus = ftdiDevice.GetDeviceList(infoDev);
            // An empty device list also counts as a connection error, so callers never get a
            // zero-length array.
            if (ftStatus != FTDI.FT_STATUS.FT_OK || numDevices == 0)
            {
                throw new PELVONIXConnectionException("Error: Check device connection."); 
            }
            return infoDev;
        }
    }
}
