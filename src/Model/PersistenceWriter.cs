/*
 * Base for format writers: subclasses set the type and version strings and save DataRecords to a
 * named target.
 */
namespace PELVONIX.Model
{
    abstract class PersistenceWriter
    {
        protected int productCode;
        protected string sourceType;
        protected string sourceVersion;
        
        public PersistenceWriter(int prodCode)
        {
            this.productCode = prodCode;    
        }

        public abstract void writeData(string sourceAddress, DataRecords dr);
        public abstract string getFileType();
        public abstract string getFileVersion();
    }
}
