using System;

namespace PELVONIX.Model
{
    /// <summary>
    /// This class rapresent the strategy pattern interface that each device parser
    /// have to implement, for exaple it exposes the readData() method sharet by all
    /// device parser.
    /// </summary>
    abstract class Device
    {
        /**
         * Generic data reader, it have to be implemented for each specific device family
         */
        public abstract bool readData(ref DataRecords dr);

        protected FTD2XX_NET.FTDI myFtdiDevice;

        /// <summary>
        /// Applied on every successful open.
        /// </summary>
        private uint baudRate = 38400;
        protected String serial;
        protected FTD2XX_NET.FTDI.FT_STATUS ftStatus;
        private FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] deviceList;
        private uint numberOfDevice;

        #region Costructor and Distructor
        /**
         * Connect the software with a PELVONIX device.
         */
        public Device( string serialNumber)
        {
            myFtdiDevice = new FTD2XX_NET.FTDI();
            //get the number of connected devices
            myFtdiDevice.GetNumberOfDevices(ref numberOfDevice);
            deviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[numberOfDevice];
            //get the devices
            myFtdiDevice.GetDeviceList(deviceList);

            // Throws PELVONIXConnectionException when the port cannot be opened or configured, so
            // construction fails.
            open(serialNumber);
        }
        /// <summary>
        /// Releases the port if close() was never called before collection.
        /// </summary>
        ~Device()
        {
            //free the serial port
            if (myFtdiDevice.IsOpen)
            {
                close();
            }
        }
        #endregion

        #region device connection fuction
        /**
         * Open the connection with the device and set the PELVONIX to send data to the software
         */
        public void open(String serialNumber) 
        {
            //if it si aready open skip connection
            if (myFtdiDevice.IsOpen)
            {
                // An open port is kept as it is. A different serialNumber is ignored, and neither
                // serial nor baud rate is reapplied.
                return;
            }
            //OpenBySerialNumber return:
            // Device is either Open or in the process of opening
            //OK
            // Device is to be opened by another thread
            //DEVICE_IN_USE     
            ftStatus = myFtdiDevice.OpenBySerialNumber(serialNumber);

            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                throw new PELVONIXConnectionException("Impossibile aprire la connessione con il device "
                    + serialNumber + ".\nErrore: " + ftStatus);
            }

            // The port is already open at this point, so if this step throws, close() or the
            // finalizer must release it.
            ftStatus = myFtdiDevice.SetBaudRate(baudRate);

            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                throw new PELVONIXConnectionException("Impossibile settare il baudrate "
                    + serialNumber + ".\nErrore: " + ftStatus);
            }

            // Set only after both steps succeed. close() uses it in its error message.
            serial = serialNumber;

        }
        /**
         * Close the connection between the software and the PELVONIX
         */
        public void close() 
        {
            // A non-OK status is thrown as PELVONIXConnectionException, not returned.
            ftStatus = myFtdiDevice.Close();

            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {
                throw new PELVONIXConnectionException("Impossibile chiudere la connessione con il device "
                    + serial + ".\nErrore: " + ftStatus);
            }
        }

        /**
         * return a boolean indicating is the device pord is open
         */
        public bool isOpen() 
        {
            return myFtdiDevice.IsOpen;
        }
        #endregion
    }

}
