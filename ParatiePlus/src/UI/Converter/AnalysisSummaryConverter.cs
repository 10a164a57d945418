/*
 * Feeds a summary view with KeyValuePair<string, object> entries. The converter parameter chooses
 * what is shown: "NAME" gives a label and "VALUE" gives the value. Known soil property keys map to
 * strings from SoilPropertyRes, and any other key is shown as it is. A value is passed on only
 * when it is a string, a bool (as its text) or a PhysicalBase quantity. Other value types and any
 * other parameter give null, and conversion only goes one way.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
	/// <summary>
	/// Converts a Key in Value pair to proper values for the view side converter converts into a string
	/// </summary>
	class AnalysisSummaryConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null item gives null. A non-null item must be exactly a KeyValuePair<string,
			// object>, because the unboxing cast below needs that type.
			if (value != null)
			{
				KeyValuePair<string, object> value_;
				string par_ = parameter as string;
				value_ = (KeyValuePair<string, object>)value;
				if (par_ == null)
				{
					// With no parameter the binding receives UnsetValue, so it uses its
					// FallbackValue instead of showing null.
					return DependencyProperty.UnsetValue;
				}
				if (par_ == "NAME")
				{

					// Keys are compared exactly and are case-sensitive. Each key matches the
					// SoilPropertyRes member of the same name, so "PermeabilityKx" gives
					// SoilPropertyRes.PermeabilityKx.
					if (value_.Key == "InitialStressK0nc")
					{
						return ParatiePlusLocalization.SoilPropertyRes.InitialStressK0nc;
					}
					else if (value_.Key == "Name")
					{
						return ParatiePlusLocalization.SoilPropertyRes.Name;
					}
					else if (value_.Key == "InitialStressNocr")
					{
						return ParatiePlusLocalization.SoilPropertyRes.InitialStressNocr;
					}
					else if (value_.Key == "UnitWeightGammaDry")
					{
						return ParatiePlusLocalization.SoilPropertyRes.UnitWeightGammaDry;
					}
					else if (value_.Key == "UnitWeightGammaSat")
					{
						return ParatiePlusLocalization.SoilPropertyRes.UnitWeightGammaSat;
					}
					else if (value_.Key == "PermeabilityKx")
					{
						return ParatiePlusLocalization.SoilPropertyRes.PermeabilityKx;
					}
					else if (value_.Key == "PermeabilityKz")
					{
						return ParatiePlusLocalization.SoilPropertyRes.PermeabilityKz;
					}
					else if (value_.Key == "ResistanceMohrCoulombC")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceMohrCoulombC;
					}
					else if (value_.Key == "ResistanceMohrCoulombFi")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceMohrCoulombFi;
					}
					else if (value_.Key == "WallAdhesion")
					{
						return ParatiePlusLocalization.SoilPropertyRes.WallAdhesion;
					}
					else if (value_.Key == "ElasticConstantEvc")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ElasticConstantEvc;
					}
					else if (value_.Key == "ElasticConstantEur")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ElasticConstantEur;
					}
					else if (value_.Key == "ResistanceClayFiCV")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayFiCV;
					}

					else if (value_.Key == "ResistanceClayThrustKacv")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKacv;
					}
					else if (value_.Key == "ResistanceClayThrustKpcv")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKpcv;
					}
					else if (value_.Key == "ResistanceClayFiP")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayFiP;
					}
					else if (value_.Key == "ResistanceClayThrustKap")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKap;
					}
					else if (value_.Key == "ResistanceClayThrustKpp")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKpp;
					}
					else if (value_.Key == "ResistanceClaySu")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClaySu;
					}
					else if (value_.Key == "ResistanceClaySuGradient")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClaySuGradient;
					}
					else if (value_.Key == "ResistanceClayAppCohe")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayAppCohe;
					}
					else if (value_.Key == "ResistanceClayAppCoheGradient")
					{
						return ParatiePlusLocalization.SoilPropertyRes.ResistanceClayAppCoheGradient;
					}
					else
					{
						// A key with no mapping is shown raw, so a new summary entry shows its key
						// text unless it gets a branch above.
						return value_.Key;
					}
				}
				else if (par_ == "VALUE")
				{
					if (value_.Value is string)
					{
						return value_.Value as string;
					}
					else if (value_.Value is bool)
					{
						// A bool is shown as "True" or "False", the text that bool.ToString gives.
						return value_.Value.ToString();
					}
					else if (value_.Value is PhysicalBase)
					{
						// The quantity object itself is returned without formatting, so its
						// display is left to the binding target.
						return value_.Value as PhysicalBase;
					}
				}
			}
			// Reached for a null item, for parameters other than NAME and VALUE, and for VALUE
			// entries whose value is none of the three handled types, for example an int or null.
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
