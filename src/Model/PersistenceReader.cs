/*
 * Base for format readers: subclasses set the type and version strings and fill the given
 * DataRecords from a source.
 */
namespace PELVONIX.Model
{
    abstract class PersistenceReader
    {
        protected int productCode;
        protected string sourceType;
        protected string sourceVersion;
        
        public PersistenceReader(int prodCode)
        {
            this.productCode = prodCode;    
        }
        
        public abstract void readData(string sourceAddress, ref DataRecords dr);
        public abstract string getFileType();
        public abstract string getFileVersion();
    }
}
