/*
 * Stores one screenshot entry: an ID, a file name, a title, detail and info texts, and flags for
 * report inclusion and validity.
 */
namespace ParatiePlusModel.Model
{
    public class Screenshot
    {
        public int ID { get; set; }
        public string FileName { get; set; }
        public string Title { get; set; }
        public string DetailText { get; set; }
        public string Info { get; set; }
        public bool InsertInReport { get; set; }
        public bool Valid { get; set; }
    }
}
