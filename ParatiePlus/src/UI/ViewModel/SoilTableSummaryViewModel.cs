/*
 * Backs the soil table summary view. It lists soil layer summaries and supplies bracketed unit
 * labels for the table's column headers. The constructor builds a temporary Soil only to read the
 * label each quantity reports for the current unit system, so the headers reflect that system at
 * construction and are not recomputed afterwards. SetView must run before Layers is filled. It
 * stores the view and calls Init, which copies the layers into a new list, stamps each one with
 * the global ShowOnlyName option and clones the global summary options.
 */
using SolreNix;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel {
    /// <summary>
    /// Adapt for ForPlus_II
    /// </summary>
    public class SoilTableSummaryViewModel : MvvmlightCompatViewModel {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SoilTableSummaryViewModel));

        /// <summary>
        /// Public field; it is set by SetView.
        /// </summary>
        public ParatiePlus.UI.View.SoilTableSummary _view;

        /// <summary>
        /// Used by Init to raise the Layers change by hand.
        /// </summary>
        string LayersPropertyName = "Layers";
        /// <summary>
        /// The Soil is never stored; it only provides quantity objects whose
        /// UomLabelOfCurrentUomSystem gives the unit text for each header.
        /// </summary>
        public SoilTableSummaryViewModel() {
            Soil s = new Soil();
            s.UnitWeightGammaDry = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight();
            s.PermeabilityKx = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPermeabilityCoefficient();
            s.ResistanceCLAYMohrCoulombFi = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle();
            s.ResistanceClaySu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure();
            s.ResistanceClayThrustKacv=new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure();
            s.ResistanceCLAYMohrCoulombC= new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure();
            s.ElasticConstantEu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure();

                    // Each header wraps a single label in brackets, so a label kPa gives [kPa].
                    HeaderForGamma = "[" + s.UnitWeightGammaDry.UomLabelOfCurrentUomSystem + "]";
                    HeaderForPermeability = "[" + s.PermeabilityKx.UomLabelOfCurrentUomSystem + "]";
                    HeaderForAngle = "[" + s.ResistanceCLAYMohrCoulombFi.UomLabelOfCurrentUomSystem + "]";
                    HeaderForSu = "[" + s.ResistanceClaySu.UomLabelOfCurrentUomSystem + "]";
                    HeaderForSuGradient = "[" + s.ResistanceClaySuGradient.UomLabelOfCurrentUomSystem + "]";
                    HeaderForAppCohe= "[" + s.ResistanceClayAppCohe.UomLabelOfCurrentUomSystem + "]";
                    HeaderForAppCoheGradient = "[" + s.ResistanceClayAppCoheGradient.UomLabelOfCurrentUomSystem + "]";
                    // The thrust column gets an empty header rather than a bracketed label.
                    HeaderForThrust = "";
                    HeaderForC = "[" + s.ResistanceCLAYMohrCoulombC.UomLabelOfCurrentUomSystem + "]";
                    // Stored without brackets, unlike every other header value.
                    UomForElasticConstantEu =s.ElasticConstantEu.UomLabelOfCurrentUomSystem;
                    // Joins two labels into one header, so labels A and B give [A] or [B].
                    HeaderForElasticModuli = "[" + s.ElasticConstantEu.UomLabelOfCurrentUomSystem + "] or [" + s.ElasticWinklerKur.UomLabelOfCurrentUomSystem + "]";



        }



        /// <summary>
        /// The view is stored before Init runs, so it is available by the time Layers changes are
        /// raised.
        /// </summary>
        public void SetView(ParatiePlus.UI.View.SoilTableSummary view, List<SoilLayerSummaryTO> soilLayerTOList) {
            _view = view;
            Init(soilLayerTOList);
        }


        /// <summary>
        /// Rebuilds Layers from the given list, applies the current global ShowOnlyName to each
        /// entry and takes a fresh clone of the summary options.
        /// </summary>
        public void Init(List<SoilLayerSummaryTO> soilLayerTOList) {

            layers = new List<SoilLayerSummaryTO>();

            foreach (SoilLayerSummaryTO s in soilLayerTOList) {
                // The entries are added by reference, so this changes the caller's own objects,
                // and the flag is visible through the original list as well.
                s.ShowOnlyName = ParatiePlus.Util.ServiceLocator.ApplicationService.SoilSummaryOptions.ShowOnlyName;
                layers.Add(s);
            }


            // layers was assigned directly, bypassing the Layers setter, so the change must be
            // raised here or bound views would not refresh.
            RaisePropertyChanged(LayersPropertyName);
            // A local clone keeps the options bound here separate from the global instance.
            SoilSummaryOptionsTO = TransferObject.SoilSummaryOptionsTO.Clone(ParatiePlus.Util.ServiceLocator.ApplicationService.SoilSummaryOptions);

        }

        List<SoilLayerSummaryTO> layers;
        public List<SoilLayerSummaryTO> Layers {
            get { return layers; }
            // Unlike the other properties here, this setter passes broadcast true.
            set { Set<List<SoilLayerSummaryTO>>(LayersPropertyName, ref layers, value, broadcast: true); }
        }




        public const string SoilSummaryOptionsTOPropertyName = "SoilSummaryOptionsTO";
        private SoilSummaryOptionsTO _soilSummaryOptionsTO = null;
        public SoilSummaryOptionsTO SoilSummaryOptionsTO {
            get { return _soilSummaryOptionsTO; }
            set {
                Set<SoilSummaryOptionsTO>(SoilSummaryOptionsTOPropertyName, ref _soilSummaryOptionsTO, value, broadcast: false);
            }
        }






        public const string HeaderForGammaPropertyName = "HeaderForGamma";
        private string _headerForGamma = null;
        /// <summary>
        /// All header values, including this one, are assigned once in the constructor and stay
        /// null until then.
        /// </summary>
        public string HeaderForGamma {
            get { return _headerForGamma; }
            set {
                Set<string>(HeaderForGammaPropertyName, ref _headerForGamma, value, broadcast: false);
            }
        }



        public const string HeaderForPermeabilityPropertyName = "HeaderForPermeability";
        private string _headerForPermeability = null;
        public string HeaderForPermeability {
            get { return _headerForPermeability; }
            set {
                Set<string>(HeaderForPermeabilityPropertyName, ref _headerForPermeability, value, broadcast: false);
            }
        }

        public const string HeaderForAnglePropertyName = "HeaderForAngle";
        private string _headerForAngle = null;
        public string HeaderForAngle {
            get { return _headerForAngle; }
            set {
                Set<string>(HeaderForAnglePropertyName, ref _headerForAngle, value, broadcast: false);
            }
        }

        public const string HeaderForSuPropertyName = "HeaderForSu";
        private string _headerForSu = null;
        public string HeaderForSu {
            get { return _headerForSu; }
            set {
                Set<string>(HeaderForSuPropertyName, ref _headerForSu, value, broadcast: false);
            }
        }


        public const string HeaderForSuGradientPropertyName = "HeaderForSuGradient";
        private string _headerForSuGradient = null;
        public string HeaderForSuGradient {
            get { return _headerForSuGradient; }
            set {
                Set<string>(HeaderForSuGradientPropertyName, ref _headerForSuGradient, value, broadcast: false);
            }
        }

        public const string HeaderForAppCohePropertyName = "HeaderForAppCohe";
        private string _headerForAppCohe = null;
        public string HeaderForAppCohe {
            get { return _headerForAppCohe; }
            set {
                Set<string>(HeaderForAppCohePropertyName, ref _headerForAppCohe, value, broadcast: false);
            }
        }


        public const string HeaderForAppCoheGradientPropertyName = "HeaderForAppCoheGradient";
        private string _headerForAppCoheGradient = null;
        public string HeaderForAppCoheGradient {
            get { return _headerForAppCoheGradient; }
            set {
                Set<string>(HeaderForAppCoheGradientPropertyName, ref _headerForAppCoheGradient, value, broadcast: false);
            }
        }

        public const string HeaderForThrustPropertyName = "HeaderForThrust";
        private string _headerForThrust = null;
        public string HeaderForThrust {
            get { return _headerForThrust; }
            set {
                Set<string>(HeaderForThrustPropertyName, ref _headerForThrust, value, broadcast: false);
            }
        }

        public const string HeaderForCPropertyName = "HeaderForC";
        private string _headerForC = null;
        public string HeaderForC {
            get { return _headerForC; }
            set {
                Set<string>(HeaderForCPropertyName, ref _headerForC, value, broadcast: false);
            }
        }


        public const string UomForElasticConstantEuPropertyName = "UomForElasticConstantEu";
        private string _uomForElasticConstantEu = null;
        public string UomForElasticConstantEu {
            get { return _uomForElasticConstantEu; }
            set {
                Set<string>(UomForElasticConstantEuPropertyName, ref _uomForElasticConstantEu, value, broadcast: false);
            }
        }


        public const string HeaderForElasticModuliPropertyName = "HeaderForElasticModuli";
        private string _headerForElasticModuli = null;
        public string HeaderForElasticModuli {
            get { return _headerForElasticModuli; }
            set {
                Set<string>(HeaderForElasticModuliPropertyName, ref _headerForElasticModuli, value, broadcast: false);
            }
        }



    }
}
