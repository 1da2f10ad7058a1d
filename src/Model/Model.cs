using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections.Generic;
using PELVONIX.GUI;

using FTD2XX_NET;
using FT_STATUS = FTD2XX_NET.FTDI.FT_STATUS;
using FT_DEVICE = FTD2XX_NET.FTDI.FT_DEVICE;

namespace PELVONIX.Model
{
	/* The model 
	 * 
	 * Operations available: get a list of available devices; set the active device;
	 * perform a measure with the set active device; save the measure.
	 * 
	 */
	internal class Model : Subject
	{
		// operational state
		private Device dev;
		private FTDI.FT_DEVICE_INFO_NODE[] devList;
		
		// internal modeling of data
		private DataRecords dr;
		private bool isConnected;
		private bool isData;
		private bool dataSaved;
		private bool sourceChanged;
		private string sourceName="";
		private int devListRetries;
		
		// metodi
		public Model()
		{
		}
		
		/* Detect all compatibile devices connected to USB or RS232-USB
		 * bridges. It returns a list of devices descriptions.
		 */
		public List<string> getDevList(){
			devList = DevicesDetector.getDevicesList();
            List<string> nl = new List<string>();

            // An empty scan is an error rather than an empty list; the retry below relies on at
            // least one entry existing.
            if (devList.Length == 0) throw new PELVONIXConnectionException("Error: Check Device Connection.");

            for (int i = 0; i < devList.Length; i++) {
                nl.Add(devList[i].Description);
            }
            
            // An empty first description is treated as a device not yet ready: wait half a second
            // and scan again, up to ten times; then the list is returned as it is.
            if(string.Compare(nl[0],"")==0 && devListRetries++ < 10){
            	Thread.Sleep(500);
            	return getDevList();
            }
            devListRetries = 0;
            return nl;
		}
		
		/* Detect all compatibile devices connected to USB or RS232-USB
		 * bridges. It returns a list of devices serial numbers devices.
		 */
		public List<string> getDevListSN(){
			devList = DevicesDetector.getDevicesList();
            List<string> nl = new List<string>();
            for (int i = 0; i < devList.Length; i++) {
                nl.Add(devList[i].SerialNumber);
            }
            return nl;
		}
		
		/* Open communications with a specific device that serial number passed
		 * as parameter 
		 */
		public void connectToDevice(string SerialNumber){
			dev = new FT245BM(SerialNumber);
			dev.open(SerialNumber);
			isConnected = true;
		}
		
		/* Gets data from the current set device
		 */
		public void getDataFromDevice(){
			// Data is flagged absent before reading, so if the read throws the model reports no
			// data.
			isData=false;
			dr=null;
			
			dr=new PELVONIX1DataRecords();
			// The records object is passed by reference, so the device may replace it.
			dev.readData(ref dr);
			isData=true;
			
			dataSaved = false;
			// Device data gets a timestamped default name, e.g. 2024_03_05_14_30_00.pelvonix, and
			// starts unsaved.
			this.sourceName = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss")+".pelvonix";
			sourceChanged = true;
			Notify();
		}
		
		public void getDataFromPersistenceSource(string sourceAddr, string type, string version){
			isData=false;
			dr=null;
			
			dr=new PELVONIX1DataRecords();
			
			PersistenceReader pr = new PELVONIX1FileReader();
			pr.readData(sourceAddr, ref dr);
			isData=true;
			// Data loaded from a file counts as saved until it is edited.
			dataSaved = true;
			this.sourceName=sourceAddr;
			this.sourceChanged = true;
			Notify();
		}
		
		public string getSourceName(){
			return sourceName;
		}
		
		/* Gets the collected data, if any. This means only if a device was connected
		 * and it had a data recording session. 
		 */
		public DataRecords getDataRecords(){
			return dr;
		}
		
		/* Discards the eventually collected data
		 */
		public void unsetData(){
			this.dr=null;
			this.sourceName="";
			this.isData=false;
			this.dataSaved=false;
			this.sourceChanged=false;
			Notify();
		}
		
		
		/* Close communications with currently active device
		 */
		public void disconnectDevice(){
			if(dev!=null)
				if(dev.isOpen())
					dev.close();
			// The flag is cleared even when no device was open.
			this.isConnected=false;
			Notify();
		}
		
		/* Save collected data to a disk file
		 * It is stored in the internal format: PELVONIX format
		 */
		public void saveDataToFile(string sourceAddr, string type, string version){
			PersistenceWriter pw = new PELVONIX1FileWriter();
			pw.writeData(sourceAddr, dr);			
			this.dataSaved=true;
			Notify();
		}
		
		/* Modify the internal representation of data, which is used to 
		 * store recordings.
		 */
		public void modifyDataRecords(List<string> stringList){
			// Requires data to be loaded; with no records this call fails.
			dr.setTextualData(stringList);
			dataSaved=false;
			Notify();
		}
		
		/* Returns true if a data collection session is terminated and
		 * data are available, or false otherwise
		 */
		public bool isDataSetted(){
			return this.isData;
		}
		
		/* Returns true if collected data is already saved and not modified since last save
		 */
		public bool isDataSaved(){
			return this.dataSaved;
		}
		
		/* Returns true if a device connection is active
		 */
		public bool isConnectedToDevice(){
			return this.isConnected;
		}
		
		/// <summary>
		/// Reading the flag clears it, so only the first caller after a source change sees true.
		/// </summary>
		public bool isSourceChanged(){
			bool tmp = sourceChanged;
			if(tmp) sourceChanged = false;
			return tmp;
		}
	}	

	internal class PELVONIXDataException : System.ApplicationException
	{
		public PELVONIXDataException():base()
		{
		}
		
	    public PELVONIXDataException(string message) : base(message)
       	{	
    	}	
	}	
	
	/// <summary>
    /// Standard FileReader utility methods
    /// </summary>
    public class FileReaderUtil
    {
        /// <summary>
        /// Private constructor, the class only holds static methods
        /// </summary>
        private FileReaderUtil() { }

        /// <summary>
        /// Convert a file into a set of Strings based on newline occurances
        /// </summary>
        /// <param name="FileName">FileName to process</param>
        /// <returns>String Array</returns>
        public static string[] SplitFileByLine(string FileName)
        {
            System.IO.StreamReader sr = null;
            try
            {
                sr = new System.IO.StreamReader(FileName);

                StringBuilder sb = new StringBuilder();
                char[] read = new char[32768];
                int count;

                while ((count = sr.ReadBlock(read, 0, read.Length)) > 0)
                {
                    sb.Append(read, 0, count);

                    // Every block after the first uses a larger buffer; only the count actually
                    // read is appended.
                    read = new char[100000];
                }

                // Convert all new lines to \n
                sb = sb.Replace("\r\n", "\n");

                return sb.ToString().Split('\n');
            }
            catch (System.Exception ex)
            {
                // Any failure, including a missing file, surfaces as an IOException that keeps the
                // original cause.
                throw new System.IO.IOException("Unable to read " + FileName, ex);
            }
            finally
            {
                // The reader is closed whether or not reading succeeded.
                if (sr != null)
                    sr.Close();
            }

        }

    }

}
