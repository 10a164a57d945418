/*
 * Validates wall elements and tiebacks before analysis by turning each missing, zero or unsuitable
 * property into a ModelCheckIssue. Each check method builds its own new list, runs independent
 * if-blocks that do not stop at the first failure, and returns every issue found, so one object
 * can yield several issues at once. Problems that block analysis are raised as CriticalError,
 * while problems tied to the axisymmetric mode passed in as Axisymm are raised as Warning. Every
 * issue carries a label resource, a message resource and the offending object, so callers can show
 * it and point back to the model item.
 */
using System.Collections.Generic;
using FormulasLibrary;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;

namespace ParatiePlusModelChecker
{
	public partial class ModelChecker
	{

		/// <summary>
		/// Wall-level checks: the body builds and returns a new, empty list, so a caller that
		/// merges this result with the element and tieback results gets no issues from the wall
		/// object itself.
		/// </summary>
		private static List<ModelCheckIssue> CheckForWallProperties(Wall wall, Project project)
		{
			return new List<ModelCheckIssue>();
		}

		/// <summary>
		/// Checks one wall element's section against the fields its chosen concrete, steel, lagging
		/// and sheet-pile types need. The four groups are separate if-blocks, not an else chain, so
		/// a section with both a concrete and a steel type set is checked for both.
		/// </summary>
		private static List<ModelCheckIssue> CheckForWallElementProperties(WallElement wallElement, Project project, bool Axisymm) {
			List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

			// In axisymmetric mode the element's X must be strictly positive; X = 0 still warns,
			// while X = 0.01 passes. This is only a Warning, so the remaining checks still run.
			if (Axisymm && wallElement.X <= 0)
			{
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Wall element <" + wallElement.Name + ">", ModelCheckerRes.AxisymmCoordNotPos, wallElement);
				issues.Add(issue);
			}

			// Only one concrete branch runs because of the else-if chain: Solid needs a thickness,
			// while Secant and Tangent need a diameter and a spacing. Any other concrete type adds
			// nothing here.
			if (wallElement.Section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid) {
				// A missing wrapper object and a wrapper whose inner Value is null are both
				// reported as undefined.
				if (wallElement.Section.ConcreteThickness == null || wallElement.Section.ConcreteThickness.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Thickness, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				// The null-conditional guard keeps the zero test away from missing values, so a
				// thickness gets at most one of the two issues: undefined or zero.
				if (wallElement.Section.ConcreteThickness?.Value != null)
				{
					// This compares a nullable number with 0. Only an exact zero, such as a
					// thickness of 0.0, is flagged, as Unsuitable with the NullValue message.
					if (wallElement.Section.ConcreteThickness.Value == 0)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Thickness, ModelCheckerRes.NullValue, wallElement);
						issues.Add(issue);
					}
				}
			}
			else if (wallElement.Section.ConcreteSectionType == ConcreteSectionTypeEnum.Secant) {
				// Secant sections: the diameter and spacing are each checked for presence, and the
				// diameter is then checked for zero.
				if (wallElement.Section.ConcreteDiameter == null || wallElement.Section.ConcreteDiameter.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Diameter, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.ConcreteSpacing == null || wallElement.Section.ConcreteSpacing.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Spacing, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.ConcreteDiameter?.Value != null)
				{
					if (wallElement.Section.ConcreteDiameter.Value == 0)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Diameter, ModelCheckerRes.NullValue, wallElement);
						issues.Add(issue);
					}
				}
			}
			else if (wallElement.Section.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent) {
				if (wallElement.Section.ConcreteDiameter == null || wallElement.Section.ConcreteDiameter.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Diameter, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.ConcreteSpacing == null || wallElement.Section.ConcreteSpacing.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Spacing, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.ConcreteDiameter?.Value != null)
				{
					if (wallElement.Section.ConcreteDiameter.Value == 0)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Diameter, ModelCheckerRes.NullValue, wallElement);
						issues.Add(issue);
					}
				}
			}

			// O and BAR steel types are checked together. Each needs a material, a diameter, a
			// wall thickness and a spacing.
			if (wallElement.Section.SteelSectionType == SteelSectionTypeEnum.O || wallElement.Section.SteelSectionType == SteelSectionTypeEnum.BAR) {
				if (wallElement.Section.SteelMaterial == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Material, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelODiameter == null || wallElement.Section.SteelODiameter.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Diameter, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelOThickness == null || wallElement.Section.SteelOThickness.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Thickness, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSpacing == null || wallElement.Section.SteelSpacing.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Spacing, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}
			}
			else if (wallElement.Section.SteelSectionType == SteelSectionTypeEnum.I) {
				if (wallElement.Section.SteelMaterial == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Material, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSection == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Section, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSpacing == null || wallElement.Section.SteelSpacing.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Spacing, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}
			}
			else if (wallElement.Section.SteelSectionType == SteelSectionTypeEnum.C) {
				if (wallElement.Section.SteelMaterial == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Material, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSection == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Section, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSpacing == null || wallElement.Section.SteelSpacing.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Spacing, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}
			}
			else if (wallElement.Section.SteelSectionType == SteelSectionTypeEnum.CC) {
				if (wallElement.Section.SteelMaterial == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Material, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSection == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Section, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelSpacing == null || wallElement.Section.SteelSpacing.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Steel_Spacing, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}
			}

			// Lagging is checked only when HasLagging is set. The material that must be present
			// depends on LaggingMaterialType; any type other than CONCRETE or WOOD skips the
			// material check, but the thickness is still checked.
			if (wallElement.Section.HasLagging)
			{
				if (wallElement.Section.LaggingMaterialType == LaggingMaterialTypeEnum.CONCRETE)
				{
					if (wallElement.Section.LaggingConcreteMaterial == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Concrete_Material, ModelCheckerRes.UndefinedValue, wallElement);
						issues.Add(issue);
					}
				}
				else if (wallElement.Section.LaggingMaterialType == LaggingMaterialTypeEnum.WOOD)
				{
					if (wallElement.Section.LaggingWoodMaterial == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Wood_Material, ModelCheckerRes.UndefinedValue, wallElement);
						issues.Add(issue);
					}
				}

				if (wallElement.Section.LaggingThickness == null || wallElement.Section.LaggingThickness.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Lagging_Thickness, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				// A zero lagging thickness is reported with category InvalidValue and the
				// UndefinedValue message. The null guard above keeps a missing thickness from also
				// reaching this test.
				if (wallElement.Section.LaggingThickness?.Value != null)
				{
					if (wallElement.Section.LaggingThickness.Value == 0)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_Lagging_Thickness, ModelCheckerRes.UndefinedValue, wallElement);
						issues.Add(issue);
					}
				}
			}

			// Sheet-pile sections need both a profile and a steel material. Each one that is
			// missing adds its own issue under the sheet-pile profile label.
			if (wallElement.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
			{
				if (wallElement.Section.SheetPileProfile == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_SheetPile_Profile, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}

				if (wallElement.Section.SteelMaterial == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Section_SheetPile_Profile, ModelCheckerRes.UndefinedValue, wallElement);
					issues.Add(issue);
				}
			}

			// In axisymmetric mode, a wall element with plastic behaviour gets a Warning built
			// from the AxisymmIgnoredElement resource.
			if (Axisymm && wallElement.HasPlasticBehaviour) {
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Plastic Wall element <" + wallElement.Name + ">", ModelCheckerRes.AxisymmIgnoredElement, wallElement);
				issues.Add(issue);
			}

			return issues;
		}

		/// <summary>
		/// Checks one tieback: its axisymmetric position, its required geometry values, its waler
		/// reference and waler section, and any custom verification parameters. The issues are
		/// gathered into one list in that order.
		/// </summary>
		private static List<ModelCheckIssue> CheckForTieBackProperties(TieBack tieback, Project project, bool Axisymm)
		{
			List<ModelCheckIssue> issues = new List<ModelCheckIssue>();

			// This is the same positive-X rule used for wall elements, with the issue labelled as
			// an anchor element.
			if (Axisymm && tieback.X <= 0)
			{
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unsuitable, IssueLevelEnum.Warning, "Anchor element <" + tieback.Name + ">", ModelCheckerRes.AxisymmCoordNotPos, tieback);
				issues.Add(issue);
			}

			if (tieback.BondLength == null || tieback.BondLength.Value == null)
			{
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_BondLength, ModelCheckerRes.UndefinedValue, tieback);
				issues.Add(issue);
			}
			if (tieback.BondLength?.Value != null)
			{
				// BondLength.Value is a nullable number, so .Value.Value unwraps it. The guard
				// above ensures it is non-null here, so the unwrap cannot throw.
				if (tieback.BondLength.Value.Value == 0)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_BondLength, ModelCheckerRes.NullValue, tieback);
					issues.Add(issue);
				}
			}

			if (tieback.HorizontalSpacing == null || tieback.HorizontalSpacing.Value == null)
			{
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_HorizontalSpacing, ModelCheckerRes.UndefinedValue, tieback);
				issues.Add(issue);
			}
			if (tieback.HorizontalSpacing?.Value != null)
			{
				// A horizontal spacing of exactly 0 is reported as InvalidValue, separate from the
				// missing-value issue raised just above.
				if (tieback.HorizontalSpacing.Value.Value == 0)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_HorizontalSpacing, ModelCheckerRes.NullValue, tieback);
					issues.Add(issue);
				}
			}

			if (tieback.DrillingDiameter == null || tieback.DrillingDiameter.Value == null)
			{
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.MissingValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_DrillingDiameter, ModelCheckerRes.UndefinedValue, tieback);
				issues.Add(issue);
			}

			// These nested null tests have the same effect as the ?. guards used for the other
			// fields. A diameter is either missing or zero, never both.
			if (tieback.DrillingDiameter != null)
			{
				if (tieback.DrillingDiameter.Value != null)
				{
					if (tieback.DrillingDiameter.Value == 0)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_DrillingDiameter, ModelCheckerRes.NullValue, tieback);
						issues.Add(issue);
					}
				}
			}

			// A tieback flagged as having a waler but with no Waler object is a critical issue.
			// The section checks further down run only when the Waler exists, so they never
			// dereference a null waler.
			if (tieback.HasWaler && tieback.Waler == null)
			{
				ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Undefined, ModelCheckerRes.NullValue, tieback);
				issues.Add(issue);
			}

			// When custom verification parameters are enabled, the alfa coefficient and Qskin must
			// both be present. These issues use category Unspecified, and only presence is tested,
			// not zero.
			if (tieback.CustomVerificationParameters)
			{
				if (tieback.AlfaCoefficient == null || tieback.AlfaCoefficient.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unspecified, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_AlfaCoefficient, ModelCheckerRes.NullValue, tieback);
					issues.Add(issue);
				}

				if (tieback.Qskin == null || tieback.Qskin.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.Unspecified, IssueLevelEnum.CriticalError, ModelCheckerRes.Tieback_Qskin, ModelCheckerRes.NullValue, tieback);
					issues.Add(issue);
				}
			}

			// Waler details are checked only for an existing waler: first its axial force, then
			// section fields chosen by the section type.
			if (tieback.HasWaler && tieback.Waler != null)
			{
				if (tieback.Waler.AxialForce == null || tieback.Waler.AxialForce.Value == null)
				{
					ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_AxialForce, ModelCheckerRes.NullValue, tieback);
					issues.Add(issue);
				}

				// Any section type other than RECTANGULAR is treated as steel and needs a steel
				// material and a profile. A rectangular section is treated as concrete and needs a
				// concrete material, a width and a height.
				if (tieback.Waler.Section.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR)
				{
					if (tieback.Waler.Section.SteelMaterial == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Material,
								ModelCheckerRes.NullValue, tieback);
						issues.Add(issue);
					}
					if (tieback.Waler.Section.SteelProfile == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_SteelProfile,
												ModelCheckerRes.NullValue, tieback);
						issues.Add(issue);
					}
				}
				else
				{
					if (tieback.Waler.Section.ConcreteMaterial == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Material,
								 ModelCheckerRes.NullValue, tieback);
						issues.Add(issue);
					}
					// Width and Height are tested only as references here; the inner Value is not
					// inspected, unlike the tieback geometry fields.
					if (tieback.Waler.Section.Width == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Width,
								 ModelCheckerRes.NullValue, tieback);
						issues.Add(issue);
					}
					if (tieback.Waler.Section.Height == null)
					{
						ModelCheckIssue issue = new ModelCheckIssue(IssueCategoryEnum.InvalidValue, IssueLevelEnum.CriticalError, ModelCheckerRes.Waler_Height,
								 ModelCheckerRes.NullValue, tieback);
						issues.Add(issue);
					}
				}
			}
			// The list may be empty, meaning the tieback passed every check. An empty list is
			// returned rather than null, so callers can merge results without null tests.
			return issues;
		}
	}
}
