/*
 * Prepares a list of the two shape function kinds, SINUSOIDAL first and CONSTANT second. The empty
 * catch keeps any items already added if an Add fails.
 */
using System.Collections.Generic;


using ParatiePlusModel.Model;

namespace ParatiePlus.Util
{
    public class ShapeFunctionTypeSource : List<ShapeFunctionsTypeEnum>
    {
        public ShapeFunctionTypeSource():base ()
        {
            try
            {
                Add(ShapeFunctionsTypeEnum.SINUSOIDAL);
                Add(ShapeFunctionsTypeEnum.CONSTANT);                
            }
            catch
            {
            }
        }
    }
}
