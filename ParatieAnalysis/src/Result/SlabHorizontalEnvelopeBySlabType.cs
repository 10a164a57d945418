/*
 * Accumulates a signed envelope along X for one slab and result type. UpdateEnvelope merges each
 * list into a sorted per-X store of the largest positive and most negative value, then AdjustList
 * rebuilds the Top and Bottom point lists from it and UpdateMax records the largest magnitude. The
 * first list (or the first after Clear) fixes the X positions; later lists only change values at
 * them. AdjustLeftList and AdjustRightList reshape Bottom and Top for output, and
 * CalculateIntersect is a standalone line helper.
 */
namespace ParatieAnalysis.Result;
using ParatieAnalysis.Utils;

public class SlabHorizontalEnvelopeBySlabType
{

    /// <summary>
    /// Sorted by X so both lists come out in ascending X; UpdateEnvelope only raises ValuePositive
    /// and only lowers ValueNegative.
    /// </summary>
    public SortedDictionary<double, DoubleValue> _dictionaryDoubleValue { get; set; }

    public List<XValuePair> EnvelopeListTop { get; set; }

    /// <summary>
    /// Negative side, written as −|ValueNegative| so every value is zero or below.
    /// </summary>
    public List<XValuePair> EnvelopeListBottom { get; set; }

    /// <summary>
    /// Holds a magnitude, not a signed value, together with the X where it occurs.
    /// </summary>
    public XValuePair EnvelopeMax { get; set; }



    /// <summary>
    /// Lets the next UpdateEnvelope treat its list as a new X grid; EnvelopeMax keeps its value
    /// until UpdateMax runs, and AdjustList throws until the store is rebuilt.
    /// </summary>
    public void Clear()
    {
        this._dictionaryDoubleValue = null;
        this.EnvelopeListTop = null;
        this.EnvelopeListBottom = null;
    }


    public void UpdateEnvelope(List<XValuePair> originalList)
    {

        //Se la lista delle parti da aggiungere non è vuota possiamo proseguire
        if (originalList != null)
        {

            //Se il dizionario attuale è vuoto dobbiamo prendere la lista presa in INPUT e ripristinarla nel dizionario
            if (this._dictionaryDoubleValue == null)
            {
                // Repeated X in the first list are merged: [(0,5),(1,−3),(1,2)] gives X=0 → +5/0
                // and X=1 → +2/−3, a new X starting with 0 on its other side. Zero values count as
                // positive.
                this._dictionaryDoubleValue = new SortedDictionary<double, DoubleValue>();

                for (int i = 0; i < originalList.Count; i++)
                {
                    //Se il valore della mia lista di partenza è maggiore di zero 
                    if (originalList[i].Value >=0)
                    {

                        //Se ho già un valore interno controllo se è maggiore o aggiorno
                        if (this._dictionaryDoubleValue.ContainsKey(originalList[i].X))
                        {
                            if(originalList[i].Value > this._dictionaryDoubleValue[originalList[i].X].ValuePositive)
                            {
                                this._dictionaryDoubleValue[originalList[i].X].ValuePositive = originalList[i].Value;
                            }
                        }
                        else //Altrimenti aggiungo 
                        {
                            this._dictionaryDoubleValue.Add(originalList[i].X, new DoubleValue(originalList[i].Value,0, false));
                        }

                        
                    }
                    else
                    {

                        //Se ho già un valore interno controllo se è maggiore o aggiorno
                        if (this._dictionaryDoubleValue.ContainsKey(originalList[i].X))
                        {
                            if (originalList[i].Value < this._dictionaryDoubleValue[originalList[i].X].ValueNegative)
                            {
                                this._dictionaryDoubleValue[originalList[i].X].ValueNegative = originalList[i].Value;
                            }
                        }
                        else //Altrimenti aggiungo 
                        {
                            this._dictionaryDoubleValue.Add(originalList[i].X, new DoubleValue(0, originalList[i].Value, false));
                        }
                    }
                }
            }
            else//Se il dizionario attuale non è vuoto dobbiamo andare ad aggiornare i soli valori
            {
                // Later lists never add X positions: after the grid {0,1}, a pair (2,7) is dropped
                // while (1,4) raises X=1 to +4. Each pair updates only the side matching its sign.
                for (int i = 0; i < originalList.Count; i++)
                {
                    //Se esiste già il dato nel dizionario possiamo effettivamente controllare
                    if (this._dictionaryDoubleValue.ContainsKey(originalList[i].X))
                    {
                        //Se il valore è maggiore di 0 controllo sul positivo
                        if (originalList[i].Value >= 0 && originalList[i].Value > this._dictionaryDoubleValue[originalList[i].X].ValuePositive)
                        {
                            this._dictionaryDoubleValue[originalList[i].X].ValuePositive = originalList[i].Value;
                            
                        }
                        else if (originalList[i].Value < 0 && originalList[i].Value < this._dictionaryDoubleValue[originalList[i].X].ValueNegative)//Altrimenti controllo sul negativo
                        {
                            this._dictionaryDoubleValue[originalList[i].X].ValueNegative = originalList[i].Value;
                            
                        }
                    }
                }
            }

            // Lists and maximum are recomputed from the whole store after each non-null merge.
            this.AdjustList();

            this.UpdateMax();

        }
    }

