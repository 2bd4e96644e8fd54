/*
 * Read and Write both call one abstract ReadWrite, so a subclass describes its format once for
 * both directions.
 */
namespace EasyMDX {
    public abstract class EasyReadableWritable : IEasyReadableWritable {
        public long Read(EasyFileLiterater fl) {
            return ReadWrite(fl);
        }

        public long Write(EasyFileLiterater fl) {
            return ReadWrite(fl);
        }

        public abstract long ReadWrite(EasyFileLiterater fl);
    }
}
