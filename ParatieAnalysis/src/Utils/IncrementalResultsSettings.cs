/*
 * Holds process-wide switches for reporting results as differences between stages, and computes
 * those differences. GetReferenceStageId chooses, for a given stage, the stage to subtract. The
 * Get*Increment methods then subtract that reference stage's values from the current ones: for Z
 * lists paired by index, slab lists paired by index, beam lists matched by Z, and the numeric text
 * fields of an Entry. The static fields must be set before use, and PossibleStages must be
 * non-null whenever IncrementalResults is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;

namespace ParatieAnalysis.Utils
{
    public static class IncrementalResultsSettings
    {
        /// <summary>
        /// When false, GetReferenceStageId returns -1 and reads none of the other fields.
        /// </summary>
        public static bool IncrementalResults = false;
        /// <summary>
        /// When true, the reference is the stage listed just before the given one. When false, the
        /// reference is ReferenceStage, but only if it appears earlier in PossibleStages.
        /// </summary>
        public static bool PreviousStage = true;
        public static Stage ReferenceStage = null;
        /// <summary>
        /// The order of this list decides which stage counts as earlier.
        /// </summary>
        public static List<Stage> PossibleStages = null;

        /// <summary>
        /// Walks PossibleStages until it reaches stageId. Take Ids [10, 20, 30]. With PreviousStage
        /// true, 30 gives 20 and 10 gives -2. With PreviousStage false and ReferenceStage 20, 30
        /// gives 20, while 20 and 10 give -2. If stageId is absent, the whole list is walked, so
        /// previous-stage mode returns the last Id.
        /// </summary>
        public static int GetReferenceStageId(int stageId)
        {
            int result = -1;
            if (IncrementalResults)
            {
                foreach (Stage stage in PossibleStages)
                {
                    if (PreviousStage)
                    {
                        if (stageId == stage.Id) break;
                        result = stage.Id;
                    }
                    else
                    {
                        if (stageId == stage.Id) break;
                        if (ReferenceStage != null && ReferenceStage.Id == stage.Id)
                        {
                            result = ReferenceStage.Id;
                        }
                    }
                }
                // Keeps "incremental but no reference stage" (-2) apart from "incremental mode
                // off" (-1).
                if (result == -1) result = -2;
            }
            return result;
        }

        /// <summary>
        /// Subtracts in place: the objects in list are changed and the same list is returned, so
        /// their original values are lost. Pairing is by index only and Z is not compared. refList
        /// needs at least list.Count items.
        /// </summary>
        public static List<ZValuePair> GetIncrement(List<ZValuePair> list, List<ZValuePair> refList)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Value -= refList[i].Value;
            }

            return list;
        }

        /// <summary>
        /// Unlike GetIncrement, this builds new pairs, so both inputs stay unchanged. X comes from
        /// list, and pairing is by index.
        /// </summary>
        public static List<XValuePair> GetSlabHorizontalIncrement(List<XValuePair> list, List<XValuePair> refList)
        {
            List<XValuePair> result = new List<XValuePair>();
            for (int i = 0; i < list.Count; i++)
            {
                result.Add(new XValuePair(list[i].X, list[i].Value - refList[i].Value));
            }
            return result;
        }

        /// <summary>
        /// Matches points by Z along lists whose Z decreases and where a Z may repeat in one list.
        /// For example, list Z [0, -1, -1, -2] against refList Z [0, -1, -2] gives four increments,
        /// and both points at -1 use the single reference at -1. Z is compared exactly. It throws
        /// whenever the current Zs differ, including at the first items. New pairs are returned.
        /// </summary>
        public static List<ZValuePair> GetBeamIncrement(List<ZValuePair> list, List<ZValuePair> refList)
        {
            List<ZValuePair> result = new List<ZValuePair>();
            int i = 0;
            int j = 0;
            while (true)
            {
                if (list[i].Z == refList[j].Z)
                {
                    result.Add(new ZValuePair(list[i].Z, list[i].Value - refList[j].Value));
                    // Advances the side whose next Z is larger, both if the next Zs are equal.
                    // Once one list is at its end, only the other advances.
                    if(i+1 < list.Count && j+1 < refList.Count)
                    {
                        if (list[i + 1].Z == refList[j + 1].Z)
                        {
                            i++;
                            j++;
                        }
                        else if (list[i + 1].Z > refList[j + 1].Z)
                        {
                            i++;
                        }
                        else if (list[i + 1].Z < refList[j + 1].Z)
                        {
                            j++;
                        }
                    }
                    else if (i+1 < list.Count)
                    {
                        i++;
                    }
                    else if (j+1 < refList.Count)
                    {
                        j++;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    throw new System.Exception("Numero coordinate Z della Beam non previsto");
                }
            }
            return result; 
        }

        /// <summary>
        /// Clones entry. Then, for each of the ten numeric fields that is non-null on entry, it
        /// sets the clone's value to entry minus refEntry, written in en-US format; for example,
        /// Force "12.5" minus "2" gives "10.5". A null or unparsable field on either side reads as
        /// 0. Fields that are null on entry stay as cloned.
        /// </summary>
        public static Entry GetForceIncrement(Entry entry, Entry refEntry)
        {
            var result = CloneUtils.CloneEntry(entry);
            if (entry.Force != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Force);
                    double refValue = Conversion.StringToDouble(refEntry.Force);
                    value = value - refValue;
                    result.Force = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Moment != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Moment);
                    double refValue = Conversion.StringToDouble(refEntry.Moment);
                    value = value - refValue;
                    result.Moment = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Moment_a != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Moment_a);
                    double refValue = Conversion.StringToDouble(refEntry.Moment_a);
                    value = value - refValue;
                    result.Moment_a = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Moment_b != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Moment_b);
                    double refValue = Conversion.StringToDouble(refEntry.Moment_b);
                    value = value - refValue;
                    result.Moment_b = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Shear_a != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Shear_a);
                    double refValue = Conversion.StringToDouble(refEntry.Shear_a);
                    value = value - refValue;
                    result.Shear_a = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Shear_b != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Shear_b);
                    double refValue = Conversion.StringToDouble(refEntry.Shear_b);
                    value = value - refValue;
                    result.Shear_b = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Axial != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Axial);
                    double refValue = Conversion.StringToDouble(refEntry.Axial);
                    value = value - refValue;
                    result.Axial = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Surcharge != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Surcharge);
                    double refValue = Conversion.StringToDouble(refEntry.Surcharge);
                    value = value - refValue;
                    result.Surcharge = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Q1 != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Q1);
                    double refValue = Conversion.StringToDouble(refEntry.Q1);
                    value = value - refValue;
                    result.Q1 = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }
            if (entry.Q2 != null)
            {
                try
                {
                    double value = Conversion.StringToDouble(entry.Q2);
                    double refValue = Conversion.StringToDouble(refEntry.Q2);
                    value = value - refValue;
                    result.Q2 = value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
            }

            return result;
        }
    }
}
