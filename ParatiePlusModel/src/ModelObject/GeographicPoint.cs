using System;

namespace ParatiePlusModel.Model.ModelObject;

public class GeographicPoint : BaseModelObject
{

    public GeographicPoint() : base()
    {
    }

    /// <summary>
    /// N and E are decimal degrees, and ToString labels them North or South and East or West by
    /// their sign.
    /// </summary>
    public GeographicPoint(double N, double E, string Place) : this()
    {
        Latitude = N;
        Longitude = E;
        Placename = Place;
    }

    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string Placename { get; set; }
    public string PostalCode { get; set; }
    public string Country { get; set; }
    public string AdministrativeAreaLevel1 { get; set; }
    public string AdministrativeAreaLevel2 { get; set; }
    public string AdministrativeAreaLevel3 { get; set; }
    public string Route { get; set; }
    public string StreetNumber { get; set; }
    public Tuple<double, double, double> obtain_sess_long()
    {
        return obtain_sess(Longitude);
    }
    public Tuple<double, double, double> obtain_sess_lat()
    {
        return obtain_sess(Latitude);

    }
    /// <summary>
    /// Splits decimal degrees into degrees, minutes and seconds, with seconds rounded to 2
    /// decimals. Example: 45.5125 gives 45, 30, 45. Floor rounds negatives downward, so -0.5 gives
    /// -1, 30, 0.
    /// </summary>
    private Tuple<double, double, double> obtain_sess(double _dec)
    {
        double deg = Math.Floor(_dec);
        double min = Math.Floor((_dec - deg) * 60);
        double sec = Math.Round((((_dec - (deg + (min / 60))) * 60) * 60), 2);
        return new Tuple<double, double, double>(deg, min, sec);
    }

    public override string ToString()
    {
        return toSess(Math.Abs(Latitude)) + (Latitude < 0 ? " South , " : " North , ") + toSess(Math.Abs(Longitude)) + (Longitude < 0 ? " West" : " East");
    }

    /// <summary>
    /// Uses the same split as obtain_sess, rounding only the printed seconds to 2 decimals.
    /// ToString passes it the size of the angle and names the hemisphere from the sign.
    /// </summary>
    private string toSess(double lat)
    {
        double deg = System.Math.Floor(lat);
        double min = System.Math.Floor((lat - deg) * 60);
        double sec = ((lat - (deg + (min / 60))) * 3600);
        return deg.ToString() + "° " + min.ToString() + "' " + Math.Round(sec, 2).ToString() + "'' ";
    }



}
