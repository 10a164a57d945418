using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object For transmission journal file receive at the end of bidding solving
    /// </summary>
    public class AnalysisMessageTO
    {
        /// <summary>
        /// The four per-stage dictionaries start empty, so callers can add entries without null
        /// checks.
        /// </summary>
        public AnalysisMessageTO()
        {
            // Each dictionary is keyed by the same int, so an input, output, journal name and
            // temporary folder with one key belong together.
            InputFileName = new Dictionary<int, string>();
            JournalFileName = new Dictionary<int, string>();
            OutputFileName = new Dictionary<int, string>();
            TemporaryFolderPath = new Dictionary<int, string>();

        }
        /// <summary>
        /// This overload never creates the four dictionaries, so they stay null until assigned;
        /// only the parameterless constructor creates them empty.
        /// </summary>
        public AnalysisMessageTO(AnalysisMessageTypeEnum type)
        {
            this.AnalysisMessageType = type;
        }
        /// <summary>
        /// <br>Name of this message computed</br>
        /// </summary>
        public AnalysisMessageTypeEnum AnalysisMessageType { get; set; }
        /// <summary>
        /// <br> Path that the file is stored</br>
        /// </summary>
        public Dictionary<int, string> TemporaryFolderPath { get; set; }

        /// <summary>
        /// <br> Input File Name</br>
        /// </summary>
        public Dictionary<int, string> InputFileName { get; set; }
        /// <summary>
        /// <br> Output File Name</br>
        /// </summary>
        public Dictionary<int, string> OutputFileName { get; set; }
        /// <summary>
        /// <br> Journal File Name</br>
        /// </summary>
        public Dictionary<int, string> JournalFileName { get; set; }
        /// <summary>
        /// <br>Indica se nel piano di simulazione ci saranno delle caratteristiche grafiche</br>
        /// <br>con del disegno grafico o meno</br>
        /// </summary>
        public bool DesignWillFollow { get; set; }


        /// <summary>
        /// In this field analysed design section is inserted for improving analysis efficiency.
        /// </summary>
        public DesignSection AnalyzedDesignSection { get; set;}


    }

}
