/*
 * Tieback cross-section: a name, strand area and steel material, grout concrete, a section type, a
 * solid-bar or strand diameter and a bar count. The constructors assign nothing but the Id, so the
 * caller fills in every value. Display flags default on first read and take Show.ShowVisible again
 * after deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class TieBackSection : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public TieBackSection()
        {
        }

        public TieBackSection(int id) : this()
        {
            Id = id;
        }


        // Generali
        public string Name { get; set; }

        //Fune
        public PhysicalArea StrandArea { get; set; }
        public SteelRebarMaterial StrandRebarMaterial { get; set; }

        public ConcreteMaterial GroutConcreteMaterial { get; set; }

        // Sezione
        public TiebackSectionTypeEnum TiebackSectionType { get; set; }

        // Barre
        public RebarDiameter SolidBarDiameter { get; set; } // Diametro barra
        public StrandDiameter StrandBarDiameter { get; set; }
        public int BarNumber { get; set; }

        public MyBool IsVisible
        {
            get
            {
                // The first read stores a true flag, so the getter never returns null.
                if (_isVisible is null)
                {
                    _isVisible = new MyBool(true);
                }
                return _isVisible;
            }
            set => _isVisible = value;
        }

        public bool? ShowVisible
        {
            get
            {
                // An unset value is taken from Show.ShowVisible on first read.
                if (!_showVisible.HasValue)
                {
                    _showVisible = Show.ShowVisible;
                }
                return _showVisible;
            }
            set => _showVisible = value;
        }

        public void OnDeserialization(object sender)
        {
            // Runs after deserialization and overwrites any restored value with Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }
    }

}
