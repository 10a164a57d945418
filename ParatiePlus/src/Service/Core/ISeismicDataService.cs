/*
 * Declares loading of stored data, a municipality list, and a PgaDataTO calculation that can
 * return a message through its ref string.
 */
using ParatiePlus.TransferObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core;

public interface ISeismicDataService
{
    int ReadNTCdata();
    List<ItalianMunicipality> ReadItalianMunicipalities();
    PgaDataTO CalculateData(string place, double longitudine, double latitudine, double vr, NTC_SluEnum slu, string soiltype, NTC_CategoriaTopografica topocate, ref string msg);
}
