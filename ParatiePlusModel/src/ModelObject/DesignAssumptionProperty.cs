using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
	/// <summary>
	/// Class <c>DesignAssumptionProperty</c> represent a  set of properties type fo this application.
	/// </summary>
	public class DesignAssumptionProperty : BaseModelObject
	{
		/// <value>Property <c>DesignAssumptionProperty</c> constructor.</value>	
		public DesignAssumptionProperty()
		{
			ListViewModuleAvailable = new List<DesignAssumptionPropertyViewModuleEnum>();
		}
		
		/// <summary>
		/// This overload does not chain to the parameterless one, so it creates the list itself.
		/// </summary>
		public DesignAssumptionProperty(int id)
		{
			Id = id;
			ListViewModuleAvailable = new List<DesignAssumptionPropertyViewModuleEnum>();
		}

		/// <summary>
		/// The entries from listAnalysisAvailable are copied into a new list, so later changes to
		/// the caller's list do not reach this object. A null list throws at the foreach.
		/// </summary>
		public DesignAssumptionProperty(int id, string label, string name, string symbol, PropertyType type, List<DesignAssumptionPropertyViewModuleEnum> listAnalysisAvailable, bool notyetused = false)
		{
			Id = id;
			Label = label;
			Name = name;
			Type = type;
			Symbol = symbol;
			NotYetUsed = notyetused;
			ListViewModuleAvailable = new List<DesignAssumptionPropertyViewModuleEnum>();
			// The caller's modules are added first; the module implied by the type is appended
			// after them.
			foreach (DesignAssumptionPropertyViewModuleEnum item in listAnalysisAvailable)
			{
				ListViewModuleAvailable.Add(item);
			}
			// Types A, M and R each add their matching TYPE_ module, and any other type adds none.
			// No duplicate check is made, so a caller that already passed TYPE_A with type A gets
			// it twice.
			switch (Type)
			{
				case PropertyType.A:
					ListViewModuleAvailable.Add(DesignAssumptionPropertyViewModuleEnum.TYPE_A);
					break;
				case PropertyType.M:
					ListViewModuleAvailable.Add(DesignAssumptionPropertyViewModuleEnum.TYPE_M);
					break;
				case PropertyType.R:
					ListViewModuleAvailable.Add(DesignAssumptionPropertyViewModuleEnum.TYPE_R);
					break;
				default:
					break;
			}
		}

		/// <value>Property <c>Label</c> represent the label of the object <see cref="DesignAssumptionProperty"/>.</value>	
		public string Label
		{
			get; set;
		}

		/// <value>Property <c>Name</c> represent the name of the object <see cref="DesignAssumptionProperty"/>.</value>	
		public string Name
		{
			get; set;
		}

		/// <value>Property <c>Value</c> represent the value of the object <see cref="DesignAssumptionProperty"/>.</value>	
		public double Value
		{
			get; set;
		}

		/// <value>Property <c>Symbol</c> represent the symbol of the object <see cref="DesignAssumptionProperty"/>.</value>	
		public string Symbol
		{
			get; set;
		}

		/// <value>Property <c>Type</c> represent the type of the object <see cref="DesignAssumptionProperty"/>.</value>	
		public PropertyType Type
		{
			get; set;
		}

		/// <value>Property <c>ListViewModuleAvailable</c> represent the list of the types of input modules (Analysis Tab) where this property is going to be defined.</value>	
		public List<DesignAssumptionPropertyViewModuleEnum> ListViewModuleAvailable
		{
			get; set;
		}


		/// <value>Property <c>NotYetUsed</c> represent information if this analysisProperty is considered avaiable in this application.</value>	
		public bool NotYetUsed
		{
			get; set;
		}
	}
}
