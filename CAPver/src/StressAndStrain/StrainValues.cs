namespace CAPver.StressAndStrain
{
    // classe di appoggio per il calcolo di un singolo punto del dominio NM
    public class StrainValues
    {
        public double zCompression { get; set; }

        public double epsCompression { get; set; }

        public double zTension { get; set; }

        public double epsTension { get; set; }

        // nota: 1) max e min non considerano il segno e hanno quindi il significato di "più estremo"
        //       2) all'inizio di ogni nuovo calcolo setto  "..Compression" con il max e setto "..Tension" con il min
        public StrainValues(bool positive = true)
        {
            epsCompression = 0;
            // MaxValue and MinValue act as sentinels so the first real point replaces them;
            // positive swaps which side starts at each extreme. Note double.MinValue is the most
            // negative double, not the smallest positive one.
            zCompression = positive ? double.MaxValue : double.MinValue;

            epsTension = 0;
            zTension = positive ? double.MinValue : double.MaxValue;
        }
    }
}
