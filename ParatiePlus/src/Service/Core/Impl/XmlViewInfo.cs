/*
 * Plain data holder with public fields only: two lists of tuples pairing integer keys with result
 * or thrust-summary view info, plus single remember-results, FoS contour legend and soil table
 * summary objects.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
 
namespace ParatiePlus.Service.Core.Impl
{
    public class XmlViewInfo
    {
        public List<Tuple<int, int, int, ParatiePlus.TransferObject.ParatieResultViewInfo>> viewInfo;
        public List<Tuple<int, int, ParatiePlus.TransferObject.ParatieResultThrustSummaryViewInfo>> summaryViewInfo;
 
        public RememberResults rememberResults;
        public ParatiePlus.TransferObject.FoSContourLegendViewInfo foSContourLegendViewInfo;
        public ParatiePlus.TransferObject.SoilTableSummaryViewInfo soilTableSummaryViewInfo;
    }
}
