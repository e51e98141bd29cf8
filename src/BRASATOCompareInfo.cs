/*
 * Holds one comparison's outcome: whether the two scripts match, a message, and both scripts.
 */
namespace BRASATO
{
    public class BRASATOCompareInfo
    {
        public bool IsIdentical { get; set; }
        public string Message { get; set; }
        public string Script1 { get; set; }
        public string Script2 { get; set; }
    }
}
