/*
 * Holds no data; it only has a public parameterless constructor.
 */
namespace ParatiePlus.TransferObject
{
    public class ParatieJournalTO
    {
        public ParatieJournalTO() { }
    }
}
