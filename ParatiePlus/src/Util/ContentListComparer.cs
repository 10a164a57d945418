/*
 * Decides whether two snapshots of model data match, using one overload per element type, with no
 * shared state and no required order of calls between methods. List and observable-collection
 * overloads reject differing counts, then search the second collection for a match to each first
 * item; AreEqualByOrder and the steel-strength overload compare by index instead. Stage-keyed
 * dictionary overloads walk the first dictionary, look each stage up in the second, and compare a
 * chosen subset of fields for that stage. Optional numeric fields go through a repeated sequence
 * of wrapper, inner nullable and value checks, so a missing value never matches a present one.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Static helpers deciding whether two collections hold the same content, used to detect real
    /// user edits. Most list overloads share one shape: they return false on differing counts, then
    /// require every item of the first list to find some equal item in the second, regardless of
    /// order.
    /// </summary>
    public class ContentListComparer
    {
        /// <summary>
        /// Model objects are matched by Id alone, ignoring every other property. Equal counts plus
        /// every first Id being found in the second decides the result.
        /// </summary>
        public static bool AreEqualByContents(List<BaseModelObject> firstList, List<BaseModelObject> secondList)
        {
            // Differing counts end the comparison before any item search. Two empty lists return
            // true.
            if (firstList.Count != secondList.Count)
            {
                // Count is read on both arguments without a null check, so a null list on either
                // side throws a NullReferenceException before this return is reached.
                return false;
            }
            // This is a presence test, not a one-to-one pairing. Several first items may all match
            // the same second item, so [a,a,b] against [a,b,b] compares equal. With equal counts
            // of distinct items, it amounts to set equality.
            foreach (var item in firstList)
            {
                // exist is reset for every outer item, so a match found for an earlier item never
                // carries over. Example: Ids [1,2] against [1,3]. Item 1 sets exist, item 2 starts
                // false again, finds nothing, and the method returns false.
                var exist = false;
                // The inner search stops at the first match, making the comparison O(n·m). Large
                // lists make it quadratic.
                foreach (var jtem in secondList)
                {
                    // Only Id is read, so two objects with the same Id but different other
                    // properties compare equal. The == used is whatever the Id type defines.
                    if (item.Id == jtem.Id)
                    {
                        exist = true;
                        // Leaving the inner loop at the first hit means later duplicates in the
                        // second list are never examined, which is why several first items can
                        // share one match.
                        break;
                    }
                }
                if (!exist)
                {
                    // One unmatched first item is enough for false. The remaining first items are
                    // not searched.
                    return false;
                }
            }
            // Reached only when every first item found a match. With two empty lists the loop body
            // never runs, and this returns true.
            return true;
        }
        /// <summary>
        /// Rebars are compared through EqualsByContent, so whatever that method includes defines
        /// equality here.
        /// </summary>
        public static bool AreEqualByContents(List<RebarTO> firstList, List<RebarTO> secondList)
        {
            // Same count guard as the model-object overload. Both arguments must be non-null,
            // because Count is read directly.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                // exist starts false for each rebar, so the only way past the check below is an
                // EqualsByContent hit in the inner loop.
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // EqualsByContent is called on the first-list item, with the second-list item
                    // as its argument. If that method is not symmetric, swapping the two lists can
                    // change the result.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // Any rebar of the first list without a content match ends the whole
                    // comparison with false.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Design-assumption properties follow the rebar overload step for step: a count guard,
        /// then an EqualsByContent search for each first item, with duplicates allowed to share one
        /// match.
        /// </summary>
        public static bool AreEqualByContents(List<DesignAssumptionPropertyTO> firstList, List<DesignAssumptionPropertyTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            // Each first property is looked up across the whole second list, so a reordered list
            // holding the same properties still returns true.
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Matching is left entirely to DesignAssumptionPropertyTO.EqualsByContent.
                    // Which fields count is decided inside that method, not here.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            // True here means equal counts and a content match for each first property, not a
            // one-to-one pairing between the lists.
            return true;
        }
        /// <summary>
        /// Shear reinforcements use the same order-free EqualsByContent search as the other
        /// transfer-object overloads.
        /// </summary>
        public static bool AreEqualByContents(List<ShearReinforcementTO> firstList, List<ShearReinforcementTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // A null entry in the first list would throw on this call. A null entry in the
                    // second list is simply passed on as the argument.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // The first shear reinforcement without a match stops the search and returns
                    // false.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Enum values are compared with ==, so duplicate entries are subject to the presence-test
        /// rule above.
        /// </summary>
        public static bool AreEqualByContents(List<DesignAssumptionPropertyViewModuleEnum> firstList, List<DesignAssumptionPropertyViewModuleEnum> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Enum values compare by their underlying number, so the same members in any
                    // order match. Example: [A,B] against [B,A] gives true, and [A,A] against
                    // [A,B] also gives true, because both A entries find the same A.
                    if (item == jtem)
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A member absent from the second list returns false without checking the
                    // members after it.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Longitudinal reinforcements are compared like rebars and shear reinforcements: through
        /// EqualsByContent, with an order-free search.
        /// </summary>
        public static bool AreEqualByContents(List<LongitudinalReinforcementTO> firstList, List<LongitudinalReinforcementTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // The EqualsByContent result alone decides the match. No Id or reference check
                    // is made first.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A longitudinal reinforcement with no content partner ends the comparison
                    // here.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Points use Equals rather than EqualsByContent. Equality is whatever PointXZ overrides,
        /// or reference identity if it does not.
        /// </summary>
        public static bool AreEqualByContents(List<PointXZ> firstList, List<PointXZ> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            // Each point is searched for across the whole second list, so [p1,p2] and [p2,p1]
            // compare equal here even though the sequences differ.
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Calling Equals on a null first-list point throws, while a null second-list
                    // point is simply passed as the argument.
                    if (item.Equals(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // The first point without an Equals partner returns false. Points after it are
                    // not checked.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// PointGrid lists use the same Equals-based presence search as the PointXZ overload.
        /// </summary>
        public static bool AreEqualByContents(List<PointGrid> firstList, List<PointGrid> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Matching relies on PointGrid.Equals. If that is not overridden, it is
                    // reference identity, and two distinct objects with the same coordinates would
                    // not match.
                    if (item.Equals(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // One grid point without a partner makes the two lists unequal.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// PointZP lists follow the PointXZ overload: a count guard, then an Equals search with
        /// order ignored.
        /// </summary>
        public static bool AreEqualByContents(List<PointZP> firstList, List<PointZP> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // PointZP.Equals decides each match. The first hit ends the inner search.
                    if (item.Equals(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A PointZP with no Equals partner returns false immediately.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// ObservableCollection overloads behave exactly like the List ones. Only the parameter
        /// type differs, so bound UI collections can be passed directly.
        /// </summary>
        public static bool AreEqualByContents(System.Collections.ObjectModel.ObservableCollection<PointZP> firstList, System.Collections.ObjectModel.ObservableCollection<PointZP> secondList)
        {
            // Count on an ObservableCollection is read the same way as on a List, so a null
            // collection throws here as well.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // The element comparison is identical to the List<PointZP> overload, so the
                    // two overloads agree for the same contents.
                    if (item.Equals(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// PointXZ observable collections repeat the List&lt;PointXZ&gt; logic: a count check, then
        /// an Equals presence search.
        /// </summary>
        public static bool AreEqualByContents(System.Collections.ObjectModel.ObservableCollection<PointXZ> firstList, System.Collections.ObjectModel.ObservableCollection<PointXZ> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Equals on the first-collection point decides the match. The first hit stops
                    // the inner loop.
                    if (item.Equals(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Soil layers are compared by content and ignore order. AreEqualByOrder below checks the
        /// order separately.
        /// </summary>
        public static bool AreEqualByContents(System.Collections.ObjectModel.ObservableCollection<SoilLayerTO> firstList, System.Collections.ObjectModel.ObservableCollection<SoilLayerTO> secondList)
        {
            // Soil layers need equal counts before any content search starts.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Only EqualsByContent is consulted here, while AreEqualByOrder reads only Id,
                    // so each of the two methods sees a different aspect of the same collections.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A first-collection layer with no content partner returns false.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Analysis soil layers use the same count guard and order-free EqualsByContent search as
        /// the soil-layer overload.
        /// </summary>
        public static bool AreEqualByContents(System.Collections.ObjectModel.ObservableCollection<AnalysisSoilLayerTO> firstList, System.Collections.ObjectModel.ObservableCollection<AnalysisSoilLayerTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Each first analysis layer must find some second layer that EqualsByContent
                    // accepts. Order and duplicates follow the presence-test rule.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // The first analysis layer without a match ends the comparison with false.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Compares order only: layers at the same index must share an Id, while the layer content
        /// is not examined. Pair this with AreEqualByContents to detect both reordering and edits.
        /// </summary>
        public static bool AreEqualByOrder(System.Collections.ObjectModel.ObservableCollection<SoilLayerTO> firstList, System.Collections.ObjectModel.ObservableCollection<SoilLayerTO> secondList)
        {
            // Layers are compared pairwise by position, so [A,B] against [B,A] fails at index 0
            // even though both collections hold the same Ids.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            // Example: Ids [1,2,3] against [1,3,2]. Index 0 matches, index 1 compares 2 with 3,
            // exist becomes false, and the loop stops.
            var exist = true;
            // Reached only with equal counts, so secondList[i] stays in range.
            for (int i = 0; i <= (firstList.Count - 1); i++)
            {
                // The first Id mismatch ends the loop. exist stays true only if every position
                // matches, including when both collections are empty.
                if (firstList[i].Id != secondList[i].Id)
                {
                    exist = false;
                    break;
                }
            }
            return exist;
        }
        public static bool AreEqualByContents(List<TopLinePartTO> firstList, List<TopLinePartTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            // Each first part must find a second part that passes Equals and also carries the same
            // point sequence. Part order is free, but point order inside a part is not.
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // A top-line part first has to match through its own Equals. Its point list is
                    // then checked index by index against the matched part. The first Equals match
                    // ends the inner search, even if the points then differ, so later candidates
                    // with the same Equals result are never tried.
                    if (item.Equals(jtem))
                    {
                        // exist1 starts as the point-count check, so parts with differing point
                        // counts are already marked unequal before any single point is compared.
                        var exist1 = item.PointTOs.Count == jtem.PointTOs.Count;
                        // ind walks the matched part's point list in step with the foreach over
                        // the first part's points.
                        var ind = 0;
                        foreach (var itemp in item.PointTOs)
                        {
                            // Because !exist1 is tested first, the indexer on jtem.PointTOs is
                            // skipped once the counts differ or a point has already failed. This
                            // keeps ind from reading past the shorter list. Example: 3 points
                            // against 2 means exist1 is false from the start, and the indexer is
                            // never read.
                            if (!exist1 || !itemp.Equals(jtem.PointTOs[ind]))
                            {
                                // Once cleared, exist1 stays false for the rest of the loop. The
                                // loop keeps iterating but no longer indexes into the second part.
                                exist1 = false;
                            }
                            // ind advances for every point, matched or not, so it stays aligned
                            // with the foreach position.
                            ind++;
                        }
                        // exist becomes true only when both point lists have the same length and
                        // every point equals the point at the same index. Point order therefore
                        // matters here, while part order does not.
                        exist = exist1 ? true : false;
                        // The break happens after the first Equals hit even when exist ended up
                        // false. The check below then rejects this part without trying other
                        // candidates.
                        break;
                    }
                }
                if (!exist)
                {
                    // A part that found no Equals match, or whose matched part had different
                    // points, returns false here.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Water-line parts use Equals only. Their point lists are not compared element by element
        /// the way top-line points are.
        /// </summary>
        public static bool AreEqualByContents(List<WaterLinePartTO> firstList, List<WaterLinePartTO> secondList)
        {
            // Water-line parts need equal counts before the Equals search begins.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // A part matches as soon as its Equals accepts any part of the second list.
                    // Nothing else about the part is examined here.
                    if (item.Equals(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A water-line part without an Equals partner makes the lists unequal.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The material, section, soil, tie-back, stratigraphy and design-assumption overloads all
        /// use EqualsByContent, with the same order-free presence matching.
        /// </summary>
        public static bool AreEqualByContents(List<SteelMaterialTO> firstList, List<SteelMaterialTO> secondList)
        {
            // Steel materials start with the usual count guard. A null list throws on Count.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Whether two steel materials match is decided entirely by
                    // SteelMaterialTO.EqualsByContent.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // One unmatched steel material returns false. The rest of the first list is
                    // skipped.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Concrete materials are compared with the same count guard and EqualsByContent presence
        /// search.
        /// </summary>
        public static bool AreEqualByContents(List<ConcreteMaterialTO> firstList, List<ConcreteMaterialTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // ConcreteMaterialTO.EqualsByContent decides each match. Duplicates in the
                    // first list may share one second entry.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Rebar steel materials follow the same count-then-search pattern as the other material
        /// overloads.
        /// </summary>
        public static bool AreEqualByContents(List<SteelRebarMaterialTO> firstList, List<SteelRebarMaterialTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // SteelRebarMaterialTO.EqualsByContent is the only test applied to each pair.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// User materials follow the material pattern: equal counts, then an order-free
        /// EqualsByContent search.
        /// </summary>
        public static bool AreEqualByContents(List<UserMaterialTO> firstList, List<UserMaterialTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // The first user material found equal by content ends the inner search for
                    // that item.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wood materials use the same count guard and content search as the other material types.
        /// </summary>
        public static bool AreEqualByContents(List<WoodMaterialTO> firstList, List<WoodMaterialTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // WoodMaterialTO.EqualsByContent decides a match. Order in either list does
                    // not matter.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Length pairs match only when both Key and Value are equal by content. The pairs are
        /// searched for, so their order in the list does not matter.
        /// </summary>
        public static bool AreEqualByContents(List<KeyValuePair<PhysicalLength, PhysicalLength>> firstList, List<KeyValuePair<PhysicalLength, PhysicalLength>> secondList)
        {
            // Length pairs must have equal counts before any pair is searched.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            // Pairs are walked from the first list, and each must find a second-list pair whose
            // Key and Value both match.
            foreach (KeyValuePair<PhysicalLength, PhysicalLength> item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Both conditions must hold on the same pair. A key match with a different
                    // value does not count, and the search moves on. Example: [(1,2)] against
                    // [(1,3)]. The Key matches, the Value fails, no pair is left, and the result
                    // is false. A null Key or Value in the first pair throws here.
                    if (item.Key.EqualsByContent(jtem.Key) && item.Value.EqualsByContent(jtem.Value))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A first pair with no fully matching second pair returns false.
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Tie-back sections are compared with the count guard and EqualsByContent presence search.
        /// </summary>
        public static bool AreEqualByContents(List<TieBackSectionTO> firstList, List<TieBackSectionTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // TieBackSectionTO.EqualsByContent decides each match. The first hit ends the
                    // inner loop.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Waler sections follow the same section pattern: equal counts, then an order-free content
        /// search.
        /// </summary>
        public static bool AreEqualByContents(List<WalerSectionTO> firstList, List<WalerSectionTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // WalerSectionTO.EqualsByContent alone decides whether two sections match.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Annular ring sections use the shared count guard and EqualsByContent search.
        /// </summary>
        public static bool AreEqualByContents(List<AnnularRingSectionTO> firstList, List<AnnularRingSectionTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Matching for annular ring sections is delegated to
                    // AnnularRingSectionTO.EqualsByContent.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// General sections are compared like the other section types, with order ignored.
        /// </summary>
        public static bool AreEqualByContents(List<GeneralSectionTO> firstList, List<GeneralSectionTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // GeneralSectionTO.EqualsByContent is the sole test for each candidate pair.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Combined wall sections use the count guard, then the presence search by content.
        /// </summary>
        public static bool AreEqualByContents(List<CombinedWallSectionTO> firstList, List<CombinedWallSectionTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // CombinedWallSectionTO.EqualsByContent decides each match. Duplicates may
                    // share one partner.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Soils are compared with the same count-then-search pattern.
        /// </summary>
        public static bool AreEqualByContents(List<SoilTO> firstList, List<SoilTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // SoilTO.EqualsByContent decides whether a first soil has a partner in the
                    // second list.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Tie-backs use the same count guard and EqualsByContent search as tie-back sections.
        /// </summary>
        public static bool AreEqualByContents(List<TieBackTO> firstList, List<TieBackTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // TieBackTO.EqualsByContent decides each match. The first hit ends the inner
                    // search.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Stratigraphies follow the shared list pattern, with order ignored.
        /// </summary>
        public static bool AreEqualByContents(List<StratigraphyTO> firstList, List<StratigraphyTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // StratigraphyTO.EqualsByContent alone decides whether two stratigraphies
                    // match.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Design assumptions close the run of EqualsByContent list overloads with the same count
        /// guard and search.
        /// </summary>
        public static bool AreEqualByContents(List<DesignAssumptionTO> firstList, List<DesignAssumptionTO> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // DesignAssumptionTO.EqualsByContent decides each match. Which nested
                    // properties it covers is settled there.
                    if (item.EqualsByContent(jtem))
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// This dictionary overload, unlike the stage ones, checks null and Count first. Both
        /// arguments null passes the first two checks but then fails on Count, because
        /// firstDictionary is null.
        /// </summary>
        public static bool AreEqualByContents(IDictionary<PhysicalLength, PhysicalPressure> firstDictionary, IDictionary<PhysicalLength, PhysicalPressure> secondDictionary)
        {
            // Exactly one null side means the contents differ. This check runs before Count is
            // read.
            if (firstDictionary != null && secondDictionary == null)
            {
                return false;
            }
            // Mirror of the check above, with the null on the first side.
            if (firstDictionary == null && secondDictionary != null)
            {
                return false;
            }
            // With equal counts and every key of the first present in the second, the key sets are
            // identical, because dictionary keys are unique.
            if (firstDictionary.Count != secondDictionary.Count)
            {
                return false;
            }
            // Example: {0:p1, 5:p2} against {0:p1, 5:p3}. Key 0 passes, key 5 exists, but
            // EqualsByContent on p2 and p3 fails, so the result is false.
            foreach (var item in firstDictionary)
            {
                // Key lookup uses the dictionary's own comparer for PhysicalLength. Values are
                // compared with EqualsByContent.
                if (!secondDictionary.ContainsKey(item.Key) || !item.Value.EqualsByContent(secondDictionary[item.Key]))
                {
                    // A null value in the first dictionary throws on EqualsByContent here. A
                    // missing key is caught first by ContainsKey.
                    return false;
                }
            }
            // Reached only with equal counts and every first entry matched by key and by value
            // content.
            return true;
        }
        /// <summary>
        /// Only Active is compared for fixed supports. Any other stage-dependent field of this type
        /// does not affect equality.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, FixedSupportStageDependentData> firstList, Dictionary<Stage, FixedSupportStageDependentData> secondList)
        {
            // Stage dictionaries are walked from the first argument only, with no Count check.
            // Every stage in the first must exist in the second with the same Active flag. A stage
            // that exists only in the second dictionary is never visited, so swapping the
            // arguments can change the result.
            foreach (var item in firstList)
            {
                // Any stage of the first dictionary absent from the second returns false
                // immediately. Count is never compared.
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                // ContainsKey has just succeeded, so this indexer finds the entry and does not
                // throw KeyNotFoundException.
                var jtemD = secondList[item.Key];
                // Active is the only stage field read for fixed supports. A null stage data value
                // on either side throws on this read.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            // This also returns true when the first dictionary is empty, whatever the second
            // dictionary holds.
            return true;
        }
        /// <summary>
        /// Slip restraints use the same stage walk as fixed supports: the stage must exist in the
        /// second dictionary, and Active must match.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, SlipRestraintStageDependentData> firstList, Dictionary<Stage, SlipRestraintStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each slip-restraint stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Prescribed conditions are compared only on stage presence and Active.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, PrescribedConditionStageDependentData> firstList, Dictionary<Stage, PrescribedConditionStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // For prescribed conditions, a differing Active flag on any shared stage returns
                // false.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Rakers repeat the Active-only stage comparison.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, RakerStageDependentData> firstList, Dictionary<Stage, RakerStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Only Active is read from the raker stage data. Other fields do not affect the
                // result.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Slab stage data is compared on Active, then LiveLoad, InelasticStrain, X1, X2, Q1 and
        /// Q2, in that order. The first difference returns false.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, SlabStageDependentData> firstList, Dictionary<Stage, SlabStageDependentData> secondList)
        {
            // Each stage of the first dictionary must be present in the second and pass the Active
            // check plus six optional-field checks.
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active is tested before any optional field, so an Active mismatch returns false
                // without reading LiveLoad.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }

                // Each wrapped field is checked in three blocks. The first two catch one wrapper
                // being null while the other is not. The next two catch one inner nullable having
                // a value while the other has none. Only when both inner values are present are
                // they compared with !=. Two wrappers whose inner values are both empty therefore
                // count as equal.
                if (itemD.LiveLoad != null && jtemD.LiveLoad == null)
                {
                    // Example: the first LiveLoad wrapper exists and the second is null. This
                    // returns false, whatever the inner value is.
                    return false;
                }

                if (itemD.LiveLoad == null && jtemD.LiveLoad != null)
                {
                    return false;
                }

                // This block and the next together reject a HasValue mismatch in either direction.
                // The value comparison further down relies on both HasValue checks having passed.
                if (itemD.LiveLoad != null && jtemD.LiveLoad != null)
                {
                    // The first inner value is present, so the second must be present too.
                    // Otherwise a present value would be compared against none.
                    if (itemD.LiveLoad.Value.HasValue)
                    {
                        if (!jtemD.LiveLoad.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                // The first inner value is empty, so the second must be empty as well.
                if (itemD.LiveLoad != null && jtemD.LiveLoad != null)
                {
                    if (!itemD.LiveLoad.Value.HasValue)
                    {
                        if (jtemD.LiveLoad.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                // Reached only when both wrappers exist and both inner values are present, so
                // .Value.Value cannot throw here.
                if (itemD.LiveLoad != null && jtemD.LiveLoad != null)
                {
                    // Both HasValue checks above have passed, so this nesting only reaches the !=
                    // when both sides hold a value.
                    if (itemD.LiveLoad.Value.HasValue)
                    {
                        if (jtemD.LiveLoad.Value.HasValue)
                        {
                            if (itemD.LiveLoad.Value.Value != jtemD.LiveLoad.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }

                // InelasticStrain uses the same six-step sequence as LiveLoad and is reached only
                // after LiveLoad has fully matched.
                if (itemD.InelasticStrain != null && jtemD.InelasticStrain == null)
                {
                    return false;
                }

                if (itemD.InelasticStrain == null && jtemD.InelasticStrain != null)
                {
                    return false;
                }

                if (itemD.InelasticStrain != null && jtemD.InelasticStrain != null)
                {
                    if (itemD.InelasticStrain.Value.HasValue)
                    {
                        if (!jtemD.InelasticStrain.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.InelasticStrain != null && jtemD.InelasticStrain != null)
                {
                    if (!itemD.InelasticStrain.Value.HasValue)
                    {
                        if (jtemD.InelasticStrain.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.InelasticStrain != null && jtemD.InelasticStrain != null)
                {
                    if (itemD.InelasticStrain.Value.HasValue)
                    {
                        if (jtemD.InelasticStrain.Value.HasValue)
                        {
                            if (itemD.InelasticStrain.Value.Value != jtemD.InelasticStrain.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }

                // X1 repeats the wrapper, HasValue and value sequence. Two X1 wrappers that are
                // both empty inside count as equal.
                if (itemD.X1 != null && jtemD.X1 == null)
                {
                    return false;
                }

                if (itemD.X1 == null && jtemD.X1 != null)
                {
                    return false;
                }

                if (itemD.X1 != null && jtemD.X1 != null)
                {
                    if (itemD.X1.Value.HasValue)
                    {
                        if (!jtemD.X1.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.X1 != null && jtemD.X1 != null)
                {
                    if (!itemD.X1.Value.HasValue)
                    {
                        if (jtemD.X1.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.X1 != null && jtemD.X1 != null)
                {
                    if (itemD.X1.Value.HasValue)
                    {
                        if (jtemD.X1.Value.HasValue)
                        {
                            if (itemD.X1.Value.Value != jtemD.X1.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }

                // X2 is checked the same way as X1, after X1 has matched.
                if (itemD.X2 != null && jtemD.X2 == null)
                {
                    return false;
                }

                if (itemD.X2 == null && jtemD.X2 != null)
                {
                    return false;
                }

                if (itemD.X2 != null && jtemD.X2 != null)
                {
                    if (itemD.X2.Value.HasValue)
                    {
                        if (!jtemD.X2.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.X2 != null && jtemD.X2 != null)
                {
                    if (!itemD.X2.Value.HasValue)
                    {
                        if (jtemD.X2.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.X2 != null && jtemD.X2 != null)
                {
                    if (itemD.X2.Value.HasValue)
                    {
                        if (jtemD.X2.Value.HasValue)
                        {
                            if (itemD.X2.Value.Value != jtemD.X2.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }

                // Q1 follows the same null, HasValue and value pattern. Example: inner values 3
                // and 4 pass both HasValue checks, then differ at !=, and the method returns
                // false.
                if (itemD.Q1 != null && jtemD.Q1 == null)
                {
                    return false;
                }

                if (itemD.Q1 == null && jtemD.Q1 != null)
                {
                    return false;
                }

                if (itemD.Q1 != null && jtemD.Q1 != null)
                {
                    if (itemD.Q1.Value.HasValue)
                    {
                        if (!jtemD.Q1.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.Q1 != null && jtemD.Q1 != null)
                {
                    if (!itemD.Q1.Value.HasValue)
                    {
                        if (jtemD.Q1.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.Q1 != null && jtemD.Q1 != null)
                {
                    if (itemD.Q1.Value.HasValue)
                    {
                        if (jtemD.Q1.Value.HasValue)
                        {
                            if (itemD.Q1.Value.Value != jtemD.Q1.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }

                // Q2 is the last slab field checked for a stage. A mismatch here still returns
                // false immediately.
                if (itemD.Q2 != null && jtemD.Q2 == null)
                {
                    return false;
                }

                if (itemD.Q2 == null && jtemD.Q2 != null)
                {
                    return false;
                }

                if (itemD.Q2 != null && jtemD.Q2 != null)
                {
                    if (itemD.Q2.Value.HasValue)
                    {
                        if (!jtemD.Q2.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.Q2 != null && jtemD.Q2 != null)
                {
                    if (!itemD.Q2.Value.HasValue)
                    {
                        if (jtemD.Q2.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.Q2 != null && jtemD.Q2 != null)
                {
                    if (itemD.Q2.Value.HasValue)
                    {
                        if (jtemD.Q2.Value.HasValue)
                        {
                            if (itemD.Q2.Value.Value != jtemD.Q2.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // True only if every first-dictionary stage passed Active and all six optional fields.
            // Stages found only in the second dictionary are not checked.
            return true;
        }
        /// <summary>
        /// Spring stage data compares only Active. The same applies to annular ring, surface line
        /// load, footing, building, geogrid, geopile, waler, wall and combined wall element data.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, SpringStageDependentData> firstList, Dictionary<Stage, SpringStageDependentData> secondList)
        {
            // Spring stages are compared on presence and Active only.
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each spring stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Annular ring stage data uses the same Active-only walk over the first dictionary.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, AnnularRingStageDependentData> firstList, Dictionary<Stage, AnnularRingStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // A differing Active flag on any annular ring stage returns false.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Strut stages check presence, then Active, then InelasticStrain.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, StrutStageDependentData> firstList, Dictionary<Stage, StrutStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active is tested before InelasticStrain, so a stage with differing Active never
                // reaches the strain checks.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }

                // Strut stage data adds InelasticStrain to the Active check, using the same null /
                // HasValue / value sequence as the slab comparer.
                if (itemD.InelasticStrain != null && jtemD.InelasticStrain == null)
                {
                    return false;
                }

                if (itemD.InelasticStrain == null && jtemD.InelasticStrain != null)
                {
                    return false;
                }

                if (itemD.InelasticStrain != null && jtemD.InelasticStrain != null)
                {
                    if (itemD.InelasticStrain.Value.HasValue)
                    {
                        if (!jtemD.InelasticStrain.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.InelasticStrain != null && jtemD.InelasticStrain != null)
                {
                    if (!itemD.InelasticStrain.Value.HasValue)
                    {
                        if (jtemD.InelasticStrain.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                // Only values present on both sides reach !=. Two wrappers with empty inner values
                // leave the stage equal.
                if (itemD.InelasticStrain != null && jtemD.InelasticStrain != null)
                {
                    if (itemD.InelasticStrain.Value.HasValue)
                    {
                        if (jtemD.InelasticStrain.Value.HasValue)
                        {
                            if (itemD.InelasticStrain.Value.Value != jtemD.InelasticStrain.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // True when every first-dictionary strut stage matched on Active and InelasticStrain.
            return true;
        }
        /// <summary>
        /// Surface line loads are compared only on stage presence and Active.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, SurfaceLineLoadStageDependentData> firstList, Dictionary<Stage, SurfaceLineLoadStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each surface line load stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Surface surcharge stages check presence, Active, then the wrapped Multiplier.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, SurfaceSurchargeStageDependentData> firstList, Dictionary<Stage, SurfaceSurchargeStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // The Active check comes first, so Multiplier is only examined for stages that
                // agree on Active.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }

                // Surface surcharge Multiplier is a wrapped nullable, unlike the wall surcharge
                // Multiplier, which is compared directly with !=.
                if (itemD.Multiplier != null && jtemD.Multiplier == null)
                {
                    return false;
                }

                if (itemD.Multiplier == null && jtemD.Multiplier != null)
                {
                    return false;
                }

                if (itemD.Multiplier != null && jtemD.Multiplier != null)
                {
                    if (itemD.Multiplier.Value.HasValue)
                    {
                        if (!jtemD.Multiplier.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.Multiplier != null && jtemD.Multiplier != null)
                {
                    if (!itemD.Multiplier.Value.HasValue)
                    {
                        if (jtemD.Multiplier.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.Multiplier != null && jtemD.Multiplier != null)
                {
                    if (itemD.Multiplier.Value.HasValue)
                    {
                        if (jtemD.Multiplier.Value.HasValue)
                        {
                            // Example: inner multipliers 1 and 2 pass both HasValue checks and
                            // differ here, so the method returns false.
                            if (itemD.Multiplier.Value.Value != jtemD.Multiplier.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // True once every first-dictionary surcharge stage matched on Active and Multiplier.
            return true;
        }
        /// <summary>
        /// Footing stage data is compared only on presence and Active.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, Footing3DStageDependentData> firstList, Dictionary<Stage, Footing3DStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each footing stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Building stage data uses the same Active-only comparison.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, Building3DStageDependentData> firstList, Dictionary<Stage, Building3DStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // A building stage with a differing Active flag makes the dictionaries unequal.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Tie-back stages check presence, Active, then NewPinit.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, TieBackStageDependentData> firstList, Dictionary<Stage, TieBackStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active is compared before NewPinit, so a differing Active returns false without
                // reading NewPinit.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }

                // NewPinit is the only tie-back stage field compared besides Active, and it uses
                // the null / HasValue / value sequence.
                if (itemD.NewPinit != null && jtemD.NewPinit == null)
                {
                    return false;
                }

                if (itemD.NewPinit == null && jtemD.NewPinit != null)
                {
                    return false;
                }

                if (itemD.NewPinit != null && jtemD.NewPinit != null)
                {
                    if (itemD.NewPinit.Value.HasValue)
                    {
                        if (!jtemD.NewPinit.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.NewPinit != null && jtemD.NewPinit != null)
                {
                    if (!itemD.NewPinit.Value.HasValue)
                    {
                        if (jtemD.NewPinit.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.NewPinit != null && jtemD.NewPinit != null)
                {
                    if (itemD.NewPinit.Value.HasValue)
                    {
                        if (jtemD.NewPinit.Value.HasValue)
                        {
                            // Reached only when both NewPinit values are present. Example: 10
                            // against 12 differs here and returns false.
                            if (itemD.NewPinit.Value.Value != jtemD.NewPinit.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // True when every first-dictionary tie-back stage matched on Active and NewPinit.
            return true;
        }
        /// <summary>
        /// Geogrid stages are compared on presence and Active only.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, GeogridStageDependentData> firstList, Dictionary<Stage, GeogridStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each geogrid stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Geopile stage data follows the same Active-only walk.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, GeopileStageDependentData> firstList, Dictionary<Stage, GeopileStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // A geopile stage with a different Active flag returns false.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Waler stage data is compared only on presence and Active.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, WalerStageDependentData> firstList, Dictionary<Stage, WalerStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each waler stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wall stage data uses the Active-only comparison.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, WallStageDependentData> firstList, Dictionary<Stage, WallStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // A wall stage with a differing Active flag makes the dictionaries unequal.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wall element stages check presence and Active, then StiffnessFactor when both sides have
        /// one.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, WallElementStageDependentData> firstList, Dictionary<Stage, WallElementStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active is compared first. StiffnessFactor is only examined when Active matches.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }

                // StiffnessFactor is compared only when both sides hold one. If either side is
                // null, the field is not compared at all, and the entry still counts as equal when
                // Active matches.
                if (itemD.StiffnessFactor != null && jtemD.StiffnessFactor != null)
                {
                    // When both factors exist, they must be equal by content. For example, a null
                    // factor on one side against a set factor on the other still passes.
                    if (!itemD.StiffnessFactor.EqualsByContent(jtemD.StiffnessFactor))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Combined wall element stage data is compared on presence and Active only.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, CombinedWallElementStageDependentData> firstList, Dictionary<Stage, CombinedWallElementStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Active alone decides equality for each combined wall element stage.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wall line load stages check presence, Active, then Multiplier.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, WallLineLoadStageDependentData> firstList, Dictionary<Stage, WallLineLoadStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // A differing Active flag returns false before Multiplier is compared.
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
                // Multiplier is compared with != directly, with no null split. The result
                // therefore depends on how the Multiplier type defines its inequality operator.
                if (itemD.Multiplier != jtemD.Multiplier)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Wall surcharge checks Multiplier with != after Active, the same way wall line load does.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, WallSurchargeStageDependentData> firstList, Dictionary<Stage, WallSurchargeStageDependentData> secondList)
        {
            // Each first-dictionary stage must exist in the second, then match on Active and
            // Multiplier.
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                if (itemD.Active != jtemD.Active)
                {
                    return false;
                }
                // Multiplier is compared directly with !=, as in the wall line load overload, with
                // no null or HasValue split.
                if (itemD.Multiplier != jtemD.Multiplier)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Material stage data is walked from the first dictionary like the other stage overloads.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, MaterialStageDependentData> firstList, Dictionary<Stage, MaterialStageDependentData> secondList)
        {
            foreach (var item in firstList)
            {
                // A stage missing from the second dictionary returns false before Description is
                // read.
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];
                // Material stage data is compared on Description and Elastic only. Unlike the
                // other stage comparers, Active is never read here, so an Active-only change
                // counts as equal.
                if (itemD.Description != jtemD.Description)
                {
                    return false;
                }
                // Elastic follows the same three-level pattern as the other stage fields: wrapper
                // null versus non-null, then HasValue on the inner nullable, then the inner values
                // themselves.
                if (itemD.Elastic != null && jtemD.Elastic == null)
                {
                    return false;
                }

                if (itemD.Elastic == null && jtemD.Elastic != null)
                {
                    return false;
                }

                if (itemD.Elastic != null && jtemD.Elastic != null)
                {
                    if (itemD.Elastic.Value.HasValue)
                    {
                        if (!jtemD.Elastic.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }
                if (itemD.Elastic != null && jtemD.Elastic != null)
                {
                    if (!itemD.Elastic.Value.HasValue)
                    {
                        if (jtemD.Elastic.Value.HasValue)
                        {
                            return false;
                        }
                    }
                }

                if (itemD.Elastic != null && jtemD.Elastic != null)
                {
                    if (itemD.Elastic.Value.HasValue)
                    {
                        if (jtemD.Elastic.Value.HasValue)
                        {
                            // Reached only when both Elastic inner values are present. Differing
                            // values return false.
                            if (itemD.Elastic.Value.Value != jtemD.Elastic.Value.Value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // True when every first-dictionary stage matched on Description and Elastic. Stages
            // present only in the second dictionary are not visited.
            return true;
        }
        public static bool AreEqualByContents(List<SteelStrengthByThickness> firstList, List<SteelStrengthByThickness> secondList)
        {
            // Equal row counts are required first, which also keeps secondList[i] within range in
            // the loop below.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }

            // Thickness/strength rows are compared by position, not by search. [t1,t2] and [t2,t1]
            // are unequal, so the row order is part of the content.
            for (int i = 0; i < firstList.Count; i++)
            {
                // Thickness and Strength are each compared through EqualsByContent. An early
                // return on the first mismatching row skips the rest.
                if (!firstList[i].Thickness.EqualsByContent(secondList[i].Thickness)) { return false; }
                // Strength is compared only after Thickness matched on the same row. Example:
                // equal thickness but strength 235 against 275 returns false at this row.
                if (!firstList[i].Strength.EqualsByContent(secondList[i].Strength)) { return false; }
            }

            // Reached with two empty lists or when every row matched by index.
            return true;
        }
        /// <summary>
        /// Slope stage data has no Active check. Equality is decided only by the eight slope-angle
        /// entries: Ka and Kp, each for left and right wall, each uphill and downhill.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, SlopeStageDependentData> firstList, Dictionary<Stage, SlopeStageDependentData> secondList)
        {
            // Each first-dictionary stage must exist in the second, then all eight slope-angle
            // entries must match.
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];

                // A null entry on one side against a set entry on the other returns false,
                // whichever side is null.
                if (itemD.SlopeAngleForKaDataLeftWallUphill == null && jtemD.SlopeAngleForKaDataLeftWallUphill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataLeftWallUphill != null && jtemD.SlopeAngleForKaDataLeftWallUphill == null)
                {
                    return false;
                }

                // Within one slope-angle entry, Modified must match first. BetaAngle is then
                // compared with the null pattern, and its Value only when both sides are non-null.
                if (itemD.SlopeAngleForKaDataLeftWallUphill != null && jtemD.SlopeAngleForKaDataLeftWallUphill != null)
                {
                    if (itemD.SlopeAngleForKaDataLeftWallUphill.Modified != jtemD.SlopeAngleForKaDataLeftWallUphill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle == null && jtemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle != null && jtemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle != null && jtemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle != null)
                    {
                        // BetaAngle.Value is compared with != only after both BetaAngle wrappers
                        // are known to be non-null.
                        if (itemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value != jtemD.SlopeAngleForKaDataLeftWallUphill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Ka left-wall downhill entry is checked next, with the same null, Modified
                // and BetaAngle sequence.
                if (itemD.SlopeAngleForKaDataLeftWallDownhill == null && jtemD.SlopeAngleForKaDataLeftWallDownhill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataLeftWallDownhill != null && jtemD.SlopeAngleForKaDataLeftWallDownhill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataLeftWallDownhill != null && jtemD.SlopeAngleForKaDataLeftWallDownhill != null)
                {
                    if (itemD.SlopeAngleForKaDataLeftWallDownhill.Modified != jtemD.SlopeAngleForKaDataLeftWallDownhill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle == null && jtemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value != jtemD.SlopeAngleForKaDataLeftWallDownhill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Ka right-wall uphill entry repeats the sequence. Two null entries count as
                // equal and skip ahead.
                if (itemD.SlopeAngleForKaDataRightWallUphill == null && jtemD.SlopeAngleForKaDataRightWallUphill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataRightWallUphill != null && jtemD.SlopeAngleForKaDataRightWallUphill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataRightWallUphill != null && jtemD.SlopeAngleForKaDataRightWallUphill != null)
                {
                    if (itemD.SlopeAngleForKaDataRightWallUphill.Modified != jtemD.SlopeAngleForKaDataRightWallUphill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKaDataRightWallUphill.BetaAngle == null && jtemD.SlopeAngleForKaDataRightWallUphill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataRightWallUphill.BetaAngle != null && jtemD.SlopeAngleForKaDataRightWallUphill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataRightWallUphill.BetaAngle != null && jtemD.SlopeAngleForKaDataRightWallUphill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKaDataRightWallUphill.BetaAngle.Value != jtemD.SlopeAngleForKaDataRightWallUphill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Ka right-wall downhill entry is the last of the four Ka entries.
                if (itemD.SlopeAngleForKaDataRightWallDownhill == null && jtemD.SlopeAngleForKaDataRightWallDownhill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataRightWallDownhill != null && jtemD.SlopeAngleForKaDataRightWallDownhill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKaDataRightWallDownhill != null && jtemD.SlopeAngleForKaDataRightWallDownhill != null)
                {
                    if (itemD.SlopeAngleForKaDataRightWallDownhill.Modified != jtemD.SlopeAngleForKaDataRightWallDownhill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle == null && jtemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value != jtemD.SlopeAngleForKaDataRightWallDownhill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Kp entries begin here and follow the Ka pattern, starting with the left wall
                // uphill.
                if (itemD.SlopeAngleForKpDataLeftWallUphill == null && jtemD.SlopeAngleForKpDataLeftWallUphill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataLeftWallUphill != null && jtemD.SlopeAngleForKpDataLeftWallUphill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataLeftWallUphill != null && jtemD.SlopeAngleForKpDataLeftWallUphill != null)
                {
                    if (itemD.SlopeAngleForKpDataLeftWallUphill.Modified != jtemD.SlopeAngleForKpDataLeftWallUphill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle == null && jtemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle != null && jtemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle != null && jtemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value != jtemD.SlopeAngleForKpDataLeftWallUphill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Kp left-wall downhill entry follows the same null, Modified and BetaAngle
                // checks.
                if (itemD.SlopeAngleForKpDataLeftWallDownhill == null && jtemD.SlopeAngleForKpDataLeftWallDownhill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataLeftWallDownhill != null && jtemD.SlopeAngleForKpDataLeftWallDownhill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataLeftWallDownhill != null && jtemD.SlopeAngleForKpDataLeftWallDownhill != null)
                {
                    if (itemD.SlopeAngleForKpDataLeftWallDownhill.Modified != jtemD.SlopeAngleForKpDataLeftWallDownhill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle == null && jtemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value != jtemD.SlopeAngleForKpDataLeftWallDownhill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Kp right-wall uphill entry is compared in the same way.
                if (itemD.SlopeAngleForKpDataRightWallUphill == null && jtemD.SlopeAngleForKpDataRightWallUphill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataRightWallUphill != null && jtemD.SlopeAngleForKpDataRightWallUphill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataRightWallUphill != null && jtemD.SlopeAngleForKpDataRightWallUphill != null)
                {
                    if (itemD.SlopeAngleForKpDataRightWallUphill.Modified != jtemD.SlopeAngleForKpDataRightWallUphill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKpDataRightWallUphill.BetaAngle == null && jtemD.SlopeAngleForKpDataRightWallUphill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataRightWallUphill.BetaAngle != null && jtemD.SlopeAngleForKpDataRightWallUphill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataRightWallUphill.BetaAngle != null && jtemD.SlopeAngleForKpDataRightWallUphill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKpDataRightWallUphill.BetaAngle.Value != jtemD.SlopeAngleForKpDataRightWallUphill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }

                // The Kp right-wall downhill entry is the last of the eight. A mismatch here still
                // returns false.
                if (itemD.SlopeAngleForKpDataRightWallDownhill == null && jtemD.SlopeAngleForKpDataRightWallDownhill != null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataRightWallDownhill != null && jtemD.SlopeAngleForKpDataRightWallDownhill == null)
                {
                    return false;
                }

                if (itemD.SlopeAngleForKpDataRightWallDownhill != null && jtemD.SlopeAngleForKpDataRightWallDownhill != null)
                {
                    if (itemD.SlopeAngleForKpDataRightWallDownhill.Modified != jtemD.SlopeAngleForKpDataRightWallDownhill.Modified)
                    {
                        return false;
                    }
                    if (itemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle == null && jtemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle != null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle == null)
                    {
                        return false;
                    }

                    if (itemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle != null && jtemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle != null)
                    {
                        if (itemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value != jtemD.SlopeAngleForKpDataRightWallDownhill.BetaAngle.Value)
                        {
                            return false;
                        }
                    }
                }
            }
            // True when every first-dictionary stage matched on all eight entries. Two null
            // entries at the same position count as equal.
            return true;
        }
        /// <summary>
        /// Analysis properties are compared on Zcut, the four DeltaPhi values and DredLeft. There
        /// is no Active check at the top level, only inside Zcut and Dred.
        /// </summary>
        public static bool AreEqualByContents(Dictionary<Stage, AnalysisPropertyStageDependentData> firstList, Dictionary<Stage, AnalysisPropertyStageDependentData> secondList)
        {
            // Each first-dictionary stage must be present in the second, then pass the Zcut,
            // DeltaPhi and Dred checks in that order.
            foreach (var item in firstList)
            {
                if (!secondList.ContainsKey(item.Key))
                {
                    return false;
                }
                var itemD = item.Value;
                var jtemD = secondList[item.Key];

                // A Zcut present on only one side returns false. Two null Zcut values skip
                // straight to the DeltaPhi checks.
                if (itemD.Zcut == null && jtemD.Zcut != null)
                {
                    return false;
                }

                if (itemD.Zcut != null && jtemD.Zcut == null)
                {
                    return false;
                }

                // Zcut compares Active first, then Quota with the null pattern. Quota.Value is
                // compared only when both sides are non-null.
                if (itemD.Zcut != null && jtemD.Zcut != null)
                {
                    if (itemD.Zcut.Active != jtemD.Zcut.Active)
                    {
                        return false;
                    }
                    if (itemD.Zcut.Quota == null && jtemD.Zcut.Quota != null)
                    {
                        return false;
                    }

                    if (itemD.Zcut.Quota != null && jtemD.Zcut.Quota == null)
                    {
                        return false;
                    }

                    if (itemD.Zcut.Quota != null && jtemD.Zcut.Quota != null)
                    {
                        // Reached only when both Quota wrappers exist. Their inner values are
                        // compared with !=.
                        if (itemD.Zcut.Quota.Value != jtemD.Zcut.Quota.Value)
                        {
                            return false;
                        }
                    }
                }

                // The four DeltaPhi fields share one pattern: a null on only one side fails, two
                // nulls pass, two non-nulls go to EqualsByContent.
                if (itemD.DeltaPhiLeftDrive == null && jtemD.DeltaPhiLeftDrive != null)
                {
                    return false;
                }

                if (itemD.DeltaPhiLeftDrive != null && jtemD.DeltaPhiLeftDrive == null)
                {
                    return false;
                }

                // DeltaPhi values go through EqualsByContent once both are non-null, so tolerance
                // or unit handling is whatever that method applies.
                if (itemD.DeltaPhiLeftDrive != null && jtemD.DeltaPhiLeftDrive != null)
                {
                    if (!itemD.DeltaPhiLeftDrive.EqualsByContent(jtemD.DeltaPhiLeftDrive))
                    {
                        return false;
                    }
                }
                // DeltaPhiLeftResist is compared after DeltaPhiLeftDrive has passed.
                if (itemD.DeltaPhiLeftResist == null && jtemD.DeltaPhiLeftResist != null)
                {
                    return false;
                }

                if (itemD.DeltaPhiLeftResist != null && jtemD.DeltaPhiLeftResist == null)
                {
                    return false;
                }

                if (itemD.DeltaPhiLeftResist != null && jtemD.DeltaPhiLeftResist != null)
                {
                    if (!itemD.DeltaPhiLeftResist.EqualsByContent(jtemD.DeltaPhiLeftResist))
                    {
                        return false;
                    }
                }

                // DeltaPhiRightDrive follows, using the same null-then-content checks.
                if (itemD.DeltaPhiRightDrive == null && jtemD.DeltaPhiRightDrive != null)
                {
                    return false;
                }

                if (itemD.DeltaPhiRightDrive != null && jtemD.DeltaPhiRightDrive == null)
                {
                    return false;
                }

                if (itemD.DeltaPhiRightDrive != null && jtemD.DeltaPhiRightDrive != null)
                {
                    if (!itemD.DeltaPhiRightDrive.EqualsByContent(jtemD.DeltaPhiRightDrive))
                    {
                        return false;
                    }
                }

                // DeltaPhiRightResist is the last DeltaPhi field before the Dred checks.
                if (itemD.DeltaPhiRightResist == null && jtemD.DeltaPhiRightResist != null)
                {
                    return false;
                }

                if (itemD.DeltaPhiRightResist != null && jtemD.DeltaPhiRightResist == null)
                {
                    return false;
                }

                if (itemD.DeltaPhiRightResist != null && jtemD.DeltaPhiRightResist != null)
                {
                    if (!itemD.DeltaPhiRightResist.EqualsByContent(jtemD.DeltaPhiRightResist))
                    {
                        return false;
                    }
                }

                // A DredLeft present on only one side returns false. Two null DredLeft values end
                // the checks for this stage.
                if (itemD.DredLeft == null && jtemD.DredLeft != null)
                {
                    return false;
                }

                if (itemD.DredLeft != null && jtemD.DredLeft == null)
                {
                    return false;
                }

                // DredLeft compares Active, then Zred and the four factors D_efactor, D_ufactor,
                // U_efactor and U_ufactor, each with the null pattern.
                if (itemD.DredLeft != null && jtemD.DredLeft != null)
                {
                    if (itemD.DredLeft.Active != jtemD.DredLeft.Active)
                    {
                        return false;
                    }
                    if (itemD.DredLeft.Zred == null && jtemD.DredLeft.Zred != null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.Zred != null && jtemD.DredLeft.Zred == null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.Zred != null && jtemD.DredLeft.Zred != null)
                    {
                        // Zred inner values are compared only when both wrappers are non-null. Two
                        // null Zred wrappers count as equal.
                        if (itemD.DredLeft.Zred.Value != jtemD.DredLeft.Zred.Value)
                        {
                            return false;
                        }
                    }

                    if (itemD.DredLeft.D_efactor == null && jtemD.DredLeft.D_efactor != null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.D_efactor != null && jtemD.DredLeft.D_efactor == null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.D_efactor != null && jtemD.DredLeft.D_efactor != null)
                    {
                        // D_efactor follows the same null pattern. Example: 0.5 against 0.6
                        // differs and returns false.
                        if (itemD.DredLeft.D_efactor.Value != jtemD.DredLeft.D_efactor.Value)
                        {
                            return false;
                        }
                    }

                    if (itemD.DredLeft.D_ufactor == null && jtemD.DredLeft.D_ufactor != null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.D_ufactor != null && jtemD.DredLeft.D_ufactor == null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.D_ufactor != null && jtemD.DredLeft.D_ufactor != null)
                    {
                        // D_ufactor is compared only when present on both sides.
                        if (itemD.DredLeft.D_ufactor.Value != jtemD.DredLeft.D_ufactor.Value)
                        {
                            return false;
                        }
                    }

                    if (itemD.DredLeft.U_efactor == null && jtemD.DredLeft.U_efactor != null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.U_efactor != null && jtemD.DredLeft.U_efactor == null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.U_efactor != null && jtemD.DredLeft.U_efactor != null)
                    {
                        // U_efactor uses the same null split, then a value comparison.
                        if (itemD.DredLeft.U_efactor.Value != jtemD.DredLeft.U_efactor.Value)
                        {
                            return false;
                        }
                    }

                    if (itemD.DredLeft.U_ufactor == null && jtemD.DredLeft.U_ufactor != null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.U_ufactor != null && jtemD.DredLeft.U_ufactor == null)
                    {
                        return false;
                    }

                    if (itemD.DredLeft.U_ufactor != null && jtemD.DredLeft.U_ufactor != null)
                    {
                        // U_ufactor is the last DredLeft field compared before DredRight.
                        if (itemD.DredLeft.U_ufactor.Value != jtemD.DredLeft.U_ufactor.Value)
                        {
                            return false;
                        }
                    }

                    // This DredRight comparison sits inside the block that runs only when both
                    // DredLeft values are non-null. When either DredLeft is null, DredRight is not
                    // compared.
                    if (itemD.DredRight == null && jtemD.DredRight != null)
                    {
                        return false;
                    }

                    if (itemD.DredRight != null && jtemD.DredRight == null)
                    {
                        return false;
                    }

                    // DredRight is checked on the same fields, in the same order, as DredLeft.
                    if (itemD.DredRight != null && jtemD.DredRight != null)
                    {
                        if (itemD.DredRight.Active != jtemD.DredRight.Active)
                        {
                            return false;
                        }
                        if (itemD.DredRight.Zred == null && jtemD.DredRight.Zred != null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.Zred != null && jtemD.DredRight.Zred == null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.Zred != null && jtemD.DredRight.Zred != null)
                        {
                            // DredRight's Zred follows the DredLeft pattern: values are compared
                            // only when both wrappers exist.
                            if (itemD.DredRight.Zred.Value != jtemD.DredRight.Zred.Value)
                            {
                                return false;
                            }
                        }

                        if (itemD.DredRight.D_efactor == null && jtemD.DredRight.D_efactor != null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.D_efactor != null && jtemD.DredRight.D_efactor == null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.D_efactor != null && jtemD.DredRight.D_efactor != null)
                        {
                            // DredRight's D_efactor is compared like its DredLeft counterpart.
                            if (itemD.DredRight.D_efactor.Value != jtemD.DredRight.D_efactor.Value)
                            {
                                return false;
                            }
                        }

                        if (itemD.DredRight.D_ufactor == null && jtemD.DredRight.D_ufactor != null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.D_ufactor != null && jtemD.DredRight.D_ufactor == null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.D_ufactor != null && jtemD.DredRight.D_ufactor != null)
                        {
                            // DredRight's D_ufactor follows the same null-then-value checks.
                            if (itemD.DredRight.D_ufactor.Value != jtemD.DredRight.D_ufactor.Value)
                            {
                                return false;
                            }
                        }

                        if (itemD.DredRight.U_efactor == null && jtemD.DredRight.U_efactor != null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.U_efactor != null && jtemD.DredRight.U_efactor == null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.U_efactor != null && jtemD.DredRight.U_efactor != null)
                        {
                            // DredRight's U_efactor is compared only when both sides hold a
                            // wrapper.
                            if (itemD.DredRight.U_efactor.Value != jtemD.DredRight.U_efactor.Value)
                            {
                                return false;
                            }
                        }

                        if (itemD.DredRight.U_ufactor == null && jtemD.DredRight.U_ufactor != null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.U_ufactor != null && jtemD.DredRight.U_ufactor == null)
                        {
                            return false;
                        }

                        if (itemD.DredRight.U_ufactor != null && jtemD.DredRight.U_ufactor != null)
                        {
                            // DredRight's U_ufactor is the final field checked for a stage.
                            if (itemD.DredRight.U_ufactor.Value != jtemD.DredRight.U_ufactor.Value)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // True once every first-dictionary stage passed all checks. An empty first dictionary
            // also returns true.
            return true;
        }
        /// <summary>
        /// Well points are matched by Id alone, like BaseModelObject, so edits to other well-point
        /// fields do not count as changes.
        /// </summary>
        public static bool AreEqualByContents(List<WellPoint> firstList, List<WellPoint> secondList)
        {
            // Well-point lists need equal counts, and a null list throws on Count.
            if (firstList.Count != secondList.Count)
            {
                return false;
            }
            foreach (var item in firstList)
            {
                var exist = false;
                foreach (var jtem in secondList)
                {
                    // Ids are compared with ==, so a well point with changed fields but the same
                    // Id still matches.
                    if (item.Id == jtem.Id)
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    // A well point whose Id is absent from the second list returns false.
                    return false;
                }
            }
            // Reached when every first Id was found. With distinct Ids and equal counts, the Id
            // sets are identical.
            return true;
        }
    }
}
