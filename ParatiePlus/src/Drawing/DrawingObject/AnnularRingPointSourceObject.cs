/*
 * Pairs a ring transfer object with its drag handle, so that the drag callbacks in AnnularRingDO
 * can reach both through the single drag-source object.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Transactions;

namespace ParatiePlus.Drawing.DrawingObject
{
	public class AnnularRingPointSourceObject
	{
		public AnnularRingPointSourceObject(AnnularRingTO annularRingTO, AnnularRingPointHandle handle)
		{
			AnnularRingTO = annularRingTO;
			Handle = handle;
		}
		public AnnularRingTO AnnularRingTO { get; set; }
		public AnnularRingPointHandle Handle { get; set; }
	}
}
