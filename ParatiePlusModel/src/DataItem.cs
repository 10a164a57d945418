/*
 * Holds a title that the constructor sets and that outside code can only read.
 */
namespace ParatiePlusModel.Model
{
    public class DataItem
    {
        public DataItem(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }
}