    /// <summary>
    /// Needs the store to exist; after Clear or before any merge, reading its Keys throws.
    /// </summary>
    public void AdjustList()
    {
        this.EnvelopeListTop = new List<XValuePair>();
        this.EnvelopeListBottom = new List<XValuePair>();

        // Indexed copy of the sorted keys so counter can reach the neighbours of the current X.
        List<double> keys = this._dictionaryDoubleValue.Keys.ToList();

        //Sistemo la lista del Top
        int counter = 0;
        foreach (double keyXValue in this._dictionaryDoubleValue.Keys)
        {

            // The first X is always kept; a later X is dropped only when its IsBetween flag is set
            // and both neighbouring X have a nonzero value on this side.
            if (counter != 0)
            {
                if (_dictionaryDoubleValue[keyXValue].IsBetween && _dictionaryDoubleValue[keys[counter-1]].ValuePositive!=0 && _dictionaryDoubleValue[keys[counter+1]].ValuePositive!=0)
                {
                    counter++;
                    continue;
                }
                else
                {
                    this.EnvelopeListTop.Add(new XValuePair(keyXValue, _dictionaryDoubleValue[keyXValue].ValuePositive));    
                }
            }
            else
            {
                this.EnvelopeListTop.Add(new XValuePair(keyXValue, _dictionaryDoubleValue[keyXValue].ValuePositive));
            }

            counter++;
        }




        //Sistemo la lista del Bottom

        counter = 0;
        // Same pass on the negative side using ValueNegative, so one X can be kept on one side and
        // dropped on the other.
        foreach (double keyXValue in this._dictionaryDoubleValue.Keys)
        {
            if (counter != 0)
            {
                if (_dictionaryDoubleValue[keyXValue].IsBetween && _dictionaryDoubleValue[keys[counter - 1]].ValueNegative != 0 && _dictionaryDoubleValue[keys[counter + 1]].ValueNegative != 0)
                {
                    counter++;
                    continue;
                }
                else
                {
                    this.EnvelopeListBottom.Add(new XValuePair(keyXValue, -1 * Math.Abs(_dictionaryDoubleValue[keyXValue].ValueNegative)));
                }
            }
            else
            {
                this.EnvelopeListBottom.Add(new XValuePair(keyXValue, -1 * Math.Abs(_dictionaryDoubleValue[keyXValue].ValueNegative)));
            }

            counter++;
        }

    }

