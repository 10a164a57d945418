/*
 * Stores per-result view settings in a three-level lookup: result type, then wall placement, then
 * an integer id handled by ViewInfoByResultTypePlacement. Each level creates a missing entry when
 * it is looked up. Every GetByType and GetByPlacement call also writes the key it used into static
 * members of ViewInfoByResultTypePlacementId, so those members hold the keys of the latest lookup.
 * ViewInfo converts the whole tree to and from a flat list of (type, placement, id, view info)
 * tuples, and can prune ids or rescale values for one result type. RememberResults is a separate
 * holder of flags and stage choices for the results view.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl;
public class ViewInfoByResultType : ViewInfoByResultTypePlacement {
    /// <summary>
    /// Created lazily by GetByPlacement and Count; ValueAt, KeyAt and Clear assume one of those has
    /// already run.
    /// </summary>
    Dictionary<WallPlacementEnum, ViewInfoByResultTypePlacement> _dictionary;
    /// <summary>
    /// Looking up a missing placement adds an empty entry, so this never returns null but does grow
    /// the dictionary; calling it with no argument uses NONE.
    /// </summary>
    public ViewInfoByResultTypePlacement GetByPlacement(WallPlacementEnum placement = WallPlacementEnum.NONE) {
        if (_dictionary == null) {
            _dictionary = [];
        }
        if (!_dictionary.ContainsKey(placement)) {
            _dictionary.Add(placement, new());
        }
        ViewInfoByResultTypePlacementId._place = placement;
        return _dictionary[placement];
    }

    /// <summary>
    /// Records the wall in the static _wall member before delegating, then selects the entry by the
    /// wall's own placement.
    /// </summary>
    public ViewInfoByResultTypePlacement GetByPlacement(Wall wall) {
        ViewInfoByResultTypePlacementId._wall = wall;
        return GetByPlacement(wall.WallPlacement);
    }

    public int Count {
        get {
            if (_dictionary == null) {
                _dictionary = [];
            }
            return _dictionary.Count;
        }
    }
    /// <summary>
    /// Index i follows the dictionary's enumeration order, which KeyAt shares, so ValueAt(i) and
    /// KeyAt(i) describe the same entry as long as nothing is added or removed in between.
    /// </summary>
    public ViewInfoByResultTypePlacement ValueAt(int i) {
        return _dictionary.ElementAt(i).Value;
    }
    public WallPlacementEnum KeyAt(int i) {
        return _dictionary.ElementAt(i).Key;
    }
    public void Clear() {
        _dictionary.Clear();
    }
}

/// <summary>
/// ViewInfo keeps its own type-keyed dictionary, and the placement dictionary inherited from
/// ViewInfoByResultType is a separate private field, so GetByPlacement called directly on a
/// ViewInfo does not reach the per-type entries.
/// </summary>
public class ViewInfo : ViewInfoByResultType {
    Dictionary<ParatieAnalysis.Result.ResultType, ViewInfoByResultType> _dictionary;
    public ViewInfo() : base() {
        _dictionary = [];
    }
    public ViewInfo(List<Tuple<int, int, int, ParatiePlus.TransferObject.ParatieResultViewInfo>> list) : base() {
        if (_dictionary == null) {
            _dictionary = [];
        }
        // Each tuple is cast back to enums and routed down the tree, creating any missing level;
        // for example, (2, 1, 42, v) passes v to SetViewInfo under result type 2, placement 1, id
        // 42.
        foreach (Tuple<int, int, int, ParatiePlus.TransferObject.ParatieResultViewInfo> item in list) {
            GetByType((ParatieAnalysis.Result.ResultType)item.Item1).GetByPlacement((WallPlacementEnum)item.Item2).GetById(item.Item3).SetViewInfo(item.Item4);
        }
    }

    public ViewInfoByResultType GetByType(ParatieAnalysis.Result.ResultType type) {
        if (_dictionary == null) {
            _dictionary = [];
        }
        if (!_dictionary.ContainsKey(type)) {
            _dictionary.Add(type, new());
        }
        ViewInfoByResultTypePlacementId._type = type;
        return _dictionary[type];
    }
    /// <summary>
    /// These new members hide the base versions only when called through a ViewInfo reference;
    /// through a ViewInfoByResultType reference, the same names reach the placement dictionary
    /// instead.
    /// </summary>
    public new int Count {
        get {
            if (_dictionary == null) {
                _dictionary = [];
            }
            return _dictionary.Count;
        }
    }
    public new ViewInfoByResultType ValueAt(int i) {
        return _dictionary.ElementAt(i).Value;
    }
    public new ParatieAnalysis.Result.ResultType KeyAt(int i) {
        return _dictionary.ElementAt(i).Key;
    }
    public new void Clear() {
        _dictionary.Clear();
    }

    public void RemoveMissingElements(ParatieAnalysis.Result.ResultType type, List<int> elementIds) {
        // Checking ContainsKey first keeps GetByType from adding an empty entry for a type that
        // has no data. Only ids are removed, so placement entries stay even if they end up empty.
        if (_dictionary.ContainsKey(type)) {
            // Count and ValueAt(i).Count are read again on each pass, so removing inside the loop
            // shortens the bound. The index steps back after a removal, so the key that slides
            // into slot j is checked next.
            for (int i = 0; i < GetByType(type).Count; i++) {
                for (int j = 0; j < GetByType(type).ValueAt(i).Count; j++) {
                    int key = GetByType(type).ValueAt(i).KeyAt(j);
                    if (!elementIds.Contains(key)) {
                        GetByType(type).ValueAt(i).Remove(key);
                        j--;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Applies the factor to every stored item under the given type and leaves other types
    /// untouched; the ContainsKey check again avoids creating an empty type entry.
    /// </summary>
    public void ResetValueToXFactor(ParatieAnalysis.Result.ResultType type, double factor) {
        if (_dictionary.ContainsKey(type)) {
            for (int i = 0; i < GetByType(type).Count; i++) {
                for (int j = 0; j < GetByType(type).ValueAt(i).Count; j++) {
                    GetByType(type).ValueAt(i).ValueAt(j).ResetValueToXFactor(factor);
                }
            }
        }
    }


    /// <summary>
    /// Yields one tuple per stored id, in the same shape the list constructor reads, walking type,
    /// placement and id in enumeration order. Each KeyAt and ValueAt call goes through ElementAt,
    /// which walks the dictionary from its start.
    /// </summary>
    public List<Tuple<int, int, int, ParatiePlus.TransferObject.ParatieResultViewInfo>> ToList() {
        List<Tuple<int, int, int, ParatiePlus.TransferObject.ParatieResultViewInfo>> list = [];
        for (int i = 0; i < _dictionary.Count; i++) {
            ParatieAnalysis.Result.ResultType type = KeyAt(i);
            for (int j = 0; j < ValueAt(i).Count; j++) {
                WallPlacementEnum place = ValueAt(i).KeyAt(j);
                for (int k = 0; k < ValueAt(i).ValueAt(j).Count; k++) {
                    list.Add(new((int)type, (int)place, ValueAt(i).ValueAt(j).KeyAt(k), ValueAt(i).ValueAt(j).ValueAt(k).GetViewInfo()));
                }
            }
        }
        return list;
    }
}

/// <summary>
/// Holds public flags for which result views are shown, plus the incremental and previous-stage
/// switches and the chosen reference stage, kept both by id and by object; nothing here keeps the
/// id and the Stage in step.
/// </summary>
public class RememberResults {
    #region Members
    public bool _viewShowResultBeamMoment;
    public bool _viewShowResultBeamShear;
    public bool _viewShowResultBeamHoopForce;
    public bool _viewShowResultBeamAxial;
    public bool _viewShowResultSlabMoment;
    public bool _viewShowResultSlabShear;
    public bool _viewShowResultDisplacement;
    public bool _viewShowResultZDisplacement;
    public bool _viewShowResultOneLegMoment;
    public bool _viewShowResultOneLegShear;
    public bool _viewShowResultAxialLeftLeg;
    public bool _viewShowResultAxialRightLeg;
    public bool _viewShowResultCwallMoment;
    public bool _viewShowResultJointUnitShearForce;
    public bool _viewShowResultJointPlasticDeformation;
    public bool _viewShowResultCaverCapacity;
    public bool _viewShowResultStlwCapacity;
    public bool _viewShowResultSoilGradient;
    public bool _viewShowResultSoilPore;
    public bool _viewShowResultSoilSigmah;
    public bool _viewShowResultSoilSigmav;
    public bool _viewShowResultSoilUstar;
    public bool _viewShowResultSoilSuA;
    public bool _viewShowResultSoilSuP;
    public bool _viewShowResultSoilAppcoheP;
    public bool _viewShowResultSoilAppcoheA;
    public bool _viewShowResultSoilZtau;
    public bool _viewShowResultSoilEvc;
    public bool _viewShowResultSoilEur;
    public bool _viewShowResultSoilKvc;
    public bool _viewShowResultSoilKur;
    public bool _viewShowResultSoilEu;
    public bool _viewShowResultSoilKu;
    public bool _viewShowResultSoilPeq;
    public bool _viewShowResultWire;
    public bool _viewShowResultThrustSummary;
    public bool _viewShowSurfaceSettlementEvalBooneWestland;
    public bool _viewShowSurfaceSettlementEvalKJHH;
    public bool _viewShowSurfaceSettlementEvalpplus;
    public bool _viewShowResultEnvelope;
    public bool _viewShowResultTSFMoment;
    public bool _viewShowResultTSFShear;
    public bool _viewShowResultCrackWidth;
    public bool _viewShowResultTSFConcrete;
    public bool _viewShowResultTSFRebar;
    public bool _viewShowResultRatioMoment;
    public bool _viewShowResultRatioShear;
    public bool _viewShowSpanBucklingResultRatio;
    public bool _viewShowSpanLateralBucklingResultRatio;
    public bool ShowIncrementalResults;
    public bool ShowPreviousStage;
    public int SelectedReferenceStageId;
    public Stage? SelectedReferenceStage;
    #endregion

}
