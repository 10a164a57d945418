/*
 * Builds, for one wall type, an envelope of a wall result along depth Z from successive lists of
 * Z/value pairs. UpdateEnvelope folds each list into a shared per-Z dictionary that keeps the
 * largest non-negative and the most negative value seen. It then calls AdjustList to rebuild the
 * right list from the positive side and the left list from the negative side's magnitudes, and
 * UpdateMax to pick the largest magnitude overall. The first list fixes the set of Z keys.
 * AdjustLeftList, AdjustRightList and CalculateIntersect are separate helpers that UpdateEnvelope
 * does not call.
 */
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatieAnalysis.Result
{
    public class CwallEnvelopeByWallType
    {
        /// <summary>
        /// Per-Z accumulator shared by UpdateEnvelope and AdjustList, with keys ordered by the
        /// ReverseComparer; null until the first non-null list arrives and again after Clear.
        /// </summary>
        public SortedDictionary<double, DoubleValue> _dictionaryDoubleValue { get; set; } // Z, Value

        /// <summary>
        /// Rebuilt by AdjustList on every update, with one pair per kept Z carrying that Z's
        /// positive peak in the dictionary's key order; a Z with no positive value carries 0.
        /// </summary>
        public List<ZValuePair> EnvelopeListRight { get; set; } = null;
        /// <summary>
        /// Like the right list, but it holds the absolute value of each negative peak, so its
        /// values are not negative.
        /// </summary>
        public List<ZValuePair> EnvelopeListLeft { get; set; } = null;

        /// <summary>
        /// Set only by UpdateMax: the Z and the largest magnitude over both lists, or (0,0) when
        /// neither list has entries.
        /// </summary>
        public ZValuePair EnvelopeMax { get; set; } = null; // Z, Max Value

        /// <summary>
        /// The next UpdateEnvelope then starts a fresh key set; EnvelopeMax is not reset and keeps
        /// its last value until UpdateMax runs again.
        /// </summary>
        public void Clear()
        {
            _dictionaryDoubleValue = null;
            EnvelopeListRight = null;
            EnvelopeListLeft = null;
        }


        /// <summary>
        /// Folds one list into the envelope. Values of 0 or more can only raise the positive peak
        /// at their Z, and negative values can only lower the negative peak. Example: a first list
        /// {Z=0: 5, Z=0: -3} gives Z=0 → (5, -3), and a second list {Z=0: 7, Z=-2: 9} raises Z=0 to
        /// 7 but drops Z=-2. A null list changes nothing and skips the recomputation.
        /// </summary>
        public void UpdateEnvelope(List<ZValuePair> originalList)
        {
            if (originalList != null)
            {
                if (_dictionaryDoubleValue == null)
                {
                    // First list after construction or Clear: every Z it contains becomes a key,
                    // and duplicate Z entries within it merge by the same max/min rule.
                    _dictionaryDoubleValue = new SortedDictionary<double, DoubleValue>(new ReverseComparer<double>());

                    for (int i = 0; i < originalList.Count; i++)
                    {
                        if (originalList[i].Value >= 0)
                        {
                            if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                            {
                                if (originalList[i].Value > _dictionaryDoubleValue[originalList[i].Z].ValuePositive)
                                {
                                    _dictionaryDoubleValue[originalList[i].Z].ValuePositive = originalList[i].Value;
                                }
                            }
                            else
                            {
                                _dictionaryDoubleValue.Add(originalList[i].Z, new DoubleValue(originalList[i].Value, 0, false));
                            }
                        }
                        else
                        {
                            if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                            {
                                if (originalList[i].Value < _dictionaryDoubleValue[originalList[i].Z].ValueNegative)
                                {
                                    _dictionaryDoubleValue[originalList[i].Z].ValueNegative = originalList[i].Value;
                                }
                            }
                            else
                            {
                                _dictionaryDoubleValue.Add(originalList[i].Z, new DoubleValue(0, originalList[i].Value, false));
                            }
                        }
                    }
                }
                else
                {
                    // Later lists: a Z that is not already a key is ignored, so the key set stays
                    // the one from the first list.
                    for (int i = 0; i < originalList.Count; i++)
                    {
                        if (_dictionaryDoubleValue.ContainsKey(originalList[i].Z))
                        {
                            if (originalList[i].Value >= 0)
                            {
                                if (originalList[i].Value > _dictionaryDoubleValue[originalList[i].Z].ValuePositive)
                                {
                                    _dictionaryDoubleValue[originalList[i].Z].ValuePositive = originalList[i].Value;
                                }
                            }
                            else
                            {
                                if (originalList[i].Value < _dictionaryDoubleValue[originalList[i].Z].ValueNegative)
                                {
                                    _dictionaryDoubleValue[originalList[i].Z].ValueNegative = originalList[i].Value;
                                }
                            }

                        }
                    }
                }

                // AdjustList must run before UpdateMax because UpdateMax reads the lists that
                // AdjustList builds.
                AdjustList();
                UpdateMax();
            }
        }



        /// <summary>
        /// Rebuilds both lists by walking the keys in comparer order, using i as the position so
        /// that keys[i-1] and keys[i+1] give the neighbours. The first key is always kept. A later
        /// key flagged IsBetween is dropped from a side when both of its neighbours are non-zero on
        /// that side; otherwise it is kept, even with a value of 0. The dictionary must already
        /// exist, which UpdateEnvelope ensures.
        /// </summary>
        public void AdjustList()
        {

            EnvelopeListRight = new List<ZValuePair>();
            EnvelopeListLeft = new List<ZValuePair>();

            List<double> keys = _dictionaryDoubleValue.Keys.ToList();

            int i = 0;
            foreach (var key in _dictionaryDoubleValue.Keys)
            {
                if (i != 0)
                {
                    if (_dictionaryDoubleValue[key].IsBetween)
                    {
                        if (_dictionaryDoubleValue[keys[i - 1]].ValuePositive != 0 && _dictionaryDoubleValue[keys[i + 1]].ValuePositive != 0)
                        {
                            // i must still advance on a skip so that keys[i] keeps matching the
                            // current key.
                            i++;
                            continue;
                        }
                    }
                    EnvelopeListRight.Add(new ZValuePair(key, _dictionaryDoubleValue[key].ValuePositive));

                }
                else
                {
                    EnvelopeListRight.Add(new ZValuePair(key, _dictionaryDoubleValue[key].ValuePositive));
                }
                i++;
            }

            i = 0;
            foreach (var key in _dictionaryDoubleValue.Keys)
            {
                if (i != 0)
                {
                    if (_dictionaryDoubleValue[key].IsBetween)
                    {
                        if (_dictionaryDoubleValue[keys[i - 1]].ValueNegative != 0 && _dictionaryDoubleValue[keys[i + 1]].ValueNegative != 0)
                        {
                            i++;
                            continue;
                        }
                    }
                    EnvelopeListLeft.Add(new ZValuePair(key, Math.Abs(_dictionaryDoubleValue[key].ValueNegative)));

                }
                else
                {
                    EnvelopeListLeft.Add(new ZValuePair(key, Math.Abs(_dictionaryDoubleValue[key].ValueNegative)));
                }
                i++;
            }
        }


        /// <summary>
        /// Works on the left list in place. The first pass removes negative values, stepping i back
        /// after each RemoveAt so the shifted element is not skipped. The second pass closes depth
        /// gaps: where the next |Z| exceeds the current |Z| by more than 0.4, zero-valued points
        /// are inserted at both Z values. Example: [(1,5),(2,6)] becomes [(1,5),(1,0),(2,0),(2,6)].
        /// </summary>
        public void AdjustLeftList()
        {
            if (EnvelopeListLeft != null)
            {
                if (EnvelopeListLeft.Count > 0)
                {
                    for (int i = 0; i <= EnvelopeListLeft.Count - 1; i++)
                    {
                        if (EnvelopeListLeft[i].Value < 0)
                        {
                            EnvelopeListLeft.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            if (EnvelopeListLeft != null)
            {
                if (EnvelopeListLeft.Count > 0)
                {
                    for (int i = 0; i <= EnvelopeListLeft.Count - 2; i++)
                    {
                        if ((Math.Abs(EnvelopeListLeft[i].Z) - Math.Abs(EnvelopeListLeft[i + 1].Z)) < -0.4)
                        {
                            EnvelopeListLeft.Insert(i + 1, new ZValuePair(EnvelopeListLeft[i].Z, 0));
                            i++;
                            // After the first insert and i++, index i+1 holds the original next
                            // point, whose Z the second zero point takes; the two increments step
                            // past both inserts.
                            EnvelopeListLeft.Insert(i + 1, new ZValuePair(EnvelopeListLeft[i + 1].Z, 0));
                            i++;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Same two passes as AdjustLeftList, on the right list. The gap test compares magnitudes,
        /// so going from Z=-1 to Z=-2 (1 - 2 = -1) inserts zeros, while going from -2 to -1 does
        /// not.
        /// </summary>
        public void AdjustRightList()
        {

            if (EnvelopeListRight != null)
            {
                if (EnvelopeListRight.Count > 0)
                {
                    for (int i = 0; i <= EnvelopeListRight.Count - 1; i++)
                    {
                        if (EnvelopeListRight[i].Value < 0)
                        {
                            EnvelopeListRight.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            if (EnvelopeListRight != null)
            {
                if (EnvelopeListRight.Count > 0)
                {
                    for (int i = 0; i <= EnvelopeListRight.Count - 2; i++)
                    {
                        if ((Math.Abs(EnvelopeListRight[i].Z) - Math.Abs(EnvelopeListRight[i + 1].Z)) < -0.4)
                        {
                            EnvelopeListRight.Insert(i + 1, new ZValuePair(EnvelopeListRight[i].Z, 0));
                            i++;
                            EnvelopeListRight.Insert(i + 1, new ZValuePair(EnvelopeListRight[i + 1].Z, 0));
                            i++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds each list's largest absolute value, where the strict comparison keeps the first
        /// one on ties. It then takes the larger of the two sides, and the right side wins an exact
        /// tie. Example: a right peak of 8 at Z=-3 and a left peak of 8 at Z=-5 give (-3, 8). A
        /// null or empty list is left out.
        /// </summary>
        public void UpdateMax()
        {
            ZValuePair valueMaxRight = null;
            ZValuePair valueMaxLeft = null;

            if (EnvelopeListRight != null)
            {
                if (EnvelopeListRight.Count > 0)
                {
                    valueMaxRight = new ZValuePair(EnvelopeListRight[0].Z, Math.Abs(EnvelopeListRight[0].Value));
                    if (EnvelopeListRight.Count > 1)
                    {
                        for (int i = 1; i < EnvelopeListRight.Count; i++)
                        {

                            if (Math.Abs(EnvelopeListRight[i].Value) > valueMaxRight.Value)
                            {
                                valueMaxRight = new ZValuePair(EnvelopeListRight[i].Z, Math.Abs(EnvelopeListRight[i].Value));
                            }
                        }
                    }

                }
            }
            valueMaxLeft = null;

            if (EnvelopeListLeft != null)
            {
                if (EnvelopeListLeft.Count > 0)
                {
                    valueMaxLeft = new ZValuePair(EnvelopeListLeft[0].Z, Math.Abs(EnvelopeListLeft[0].Value));
                    if (EnvelopeListLeft.Count > 1)
                    {
                        for(int i = 1; i < EnvelopeListLeft.Count; i++)
                        {

                            if (Math.Abs(EnvelopeListLeft[i].Value) > valueMaxLeft.Value)
                            {
                                valueMaxLeft = new ZValuePair(EnvelopeListLeft[i].Z, Math.Abs(EnvelopeListLeft[i].Value));
                            }
                        }
                    }

                }   
            }

            if (valueMaxLeft == null && valueMaxRight == null)
            {
                EnvelopeMax =  new ZValuePair(0, 0);
            }else if (valueMaxRight != null && valueMaxLeft == null)
            {
                EnvelopeMax = new ZValuePair(valueMaxRight.Z, valueMaxRight.Value);
            }
            else if (valueMaxRight == null && valueMaxLeft != null)
            {
                EnvelopeMax = new ZValuePair(valueMaxLeft.Z, valueMaxLeft.Value);
            }
            else
            {
                if (valueMaxRight.Value >= valueMaxLeft.Value)
                {
                    EnvelopeMax = new ZValuePair(valueMaxRight.Z, valueMaxRight.Value);
                }
                else
                {
                    EnvelopeMax = new ZValuePair(valueMaxLeft.Z, valueMaxLeft.Value);
                }
            }
        }

        /// <summary>
        /// Returns the y value at x = 0 of the line through (x1,y1) and (x2,y2). Example: (1,3) and
        /// (3,7) give (3·3 − 1·7)/(3 − 1) = 1. Equal y values return y1 directly; equal x values
        /// with different y divide by zero, which for doubles yields an infinity or NaN rather than
        /// an exception.
        /// </summary>
        public double CalculateIntersect(double x1, double y1, double x2, double y2)
        {
            double intersect = 0;
            if (y1 == y2)
            {
                intersect = y1;
            }
            else
            {
                intersect = ((x2 * y1) - (x1 * y2)) / (x2 - x1);
            }
            return intersect;
        }
    }
}