    /// <summary>
    /// Reshapes Bottom in place: removes points with negative values, then inserts zero points at
    /// both ends of each gap where |X| rises by more than 0.4. The next AdjustList discards these
    /// changes.
    /// </summary>
    public void AdjustLeftList()
    {
        if (this.EnvelopeListBottom != null && this.EnvelopeListBottom.Count > 0)
        {
            for (int i = 0; i <= this.EnvelopeListBottom.Count - 1; i++)
            {
                if (this.EnvelopeListBottom[i].Value < 0)
                {
                    this.EnvelopeListBottom.RemoveAt(i);
                    // RemoveAt shifts later items left, so stepping back rechecks the item now at
                    // slot i.
                    i--;
                }
            }
        }


        if (this.EnvelopeListBottom != null && this.EnvelopeListBottom.Count > 0)
        {
            for (int i = 0; i <= this.EnvelopeListBottom.Count - 2; i++)
            {
                // E.g. X 0.2 then 1.0: 0.2 − 1.0 = −0.8, so [(0.2,a),(1.0,b)] becomes
                // [(0.2,a),(0.2,0),(1.0,0),(1.0,b)]. A gap where |X| shrinks, as between ascending
                // negative X, is left alone.
                if (Math.Abs(this.EnvelopeListBottom[i].X) - Math.Abs(this.EnvelopeListBottom[i + 1].X) < -0.4)
                {
                    this.EnvelopeListBottom.Insert(i + 1, new XValuePair(this.EnvelopeListBottom[i].X, 0));
                    // The two increments skip both inserted points, so the next comparison starts
                    // at the original right point.
                    i++;
                    this.EnvelopeListBottom.Insert(i + 1, new XValuePair(this.EnvelopeListBottom[i + 1].X, 0));
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Same two steps as AdjustLeftList, applied to Top.
    /// </summary>
    public void AdjustRightList()
    {
        if (this.EnvelopeListTop != null && this.EnvelopeListTop.Count > 0)
        {
            for (int i = 0; i <= this.EnvelopeListTop.Count - 1; i++)
            {
                if (this.EnvelopeListTop[i].Value < 0)
                {
                    this.EnvelopeListTop.RemoveAt(i);
                    i--;
                }
            }
        }


        if (this.EnvelopeListTop != null && this.EnvelopeListTop.Count > 0)
        {
            for (int i = 0; i <= this.EnvelopeListTop.Count - 2; i++)
            {
                if (Math.Abs(this.EnvelopeListTop[i].X) - Math.Abs(this.EnvelopeListTop[i + 1].X) < -0.4)
                {
                    this.EnvelopeListTop.Insert(i + 1, new XValuePair(this.EnvelopeListTop[i].X, 0));
                    i++;
                    this.EnvelopeListTop.Insert(i + 1, new XValuePair(this.EnvelopeListTop[i + 1].X, 0));
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// Strict &gt; keeps the first point of equal magnitude within a list, and &gt;= lets Top win a
    /// tie between lists. E.g. Top max 5 at X=0 and Bottom −7 at X=2 give (2, 7); both lists null
    /// or empty give (0, 0).
    /// </summary>
    public void UpdateMax()
    {
        XValuePair envelopeMaxTop = null;
        XValuePair envelopeMaxBottom = null;


        if (this.EnvelopeListTop != null && this.EnvelopeListTop.Count > 0)
        {
            envelopeMaxTop = new XValuePair(this.EnvelopeListTop[0].X, Math.Abs(this.EnvelopeListTop[0].Value));


            if (this.EnvelopeListTop.Count > 1)
            {
                for (int i = 1; i < this.EnvelopeListTop.Count; i++)
                {
                    if (Math.Abs(this.EnvelopeListTop[i].Value) > envelopeMaxTop.Value)
                    {
                        envelopeMaxTop = new XValuePair(this.EnvelopeListTop[i].X, Math.Abs(this.EnvelopeListTop[i].Value));
                    }
                }
            }
        }

        if (this.EnvelopeListBottom != null && this.EnvelopeListBottom.Count > 0)
        {
            envelopeMaxBottom = new XValuePair(this.EnvelopeListBottom[0].X, Math.Abs(this.EnvelopeListBottom[0].Value));


            if (this.EnvelopeListBottom.Count > 1)
            {
                for (int i = 1; i < this.EnvelopeListBottom.Count; i++)
                {
                    if (Math.Abs(this.EnvelopeListBottom[i].Value) > envelopeMaxBottom.Value)
                    {
                        envelopeMaxBottom = new XValuePair(this.EnvelopeListBottom[i].X, Math.Abs(this.EnvelopeListBottom[i].Value));
                    }
                }
            }
        }



        if (envelopeMaxBottom == null && envelopeMaxTop == null)
        {
            this.EnvelopeMax = new XValuePair(0, 0);
            return;
        }

        if (envelopeMaxTop != null && envelopeMaxBottom == null)
        {
            this.EnvelopeMax = new XValuePair(envelopeMaxTop.X, envelopeMaxTop.Value);
            return;
        }


        if (envelopeMaxTop == null && envelopeMaxBottom != null)
        {
            this.EnvelopeMax = new XValuePair(envelopeMaxBottom.X, envelopeMaxBottom.Value);
            return;
        }

        if (envelopeMaxTop.Value >= envelopeMaxBottom.Value)
        {
            this.EnvelopeMax = new XValuePair(envelopeMaxTop.X, envelopeMaxTop.Value);
            return;
        }

        this.EnvelopeMax = new XValuePair(envelopeMaxBottom.X, envelopeMaxBottom.Value);
    }


    /// <summary>
    /// Returns the y where the line through (x1,y1) and (x2,y2) crosses x = 0, e.g. (1,3),(3,7): (9
    /// − 7)/(3 − 1) = 1, from y = 2x + 1.
    /// </summary>
    public double CalculateIntersect(double x1, double y1, double x2, double y2)
    {
        double y = 0;

        // A horizontal line crosses at y1, and this branch also skips the division when the points
        // coincide; x1 == x2 with different y gives an infinite or NaN double.
        if (y1 == y2)
        {
            y = y1;
        }
        else
        {
            y = (x2 * y1 - x1 * y2) / (x2 - x1);
        }

        return y;
    }
}
